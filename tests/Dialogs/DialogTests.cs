using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Controls;
using App.Settings;
using Settings3;
using Xunit;

namespace Tests.Dialogs
{
    public enum Pick { A, B }

    public class Sample
    {
        [global::Binding.Setting("Title")] public string Name = "abc";
        [global::Binding.Setting("Count")] public int Count = 3;
        [global::Binding.Setting("Bytes")] public long Bytes = 2048;
        [global::Binding.Setting("On")] public bool On = true;
        [global::Binding.Setting("Pick")] public Pick Kind = Pick.B;
        [global::Binding.Setting("MinSize")] public Size MinSize = new Size(100, 50);
        [global::Binding.Setting("Urls")] public string[] Urls = { "http://a/", "http://b/" };
        [global::Binding.Setting("Times")] public TimeSpan[] Times = { TimeSpan.FromHours(1) };
    }

    public class DialogTests
    {
        static NumericUpDown Num() { return new NumericUpDown { Maximum = 100000 }; }

        class Set
        {
            public TextBox Text = new TextBox();
            public NumericUpDown Count = Num(), Bytes = Num(), W = Num(), H = Num();
            public CheckBox On = new CheckBox();
            public RadioButton A = new RadioButton(), B = new RadioButton();
            public StringListControl Urls = new StringListControl();
            public App.Browser.TimeSpanListControl Times = new App.Browser.TimeSpanListControl();

            public SettingsBinder2 Binder()
            {
                SettingsBinder2 b = new SettingsBinder2(typeof(Sample));
                b.Add(new SettingsBinder2.TextBoxBinding("Title", Text));
                b.Add(new SettingsBinder2.NumericBinding<int>("Count", Count), true);
                b.Add(new SettingsBinder2.NumericBinding<long>("Bytes", Bytes, 1024), true);
                b.Add(new SettingsBinder2.CheckBoxBinding("On", On), true);
                b.Add(new SettingsBinder2.RadioGroupBinding<Pick>("Pick", new[] { A, B }, new[] { Pick.A, Pick.B }));
                b.Add(new SettingsBinder2.NumericRangeBinding("MinSize", W, H), true);
                b.Add(new SettingsBinder2.StringArrayBinding("Urls", Urls));
                b.Add(new App.Browser.TimeSpanListControl.TimeSpanArrayBinding("Times", Times));
                return b;
            }
        }

        [Fact]
        public void BinderBindsToControlsAndLoadsBackTrackingChanges()
        {
            Set c = new Set();
            SettingsBinder2 binder = c.Binder();
            Sample s = new Sample();
            binder.Bind(s);
            Assert.Equal(new object[] { "abc", 3m, 2m, true, true, 100m, 50m }, new object[] { c.Text.Text, c.Count.Value, c.Bytes.Value, c.On.Checked, c.B.Checked, c.W.Value, c.H.Value });
            Sample back = new Sample { Name = "", Count = 0, Bytes = 0, On = false, Kind = Pick.A, MinSize = Size.Empty, Urls = null, Times = null };
            binder.Load(back);
            Assert.Equal(new object[] { "abc", 3, 2048L, true, Pick.B, new Size(100, 50) }, new object[] { back.Name, back.Count, back.Bytes, back.On, back.Kind, back.MinSize });
            Assert.Equal(s.Urls, back.Urls);
            Assert.Equal(s.Times, back.Times);

            binder.Load(s);
            Assert.False(binder.Changed);
            c.Text.Text = "xyz";
            binder.Load(s);
            Assert.Equal("xyz", s.Name);
            Assert.False(binder.Changed);
            c.W.Value = 7;
            c.A.Checked = true;
            binder.Load(s);
            Assert.True(binder.Changed);
            Assert.Equal(new Size(7, 50), s.MinSize);
            Assert.Equal(Pick.A, s.Kind);
            Assert.Throws<Exception>(() => binder.Add(new SettingsBinder2.CheckBoxBinding("Count", new CheckBox())));
        }

        static Button ButtonOf(Control owner, string name)
        {
            return (Button)owner.Controls.Find(name, true).First();
        }

        [Fact]
        public void StringListAddsThroughDialogAndRemoves()
        {
            StringListControl list = new StringListControl();
            int changes = 0;
            list.ValuesChanged += (o, e) => { if (e.Modified) changes++; };
            list.Strings = new[] { "one", "two" };
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (o, e) =>
            {
                StringInputDialog dlg = Application.OpenForms.OfType<StringInputDialog>().FirstOrDefault();
                if (dlg == null) return;
                timer.Stop();
                dlg.Controls.Find("_NewString", true)[0].Text = "three";
                ButtonOf(dlg, "_OK").PerformClick();
            };
            timer.Start();
            ButtonOf(list, "_AddString").PerformClick();
            Assert.Equal(new[] { "one", "two", "three" }, list.Strings);
            Assert.Equal(1, changes);
            ((ListBox)list.Controls.Find("_StringList", true)[0]).SelectedIndex = 0;
            ButtonOf(list, "_RemoveString").PerformClick();
            Assert.Equal(new[] { "two", "three" }, list.Values.Cast<string>().ToArray());
            Assert.Equal(2, changes);

            Tests.SiteDialog.SiteDialogTests.Answer<StringInputDialog>(dlg => { dlg.Controls.Find("_NewString", true)[0].Text = "2"; ButtonOf(dlg, "_OK").PerformClick(); });
            ButtonOf(list, "_EditString").PerformClick();
            Assert.Equal(new[] { "2", "three" }, list.Strings);
            Assert.Equal(3, changes);
        }

        class TwoPageForm : SettingsForm
        {
            public SettingPage Root = new SettingPage { Title = "General" }, Child = new SettingPage { Title = "Detail" };
            public PagePanel First = new PagePanel(), Second = new PagePanel();
            public TextBox Box = new TextBox();

            public TwoPageForm()
            {
                Root.Page = First;
                Child.Page = Second;
                Root.Children = new[] { Child };
                Second.Controls.Add(Box);
                Controls.Add(First);
                Controls.Add(Second);
            }
        }

        [Fact]
        public void SettingsFormShowsPagesAsTreeAndOkCloses()
        {
            TwoPageForm form = new TwoPageForm();
            int applying = 0;
            bool cancel = true;
            form.Applying += (o, e) => { applying++; e.Cancel = cancel; };
            form.SetHint(form.Box, "detail hint");
            form.Show();
            Application.DoEvents();
            TreeView tree = (TreeView)form.Controls.Find("_SettingTree", true)[0];
            Assert.Equal("General", tree.Nodes.Cast<TreeNode>().Single().Text);
            Assert.Equal("Detail", tree.Nodes[0].Nodes.Cast<TreeNode>().Single().Text);
            Assert.Same(form.Controls.Find("_PagePanel", true)[0], form.First.Parent);
            Assert.Equal(0, form.First.Parent.Controls.GetChildIndex(form.First));

            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            Assert.Equal(0, form.Second.Parent.Controls.GetChildIndex(form.Second));
            Assert.Equal("Detail", form.Controls.Find("_PageTitle", true)[0].Text);
            Assert.True(form.CanExtend(form.Box));
            form.ActiveControl = tree;
            form.ActiveControl = form.Box;
            Application.DoEvents();
            Assert.Equal("detail hint", form.Controls.Find("_SettingHintText", true)[0].Text);

            ButtonOf(form, "_OK").PerformClick();
            Assert.True(form.IsOpen);
            cancel = false;
            ButtonOf(form, "_OK").PerformClick();
            Application.DoEvents();
            Assert.Equal(2, applying);
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.False(form.IsOpen);
            Assert.False(form.Visible);
        }
    }
}
