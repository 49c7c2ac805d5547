namespace Settings3
{
    partial class SettingsBinder2
    {
        public abstract partial class BindingBase
        {
            public readonly string Key;
            bool enabled;

            public BindingBase(string key)
            {
                Key = key;
                enabled = true;
                return;
            }

            public abstract object GetValue();

            public abstract bool SupportsType(System.Type type);

            public abstract void SetValue(object value);

            public abstract bool OwnsControl(object control);

            public bool Enabled
            {
                get { return enabled; }
                set { enabled = value; }
            }
        }

        public class RadioPairBinding : BindingBase
        {
            readonly System.Windows.Forms.RadioButton primaryButton;
            readonly System.Windows.Forms.RadioButton secondaryButton;

            public RadioPairBinding(string name, System.Windows.Forms.RadioButton primary)
                : this(name, primary, null)
            {
                return;
            }

            public RadioPairBinding(string name, System.Windows.Forms.RadioButton primary, System.Windows.Forms.RadioButton secondary)
                : base(name)
            {
                primaryButton = primary;
                secondaryButton = secondary;
                return;
            }

            public override void SetValue(object value)
            {
                primaryButton.Checked = (bool)value;
                if (secondaryButton != null)
                    secondaryButton.Checked = !(bool)value;
                return;
            }

            public override object GetValue()
            {
                return primaryButton.Checked;
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(bool);
            }

            public override bool OwnsControl(object control)
            {
                if (primaryButton == control || secondaryButton == control)
                    return true;
                return false;
            }
        }

        public class NumericBinding<T> : BindingBase
        {
            int divisor;
            System.Windows.Forms.NumericUpDown upDown;

            public NumericBinding(string name, System.Windows.Forms.NumericUpDown ud)
                : this(name, ud, 1)
            {
                return;
            }

            public NumericBinding(string name, System.Windows.Forms.NumericUpDown ud, int div)
                : base(name)
            {
                upDown = ud;
                divisor = div;
                if (typeof(T) == typeof(int))
                    return;
                if (typeof(T) == typeof(long))
                    return;
                if (typeof(T) == typeof(float))
                    return;
                throw new System.Exception();
            }

            public override void SetValue(object value)
            {
                if (value.GetType() == typeof(int))
                {
                    upDown.Value = (int)value / divisor;
                    return;
                }
                if (value.GetType() == typeof(long))
                {
                    upDown.Value = (long)value / divisor;
                    return;
                }
                if (value.GetType() == typeof(float))
                {
                    upDown.Value = (decimal)((float)value / divisor);
                    return;
                }
                throw new System.Exception();
            }

            public override object GetValue()
            {
                if (typeof(T) == typeof(int))
                    return (int)(upDown.Value * divisor);
                if (typeof(T) == typeof(long))
                    return (long)(upDown.Value * divisor);
                if (typeof(T) == typeof(float))
                    return (float)(upDown.Value * divisor);
                throw new System.Exception();
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(T);
            }

            public override bool OwnsControl(object control)
            {
                return upDown == control;
            }
        }

        public class TextBoxBinding : BindingBase
        {
            System.Windows.Forms.TextBox textBox;

            public TextBoxBinding(string name, System.Windows.Forms.TextBox tb)
                : base(name)
            {
                textBox = tb;
                return;
            }

            public override void SetValue(object value)
            {
                textBox.Text = (string)value;
                return;
            }

            public override object GetValue()
            {
                return textBox.Text;
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(string);
            }

            public override bool OwnsControl(object control)
            {
                return textBox == control;
            }
        }

        public class CheckBoxBinding : BindingBase
        {
            System.Windows.Forms.CheckBox checkBox;

            public CheckBoxBinding(string name, System.Windows.Forms.CheckBox cb)
                : base(name)
            {
                checkBox = cb;
            }

            public override void SetValue(object value)
            {
                checkBox.Checked = (bool)value;
            }

            public override object GetValue()
            {
                return checkBox.Checked;
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(bool);
            }

            public override bool OwnsControl(object control)
            {
                return checkBox == control;
            }
        }

        public class RadioGroupBinding<T> : BindingBase
        {
            System.Windows.Forms.RadioButton[] buttons;
            T[] values;

            public RadioGroupBinding(string name, System.Windows.Forms.RadioButton[] rbs, T[] vals)
                : base(name)
            {
                if (rbs.Length != vals.Length)
                    throw new System.Exception();
                buttons = rbs;
                values = vals;
            }

            public override void SetValue(object value)
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (values[i].Equals(value))
                    {
                        buttons[i].Checked = true;
                        return;
                    }
                }
                throw new System.Exception();
            }

            public override object GetValue()
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (buttons[i].Checked)
                        return values[i];
                }
                throw new System.Exception();
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(T);
            }

            public override bool OwnsControl(object control)
            {
                foreach (System.Windows.Forms.RadioButton button in buttons)
                {
                    if (button == control)
                        return true;
                }
                return false;
            }
        }

        public class CharTextBoxBinding : BindingBase
        {
            System.Windows.Forms.TextBox textBox;

            public CharTextBoxBinding(string name, System.Windows.Forms.TextBox tb)
                : base(name)
            {
                textBox = tb;
            }

            public override void SetValue(object value)
            {
                textBox.Text = value.ToString();
            }

            public override object GetValue()
            {
                if (textBox.Text.Length == 0)
                    return ' ';
                return textBox.Text[0];
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(char);
            }

            public override bool OwnsControl(object control)
            {
                return textBox == control;
            }
        }

        public class StringArrayBinding : BindingBase
        {
            App.Controls.StringListControl listControl;
            public StringArrayBinding(string name, App.Controls.StringListControl control)
                : base(name)
            {
                listControl = control;
                return;
            }

            public override void SetValue(object value)
            {
                listControl.Strings = (string[])value;
                return;
            }

            public override object GetValue()
            {
                return listControl.Strings;
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(string[]);
            }

            public override bool OwnsControl(object control)
            {
                return listControl == control;
            }
        }

        public class TrackBarBinding : BindingBase
        {
            System.Windows.Forms.TrackBar trackBar;

            public TrackBarBinding(string name, System.Windows.Forms.TrackBar tb)
                : base(name)
            {
                trackBar = tb;
                return;
            }

            public override void SetValue(object value)
            {
                trackBar.Value = (int)value;
                return;
            }

            public override object GetValue()
            {
                return trackBar.Value;
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(int);
            }

            public override bool OwnsControl(object control)
            {
                return trackBar == control;
            }
        }

        public class NumericRangeBinding : BindingBase
        {
            int divisor;
            System.Windows.Forms.NumericUpDown minUpDown;
            System.Windows.Forms.NumericUpDown maxUpDown;

            public NumericRangeBinding(string name, System.Windows.Forms.NumericUpDown min, System.Windows.Forms.NumericUpDown max)
                : this(name, min, max, 1)
            {
                return;
            }

            public NumericRangeBinding(string name, System.Windows.Forms.NumericUpDown min, System.Windows.Forms.NumericUpDown max, int div)
                : base(name)
            {
                minUpDown = min;
                maxUpDown = max;
                divisor = div;
            }

            public override void SetValue(object value)
            {
                System.Drawing.Size size = (System.Drawing.Size)value;
                minUpDown.Value = size.Width / divisor;
                maxUpDown.Value = size.Height / divisor;
            }

            public override object GetValue()
            {
                return new System.Drawing.Size((int)(minUpDown.Value * divisor), (int)(maxUpDown.Value * divisor));
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(System.Drawing.Size);
            }

            public override bool OwnsControl(object control)
            {
                return minUpDown == control || maxUpDown == control;
            }
        }

        public class ComboBoxBinding<T> : BindingBase
        {
            System.Windows.Forms.ComboBox comboBox;

            public ComboBoxBinding(string name, System.Windows.Forms.ComboBox cb, T[] vals, string[] disps)
                : base(name)
            {
                if (disps.Length != vals.Length)
                    throw new System.Exception();
                comboBox = cb;
                comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                comboBox.Items.Clear();
                for (int i = 0; i < vals.Length; i++)
                    comboBox.Items.Add(new ComboItem(vals[i], disps[i]));
                return;
            }

            public override void SetValue(object value)
            {
                foreach (object o in comboBox.Items)
                {
                    ComboItem item = (ComboItem)o;
                    T itemValue = item.Value;
                    if (itemValue.Equals(value))
                    {
                        comboBox.SelectedItem = item;
                        return;
                    }
                }
                throw new System.Exception();
            }

            public override object GetValue()
            {
                if (comboBox.SelectedItem != null)
                    return ((ComboItem)comboBox.SelectedItem).Value;
                throw new System.Exception();
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(T);
            }

            public override bool OwnsControl(object control)
            {
                return comboBox == control;
            }

            internal class ComboItem
            {
                public readonly T Value;
                public readonly string Text;

                public ComboItem(T value, string text)
                {
                    Value = value;
                    Text = text;
                    return;
                }

                public override string ToString()
                {
                    return Text;
                }
            }
        }

        class BindingEntry
        {
            public readonly BindingBase Binding;
            public readonly bool TrackChanges;

            public BindingEntry(BindingBase binding, bool trackChanges)
            {
                Binding = binding;
                TrackChanges = trackChanges;
                return;
            }
        }

        bool changed;
        System.Type targetType;
        System.Collections.Generic.List<BindingEntry> entries = new System.Collections.Generic.List<BindingEntry>();

        public SettingsBinder2(System.Type type)
        {
            targetType = type;
            entries = new System.Collections.Generic.List<BindingEntry>();
            return;
        }

        public void Load(object target)
        {
            if (target.GetType() != targetType)
                throw new System.Exception();
            changed = false;
            BindingBase binding;
            System.Reflection.MemberInfo member;
            foreach (BindingEntry entry in entries)
            {
                binding = entry.Binding;
                if (binding.Enabled)
                {
                    member = GetMember(binding.Key);
                    if (entry.TrackChanges && !object.Equals(GetMemberValue(member, target), binding.GetValue()))
                    {
                        changed = true;
                    }
                    SetMemberValue(binding.GetValue(), GetMember(binding.Key), target);
                }
            }
            return;
        }

        public void Add(BindingBase binding)
        {
            Add(binding, false);
        }

        public void Add(BindingBase binding, bool trackChanges)
        {
            if (!binding.SupportsType(GetMemberType(GetMember(binding.Key))))
                throw new System.Exception();
            entries.Add(new BindingEntry(binding, trackChanges));
        }

        public void Bind(object target)
        {
            if (target.GetType() != targetType)
                throw new System.Exception();
            foreach (BindingEntry entry in entries)
            {
                if (entry.Binding.Enabled)
                    entry.Binding.SetValue(GetMemberValue(GetMember(entry.Binding.Key), target));
            }
        }

        public bool Changed
        {
            get { return changed; }
        }

        System.Reflection.MemberInfo GetMember(string key)
        {
            foreach (System.Reflection.MemberInfo member in targetType.GetMembers())
            {
                foreach (global::Binding.SettingAttribute attr in member.GetCustomAttributes(typeof(global::Binding.SettingAttribute), false))
                {
                    if (attr.Key == key)
                        return member;
                }
            }
            throw new System.Exception();
        }

        static System.Type GetMemberType(System.Reflection.MemberInfo member)
        {
            if (member is System.Reflection.PropertyInfo)
                return ((System.Reflection.PropertyInfo)member).PropertyType;
            return ((System.Reflection.FieldInfo)member).FieldType;
        }

        static object GetMemberValue(System.Reflection.MemberInfo member, object target)
        {
            if (member is System.Reflection.PropertyInfo)
                return ((System.Reflection.PropertyInfo)member).GetValue(target, null);
            return ((System.Reflection.FieldInfo)member).GetValue(target);
        }

        static void SetMemberValue(object value, System.Reflection.MemberInfo member, object target)
        {
            if (member is System.Reflection.PropertyInfo)
                ((System.Reflection.PropertyInfo)member).SetValue(target, value, null);
            else
                ((System.Reflection.FieldInfo)member).SetValue(target, value);
        }
    }
}
