/*
 * Connects forms and their controls to a key/value settings store. ControlBinder wraps each
 * registered control in a binding target matched by reference, and for a form it hooks Load to
 * apply settings and Closed to save them. SettingsBinder is the abstract store: subclasses supply
 * raw read, write, delete and enumerate for a section, and the base class routes typed values
 * through per-type handlers and an optional text codec. SaveObject uses the Prefix as the section
 * and reflects over members tagged with SettingAttribute. It writes each value, deletes keys whose
 * value equals the default, and encodes only members marked Encrypted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using Settings3;

namespace Binding {
	partial class ControlBinder {

		EventHandler saveOnClose;
		SettingsBinder binder;
		string targetFormName;
		List<IBindingTarget> controlItems;

		public ControlBinder(SettingsBinder settings, string formName) {
			this.binder = settings;
			this.targetFormName = formName;
			controlItems = new List<IBindingTarget>();
		}

		/// <summary>
		/// The checks are independent, so a control that matches several types gets one target per
		/// match.
		/// </summary>
		void Register(object control) {
			if(control is ILayoutItem)
				controlItems.Add(new CommandTarget((ILayoutItem)control));
			// Registering a second form overwrites saveOnClose, but the Closed handler already
			// attached to the first form stays attached.
			if(control is Form) {
				controlItems.Add(new FormTarget((Form)control));
				saveOnClose = delegate { Save(); };
				((Form)control).Load += delegate { Apply(); };
				((Form)control).Closed += saveOnClose;
			}
			if(control is ListView)
				controlItems.Add(new ListViewTarget((ListView)control));
			if(control is Splitter)
				controlItems.Add(new SplitterTarget((Splitter)control));
			if(control is ToolStripContainer)
				controlItems.Add(new ToolStripContainerTarget((ToolStripContainer)control));
		}

		/// <summary>
		/// Targets are found by reference identity with the registered control, through Matches.
		/// </summary>
		interface IBindingTarget {
			bool Matches(object control);
			void Load(SettingsBinder binder);
			void Save(SettingsBinder binder);
		}

		partial class FormTarget: IBindingTarget {
			public readonly Form TargetForm;
			public FormTarget(Form form) {
				TargetForm = form;
			}
			public bool Matches(object ctrl) {
				return TargetForm == ctrl;
			}
		}
		partial class ListViewTarget: IBindingTarget {
			public readonly ListView TargetListView;
			public ListViewTarget(ListView listView) {
				TargetListView = listView;
			}
			public bool Matches(object ctrl) {
				return TargetListView == ctrl;
			}
		}
		partial class SplitterTarget: IBindingTarget {
			public readonly Splitter TargetSplitter;
			public SplitterTarget(Splitter splitter) {
				TargetSplitter = splitter;
			}
			public bool Matches(object ctrl) {
				return TargetSplitter == ctrl;
			}
		}
		class CommandTarget: IBindingTarget {
			public readonly ILayoutItem Target;
			public CommandTarget(ILayoutItem item) {
				Target = item;
			}
			public bool Matches(object ctrl) {
				return Target == ctrl;
			}
			public void Load(SettingsBinder binder) {
				Target.ReadSettings(binder);
			}
			public void Save(SettingsBinder binder) {
				Target.WriteSettings(binder);
			}
		}
		///<summary>ツールバー</summary>
		partial class ToolStripContainerTarget: IBindingTarget {
			public readonly ToolStripContainer TargetContainer;
			public ToolStripContainerTarget(ToolStripContainer container) {
				TargetContainer = container;
			}
			public bool Matches(object ctrl) {
				return TargetContainer == ctrl;
			}
			/// <summary>
			/// OriginalLocation is captured once, at construction. Location is a separate working
			/// value that starts at Point.Empty.
			/// </summary>
			public class ToolStripPosition {
				public readonly ToolStrip Strip;
				public readonly Point OriginalLocation;
				public Point Location;
				public ToolStripPosition(ToolStrip strip) {
					this.Strip = strip;
					this.OriginalLocation = strip.Location;
				}
			}
			/// <summary>
			/// Orders strips row by row, by Y first and then by X. For example, (10,0) sorts before
			/// (0,5).
			/// </summary>
			static Comparison<ToolStripPosition> CompareByLocation = (left, right) => {
				if(left.Location.Y < right.Location.Y)
					return -1;
				if(right.Location.Y < left.Location.Y)
					return 1;
				return left.Location.X.CompareTo(right.Location.X);
			};
		}
	}

	abstract partial class SettingsBinder {
		///<summary>キーの接頭辞</summary>
		protected string prefix;
		///<summary>値の型ごとの読み書き</summary>
		List<ValueHandler> handlers;
		/// <summary>
		/// Used only while encrypt is set. Without a codec, values are stored as they are.
		/// </summary>
		ITextCodec codec;
		///<summary>変換を通して読み書きするか</summary>
		bool encrypt;

		protected abstract string ReadValue(string name, string defaultValue, string section);
		protected abstract List<SettingEntry> ReadEntries(string section);
		protected abstract void WriteValue(string name, string value, string section);
		protected abstract void DeleteValue(string name, string section);

		/// <summary>
		/// Built-in handlers for string, char, int, long, float, double, bool and DateTime.
		/// AddHandlers inserts extra handlers ahead of these.
		/// </summary>
		protected SettingsBinder() {
			handlers = new List<ValueHandler>();
			handlers.Add(new StringHandler(this));
			handlers.Add(new CharHandler(this));
			handlers.Add(new IntHandler(this));
			handlers.Add(new LongHandler(this));
			handlers.Add(new FloatHandler(this));
			handlers.Add(new DoubleHandler(this));
			handlers.Add(new BoolHandler(this));
			handlers.Add(new DateTimeHandler(this));
			prefix = string.Empty;
		}

		///<summary>文字列を変換するもの</summary>
		public ITextCodec Transform {
			get { return codec; }
			set { codec = value; }
		}
		///<summary>読み込み時に変換を通すか</summary>
		private string readEditor(string name, string read) {
			//キーが無い時にデフォルト値が戻るよう、デフォルト値も変換して渡す
			if(encrypt && codec != null)
				return codec.Decode(ReadValue(name, codec.Encode(read), prefix));
			else
				return ReadValue(name, read, prefix);
		}
		///<summary>全項目を読む</summary>
		private List<SettingEntry> readAll() {
			// The current prefix acts as the section name for every raw store call.
			return ReadEntries(prefix);
		}
		///<summary>書き込み時に変換を通すか</summary>
		private void writeEditor(string name, string write) {
			string s;
			// encrypt is true only while SaveObject handles a member marked Encrypted, so other
			// writes bypass the codec even when one is set.
			if(encrypt && codec != null)
				s = codec.Encode(write);
			else
				s = write;
			WriteValue(name, s, prefix);
		}

		///<summary>文字列を消す</summary>
		public void DeleteKey(string name) {
			DeleteValue(name, prefix);
		}


		///<summary>キーの接頭辞</summary>
		public string Prefix {
			get { return prefix; }
			// A null value is ignored and the previous prefix is kept. The empty string is
			// allowed.
			set { if(value != null)prefix = value; }
		}

		///<summary>値の読み書きを先頭に追加する</summary>
		public void AddHandlers<T>() where T: ISectionMapper, new() {
			// Each call creates a new mapper and inserts its handlers at position 0 in the order
			// the mapper returns them.
			T mapper = new T();
			handlers.InsertRange(0, mapper.MapSections(this));
		}

		#region Data

		///<summary>属性の付いたメンバーを保存する</summary>
		public void SaveObject(object target, string section) {
			// The prefix is switched to the section for the duration of the save and restored in
			// finally, even if a write throws.
			string oldPrefix = prefix;
			prefix = section;
			try {
				foreach(MemberInfo m in target.GetType().GetMembers()) {
					MemberReader reader = new MemberReader(m,target);
					if(!reader.Valid)
						continue;
					// encrypt applies to this member only. It is reset after each member and again
					// in finally.
					if(reader.Encrypted)
						encrypt = true;
					// With NoDefault set, saveDefault stays null, so the value is always written
					// instead of being deleted when it matches.
					object saveDefault = null;
					if(!reader.NoDefault)
						saveDefault = reader.Default;
					// Enums are stored as int. Unboxing with (int) requires an int-based enum, and
					// a supplied default must be a boxed enum or int of that kind.
					if(reader.ValueType.IsEnum) {
						if(saveDefault == null)
							writeData(reader.Key,(int)reader.CurrentValue);
						else
							writeData(reader.Key,(int)reader.CurrentValue,(int)saveDefault);
					} else if(reader.CurrentValue == null)
						DeleteKey(reader.Key);
					else
						writeData(reader.Key,reader.CurrentValue,saveDefault);
					encrypt = false;
				}
			} finally {
				prefix = oldPrefix;
				encrypt = false;
			}
		}
		///<summary>属性のデフォルト値をメンバーに入れる</summary>
		public static object ApplyDefaults(object target) {
			// Only valid members with a non-null attribute default are assigned. The same object
			// is returned so the call can be chained.
			foreach(MemberInfo m in target.GetType().GetMembers()) {
				MemberReader reader = new MemberReader(m,target);
				if(!reader.Valid || reader.Default == null)
					continue;
				reader.SetValue(reader.Default);
			}
			return target;
		}

		///<summary>型ごとの読み書き</summary>
		public abstract class ValueHandler {
			public ValueHandler(SettingsBinder owner) {
				this.Owner = owner;
			}
			protected readonly SettingsBinder Owner;
			///<summary>はこびこむ</summary>
			public abstract void Write(string key, object value, object Default);
			///<summary>とってくる</summary>
			public object Read(string key) {
				// With no default supplied, the handler's own DefaultValue is used, for example 0
				// for int or an empty string for string.
				return Read(key, DefaultValue);
			}

			///<summary>取得</summary>
			public abstract object Read(string key, object Default);
			///<summary>読み込み可能データ</summary>
			public abstract bool Accepts(object Default);
			///<summary>読み込み可能データ</summary>
			public abstract bool Handles(Type t);
			protected abstract object DefaultValue { get; }
		}

		partial class MemberReader {
			///<summary>読み書き対象</summary>
			public readonly bool Valid;
			public readonly bool Encrypted;
			public readonly string Key;
			public readonly object Default;
			public readonly bool NoDefault;
			public readonly object CurrentValue;
			public readonly MemberTypes MemberKind;
			public readonly Type ValueType;

			object item;
			MemberInfo member;

			/// <summary>
			/// Several SettingAttributes on one member concatenate their keys, and the last
			/// attribute wins for Default and NoDefault. A member without a key stays invalid and
			/// keeps member null.
			/// </summary>
			public MemberReader(MemberInfo m, object target) {
				Valid = false;
				this.Key = string.Empty;
				item = target;
				// Only attributes declared directly on the member count, because inherit is false.
				foreach(SettingAttribute d in m.GetCustomAttributes(typeof(SettingAttribute), false)) {
					this.Key += d.Key;
					this.Default = d.Default;
					this.NoDefault = d.NoDefault;
				}
				if(this.Key.Length == 0)
					return;
				foreach(EncryptedAttribute l in m.GetCustomAttributes(typeof(EncryptedAttribute),false)) {
					this.Encrypted = l.Encrypted;
				}


				this.member = m;
				this.MemberKind = m.MemberType;

				// Properties need both a getter and a setter, fields are always accepted, and
				// every other member kind stays invalid. CurrentValue is a snapshot taken at this
				// moment.
				switch(MemberKind) {
				case MemberTypes.Property:
					PropertyInfo p;
					p = (PropertyInfo)this.member;
					if(!p.CanRead || !p.CanWrite)
						break;
					this.ValueType = p.PropertyType;
					this.CurrentValue = p.GetValue(item, null);
					this.Valid = true;
					break;
				case MemberTypes.Field:
					FieldInfo f;
					f = (FieldInfo)this.member;
					this.ValueType = f.FieldType;
					this.CurrentValue = f.GetValue(item);
					this.Valid = true;
					break;
				}
			}
		}
		///<summary>文字列利用場所</summary>
		class StringHandler: ValueHandler {
			public StringHandler(SettingsBinder owner) : base(owner) { }
			public override object Read(string key, object Default) {
				// The default is passed down as the value to return when the key is missing.
				return Owner.readEditor(key, (string)Default);
			}
			public override void Write(string key, object value, object Default) {
				// value is dereferenced, so a null value must not reach this point. SaveObject
				// deletes null-valued keys before calling the handlers.
				if(Default != null && value.Equals(Default))
					Owner.DeleteKey(key);
				else
					Owner.writeEditor(key, (string)value);
			}
			public override bool Accepts(object o) {
				return o is string;
			}
			public override bool Handles(Type t) {
				return t == typeof(string);
			}
			protected override object DefaultValue {
				get { return string.Empty; }
			}
		}
		class CharHandler: ValueHandler {
			public CharHandler(SettingsBinder owner) : base(owner) { }
			public override object Read(string key, object Default) {
				// Only the first character is kept. An empty stored string makes the indexer
				// throw.
				return Owner.readEditor(key, Default.ToString())[0];
			}
			public override void Write(string key, object value, object Default) {
				if(Default != null && value.Equals(Default))
					Owner.DeleteKey(key);
				else
					Owner.writeEditor(key, value.ToString());
			}
			public override bool Accepts(object o) {
				return o is char;
			}
			public override bool Handles(Type t) {
				return t == typeof(char);
			}
			protected override object DefaultValue {
				get { return ' '; }
			}
		}

		public abstract class StructHandler<T>: ValueHandler
			where T: struct {
			public StructHandler(SettingsBinder owner) : base(owner) { }
			/// <summary>
			/// This string parser hides the inherited Read overloads by name. Each concrete struct
			/// handler supplies it.
			/// </summary>
			protected abstract new T Read(string text);
			public override object Read(string key, object Default) {
				// The default travels as text and is parsed back when the key is missing. For
				// example, int default 5 becomes "5" and then 5.
				return Read(Owner.readEditor(key, Default.ToString()));
			}
			public override void Write(string key, object value, object Default) {
				// A value equal to the default removes the key, so later reads fall back to
				// whatever default the reader passes.
				if(Default != null)
					if(((T)value).Equals((T)Default)) {
						Owner.DeleteKey(key);
						return;
					}
				Owner.writeEditor(key, value.ToString());
			}
			public override bool Accepts(object o) {
				return o.GetType() == typeof(T);
			}
			public override bool Handles(Type t) {
				return t == typeof(T);
			}
		}

		class IntHandler: StructHandler<int> {
			public IntHandler(SettingsBinder owner) : base(owner) { }
			protected override int Read(string r) {
				int value;
				// A failed parse yields 0 rather than the caller's default. For example, "abc"
				// reads as 0.
				int.TryParse(r, out value);
				return value;
			}
			protected override object DefaultValue {
				get { return 0; }
			}
		}

		class LongHandler: StructHandler<long> {
			public LongHandler(SettingsBinder owner) : base(owner) { }
			protected override long Read(string r) {
				long value;
				long.TryParse(r, out value);
				return value;
			}
			protected override object DefaultValue {
				get { return 0; }
			}
		}
		class FloatHandler: StructHandler<float> {
			public FloatHandler(SettingsBinder owner) : base(owner) { }
			protected override float Read(string r) {
				float value;
				float.TryParse(r, out value);
				return value;
			}
			protected override object DefaultValue {
				get { return 0f; }
			}
		}
		partial class DoubleHandler: StructHandler<double> {
			public DoubleHandler(SettingsBinder owner) : base(owner) { }
		}
		class BoolHandler: StructHandler<bool> {
			public BoolHandler(SettingsBinder owner) : base(owner) { }
			protected override bool Read(string r) {
				bool value;
				// bool.TryParse accepts "True" or "false" in any case, and anything else reads as
				// false.
				bool.TryParse(r, out value);
				return value;
			}
			protected override object DefaultValue {
				get { return false; }
			}
		}
		class DateTimeHandler: StructHandler<DateTime> {
			public DateTimeHandler(SettingsBinder owner) : base(owner) { }
			protected override DateTime Read(string r) {
				DateTime value;
				// Writing uses DateTime.ToString and reading uses TryParse, both in the current
				// culture. A failed parse yields DateTime.MinValue.
				DateTime.TryParse(r,out value);
				return value;
			}
			protected override object DefaultValue {
				get { return DateTime.MinValue; }
			}
		}
		#endregion
	}

	/// <summary>
	/// One raw name/value row returned by ReadEntries for a section.
	/// </summary>
	class SettingEntry {
		///<summary>セクション</summary>
		public readonly string Section;
		///<summary>名前</summary>
		public readonly string Name;
		///<summary>値</summary>
		public readonly string Value;
		public SettingEntry(string section, string name, string value) {
			this.Section = section;
			this.Name = name;
			this.Value = value;
		}
	}
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	class SettingAttribute: Attribute {
		///<summary>データ名</summary>
		public readonly string Key;
		///<summary>デフォルト値</summary>
		public readonly object Default;
		///<summary>デフォルト値を持たない</summary>
		public readonly bool NoDefault;
		/// <summary>
		/// Key only: there is no default, so the value is always written.
		/// </summary>
		public SettingAttribute(string key) {
			this.Key = key;
			this.Default = null;
			this.NoDefault = true;
		}
		/// <summary>
		/// With a default, a value equal to it is saved as a deleted key.
		/// </summary>
		public SettingAttribute(string key, object defaultValue) {
			this.Key = key;
			this.Default = defaultValue;
			this.NoDefault = false;
		}
		/// <summary>
		/// Lets a default be recorded for ApplyDefaults while noDefault still forces the value to
		/// be written on save.
		/// </summary>
		public SettingAttribute(string key,object defaultValue,bool noDefault) {
			this.Key = key;
			this.Default = defaultValue;
			this.NoDefault = noDefault;
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	class EncryptedAttribute: Attribute {
		///<summary>変換して保存する</summary>
		public readonly bool Encrypted;
		/// <summary>
		/// With true, the member's value passes through the binder's codec when it is saved.
		/// </summary>
		public EncryptedAttribute(bool encrypted) {
			this.Encrypted = encrypted;
		}
	}
}
