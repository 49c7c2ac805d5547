using System;
using System.Reflection;

namespace Binding {
	abstract partial class SettingsBinder {
		///<summary>属性の付いたメンバーにセクションの値を読み込む</summary>
		public object LoadObject(object target, string section) {
			string oldPrefix = prefix;
			prefix = section;
			try {
				foreach(MemberInfo m in target.GetType().GetMembers()) {
					MemberReader reader = new MemberReader(m, target);
					if(!reader.Valid)
						continue;
					if(reader.Encrypted)
						encrypt = true;
					object initial = reader.Default != null ? reader.Default : reader.CurrentValue;
					if(reader.ValueType.IsEnum)
						reader.SetValue(Enum.ToObject(reader.ValueType, readData(reader.Key, Convert.ToInt32(initial))));
					else if(initial == null)
						reader.SetValue(GetDataFromType(reader.Key, reader.ValueType));
					else
						reader.SetValue(readData<object>(reader.Key, initial));
					encrypt = false;
				}
			} finally {
				prefix = oldPrefix;
				encrypt = false;
			}
			return target;
		}

		///<summary>値を書き込む(デフォルト値なし)</summary>
		public void writeData<T>(string key, T value) {
			writeData<object>(key, value, null);
		}
		///<summary>値を書き込む。デフォルト値と同じなら消す。配列は「接頭辞_キー」に DataCount と Data_n で書く</summary>
		public void writeData<T>(string key, T value, T Default) {
			if(value is Array) {
				Array values = value as Array;
				Array defaults = Default as Array;
				string oldPrefix = prefix;
				prefix = prefix + "_" + key;
				writeEditor("DataCount", values.Length.ToString());
				for(int i = 0; i < values.Length; i++)
					writeData<object>("Data_" + i, values.GetValue(i), defaults != null && i < defaults.Length ? defaults.GetValue(i) : null);
				prefix = oldPrefix;
				return;
			}
			foreach(ValueHandler h in handlers) {
				if(h.Accepts(value)) {
					h.Write(key, value, Default);
					return;
				}
			}
			throw new NotSupportedException("サポートされていないデータ型の書込み: " + value.GetType());
		}
		///<summary>値を読む。無ければデフォルト値</summary>
		public T readData<T>(string key, T Default) {
			if(Default is Array) {
				Array defaults = Default as Array;
				string oldPrefix = prefix;
				prefix = prefix + "_" + key;
				Type elementType = defaults.GetType().GetElementType();
				int count = readData("DataCount", -1);
				Array result = count < 0 ? defaults : Array.CreateInstance(elementType, count);
				for(int i = 0; i < count; i++)
					result.SetValue(i < defaults.Length ? readData<object>("Data_" + i, defaults.GetValue(i)) : GetDataFromType("Data_" + i, elementType), i);
				prefix = oldPrefix;
				return (T)(object)result;
			}
			foreach(ValueHandler h in handlers) {
				if(h.Accepts(Default))
					return (T)h.Read(key, Default);
			}
			throw new NotSupportedException("サポートされていないデータ型の読み込み: " + Default.GetType());
		}
		///<summary>型だけ分かっている値を読む</summary>
		public object GetDataFromType(string key, Type type) {
			if(type.IsArray)
				return readData<object>(key, Array.CreateInstance(type.GetElementType(), 0));
			foreach(ValueHandler h in handlers) {
				if(h.Handles(type))
					return h.Read(key);
			}
			throw new NotSupportedException("サポートされていないデータ型の読み込み: " + type);
		}

		partial class MemberReader {
			public void SetValue(object value) {
				if(MemberKind == MemberTypes.Property)
					((PropertyInfo)member).SetValue(item, value, null);
				else
					((FieldInfo)member).SetValue(item, value);
			}
		}

		partial class DoubleHandler {
			protected override double Read(string r) {
				double value;
				double.TryParse(r, out value);
				return value;
			}
			protected override object DefaultValue {
				get { return 0d; }
			}
		}
	}
}
