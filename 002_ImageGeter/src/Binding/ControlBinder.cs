using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Binding {
	partial class ControlBinder {
		///<summary>配置を自分で読み書きするコントロール</summary>
		public interface ILayoutItem {
			void ReadSettings(SettingsBinder binder);
			void WriteSettings(SettingsBinder binder);
		}

		///<summary>配置を読み込んだ後</summary>
		public event EventHandler Loaded;

		///<summary>配置を保存するコントロールを登録する</summary>
		public void Bind(object control) {
			Register(control);
		}

		///<summary>登録したコントロールに配置を読み込む</summary>
		public void Apply() {
			string oldPrefix = binder.Prefix;
			binder.Prefix = targetFormName;
			foreach(IBindingTarget target in controlItems)
				target.Load(binder);
			binder.Prefix = oldPrefix;
			if(Loaded != null)
				Loaded(this, EventArgs.Empty);
		}

		///<summary>登録したコントロールの配置を保存する</summary>
		public void Save() {
			string oldPrefix = binder.Prefix;
			binder.Prefix = targetFormName;
			foreach(IBindingTarget target in controlItems)
				target.Save(binder);
			binder.Prefix = oldPrefix;
		}

		partial class FormTarget {
			public void Load(SettingsBinder binder) {
				TargetForm.Bounds = binder.readData(TargetForm.Name + "_Bounds", TargetForm.Bounds);
				TargetForm.WindowState = binder.readData(TargetForm.Name + "_WindowState", TargetForm.WindowState);
			}
			public void Save(SettingsBinder binder) {
				bool normal = TargetForm.WindowState == FormWindowState.Normal;
				binder.writeData(TargetForm.Name + "_Bounds", normal ? TargetForm.Bounds : TargetForm.RestoreBounds);
				binder.writeData(TargetForm.Name + "_WindowState", normal ? FormWindowState.Normal : FormWindowState.Maximized);
			}
		}
		partial class ListViewTarget {
			public void Load(SettingsBinder binder) {
				int[] widths = binder.readData(TargetListView.Name + "_ColumnWidths", new int[0]);
				for(int i = 0; i < widths.Length && i < TargetListView.Columns.Count; i++)
					TargetListView.Columns[i].Width = widths[i];
			}
			public void Save(SettingsBinder binder) {
				int[] widths = new int[TargetListView.Columns.Count];
				for(int i = 0; i < widths.Length; i++)
					widths[i] = TargetListView.Columns[i].Width;
				binder.writeData(TargetListView.Name + "_ColumnWidths", widths);
			}
		}
		partial class SplitterTarget {
			public void Load(SettingsBinder binder) {
				TargetSplitter.SplitPosition = binder.readData(TargetSplitter.Name + "_SplitPosition", TargetSplitter.SplitPosition);
			}
			public void Save(SettingsBinder binder) {
				binder.writeData(TargetSplitter.Name + "_SplitPosition", TargetSplitter.SplitPosition);
			}
		}
		partial class ToolStripContainerTarget {
			ToolStripPanel[] Panels {
				get { return new ToolStripPanel[] { TargetContainer.TopToolStripPanel, TargetContainer.BottomToolStripPanel, TargetContainer.LeftToolStripPanel, TargetContainer.RightToolStripPanel }; }
			}
			///<summary>各パネルのツールバーを保存した位置の順に並べ直す</summary>
			public void Load(SettingsBinder binder) {
				foreach(ToolStripPanel panel in Panels) {
					List<ToolStripPosition> positions = new List<ToolStripPosition>();
					foreach(ToolStrip strip in panel.Controls) {
						ToolStripPosition position = new ToolStripPosition(strip);
						position.Location = binder.readData(strip.Name + "_Location", position.OriginalLocation);
						positions.Add(position);
					}
					positions.Sort(CompareByLocation);
					foreach(ToolStripPosition position in positions)
						panel.Controls.Remove(position.Strip);
					foreach(ToolStripPosition position in positions)
						panel.Join(position.Strip, position.Location);
				}
			}
			public void Save(SettingsBinder binder) {
				foreach(ToolStripPanel panel in Panels)
					foreach(ToolStrip strip in panel.Controls)
						binder.writeData(strip.Name + "_Location", strip.Location);
			}
		}
	}
}
