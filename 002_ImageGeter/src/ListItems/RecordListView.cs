/*
 * A details-mode list view that shows a DownloadManager's entries as UrlListItem rows. Model
 * assignment and model events only queue batches of new rows in a thread-safe pending queue, and
 * RebuildItems applies them in bounded steps, drops completed or removed rows and restores
 * sorting. WndProc intercepts custom-draw notifications so each row builds its subitems when it is
 * painted, and it answers with post-erase while rows are being inserted. The column layout is
 * stored through the settings binder as command ids plus display order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Core;
using Binding;
using Queues;
using Models;
using Icons2;
using Sorting;

namespace ListItems {
	partial class RecordListView: ListView, ControlBinder.ILayoutItem {
		/// <summary>
		/// Both the batch size used by AddItems and the row budget that RebuildItems adds per call.
		/// </summary>
		const int renewNum = 200;
		ListViewSorter<UrlListItem> listViewItemSorter;
		DownloadManager model;
		bool updating;
		///<summary>要素更新</summary>
		ThreadSafeQueue<UrlListItem[]> pending = new ThreadSafeQueue<UrlListItem[]>();


		public RecordListView() {
			SetAppearance();
			SmallImageList = IconCatalog.Instance.UrlListImages;
			SetColumns(CommandColumn.CreateColumns(CommandColumn.DefaultCommands));
			listViewItemSorter = new ListViewSorter<UrlListItem>(this);
		}

		///<summary>見栄え的なのを整える</summary>
		void SetAppearance() {
			FullRowSelect = true;
			GridLines = true;
			View = View.Details;
		}

		///<summary>表示する一覧</summary>
		public DownloadManager Model {
			get {
				return model;
			}
			set {
				// Assigning the same model does nothing. Otherwise the old handlers are removed,
				// queued batches are dropped and every row is disposed before the new model is
				// attached.
				if(model == value)
					return;
				if(model != null) {
					model.ItemsAdded -= new DownloadManager.ItemsEventHandler(OnItemsAdded);
					model.ItemsChanged -= new DownloadManager.ItemsEventHandler(OnItemsChanged);
					model.StateChanged -= new EventHandler(OnStateChanged);
				}
				pending.Clear();
				model = value;

				foreach(IDisposable i in Items)
					i.Dispose();

				Items.Clear();
				if(model == null)
					return;
				model.ItemsAdded += new DownloadManager.ItemsEventHandler(OnItemsAdded);
				model.ItemsChanged += new DownloadManager.ItemsEventHandler(OnItemsChanged);
				model.StateChanged += new EventHandler(OnStateChanged);
				UrlEntry2[] entries = model.ItemsSnapshot;
				UrlListItem[] items = new UrlListItem[entries.Length];
				for(int i = 0;i < items.Length;i++)
					items[i] = new UrlListItem(entries[i]);
				// The whole snapshot is a single batch. RebuildItems takes a batch whole, so the
				// first rebuild can add more than renewNum rows, for example all 500 of a
				// 500-entry snapshot.
				pending.Enqueue(items);
				ListViewItemSorter = listViewItemSorter;
			}
		}

		///<summary>列の並び替え</summary>
		public void SetColumns(CommandColumn[] columns) {
			CommandId[] commands = new CommandId[columns.Length];
			for(int i = 0;i < columns.Length;i++)
				commands[i] = columns[i].Command;
			// The command order is stored on the UrlListItem type, so every row lays out its cells
			// to match these columns.
			UrlListItem.ColumnCommands = commands;
			Columns.Clear();
			Columns.AddRange(columns);
		}
		void OnItemsAdded(object sender,DownloadManager.ItemsEventArgs e) {
			AddItems(e.Items);
		}
		void OnItemsChanged(object sender,DownloadManager.ItemsEventArgs e) {
			// Any change reloads the whole list by detaching and re-attaching the same model.
			DownloadManager current = model;
			Model = null;
			Model = current;
		}
		void OnStateChanged(object sender,EventArgs e) {
			// The handler re-invokes itself on the UI thread before it touches Items.
			if(InvokeRequired) {
				Invoke(new EventHandler(OnStateChanged), new object[] { sender, e });
				return;
			}
			DownloadManager current = model;
			Model = null;
			Model = current;
		}
		/// <summary>
		/// Splits entries into batches of renewNum. For example, 450 entries give 200, 200 and 50,
		/// and exactly 400 give 200, 200 and an empty batch.
		/// </summary>
		void AddItems(UrlEntry2[] entries) {
			List<UrlListItem> items = new List<UrlListItem>();
			int count = 0;
			foreach(UrlEntry2 entry in entries) {
				items.Add(new UrlListItem(entry));
				count++;
				if(renewNum <= count) {
					pending.Enqueue(items.ToArray());
					items.Clear();
					count = 0;
				}
			}
			pending.Enqueue(items.ToArray());
		}

		///<summary>要素を更新する</summary>
		public void RebuildItems() {
			int countDisp = renewNum;
			Stack<UrlListItem> remove = new Stack<UrlListItem>();
			Stack<UrlListItem> removeUnselect = new Stack<UrlListItem>();
			foreach(UrlListItem i in Items) {
				i.UpdateState();
				if(countDisp < 0)
					break;
				UrlEntry2.StateFlags q = i.Entry.Flags;
				// Completed or Removed rows are disposed and collected separately by selection
				// state, to be removed further down.
				if(q == UrlEntry2.StateFlags.Completed || q == UrlEntry2.StateFlags.Removed) {
					i.Dispose();
					if(i.Selected)
						remove.Push(i);
					else
						removeUnselect.Push(i);
				}
			}

			List<UrlListItem> addItem = new List<UrlListItem>();
			// Batches are taken whole while any budget is left, so countDisp can go negative.
			while(0 < pending.Count && 0 < countDisp) {
				UrlListItem[] reg = pending.Dequeue();
				// With HideFinished set, only entries that are not both Ready and saved to a local
				// file are added, each costing one unit of the budget.
				if(Core.AppContext.Settings.HideFinished) {
					List<UrlListItem> tm = new List<UrlListItem>();
					foreach(UrlListItem em in reg) {
						if(em.Entry.Status == UrlEntry2.ConnectStatus.Ready && em.Entry.LocalFile != null)
							tm.Add(em);
						else {
							addItem.Add(em);
							countDisp--;
						}
					}
				} else {
					addItem.AddRange(reg);
					countDisp -= reg.Length;
				}
			}

			// The sorter is detached during removal and insertion, and is set again only when rows
			// were added.
			ListViewItemSorter = null;
			while(0 != remove.Count) {
				UrlListItem n = remove.Pop();
				Items.Remove(n);
				if(n.Selected) {
					n.Focused = false;
					n.Selected = false;
				}
			}
			// While this flag is set, WndProc answers notifications with post-erase instead of
			// running custom drawing.
			updating = true;
			while(0 != removeUnselect.Count) {
				UrlListItem s = removeUnselect.Pop();
				Items.Remove(s);
				if(s.Selected) {
					s.Focused = false;
					s.Selected = false;
				}
			}
			if(0 != addItem.Count)
				Items.AddRange(addItem.ToArray());
			updating = false;
			if(0 != addItem.Count)
				ListViewItemSorter = listViewItemSorter;
			// FlushRefresh runs on every remaining row after the structural changes.
			foreach(UrlListItem n in Items)
				n.FlushRefresh();
		}

		protected override void WndProc(ref Message m) {
			// The base handler runs first, and m.Result is then overwritten for notify messages.
			base.WndProc(ref m);
			switch(m.Msg) {
			case (int)Native.WindowFlags.Notify:
			case (int)Native.ExtendedFlags.ReflectedNotify:
				if(updating)
					m.Result = (IntPtr)(int)Native.StyleKind.NotifyPostErase;
				else {
					// Only custom-draw notifications reach Message_Notify. Other notify codes keep
					// the base result.
					if(((Native.Header2)m.GetLParam(typeof(Native.Header2))).Code == Native.ErrorCode.CustomDraw)
						Message_Notify(ref m);
				}
				break;
			default:
				break;
			}
		}
		void Message_Notify(ref Message m) {
			Native.DrawState draw = (Native.DrawState)m.GetLParam(typeof(Native.DrawState));
			// Requesting item notifications at PrePaint makes ItemPrePaint arrive per row, so
			// subitems are built only for rows being drawn. The index is checked against
			// Items.Count.
			switch(draw.CustomDraw.DrawStage) {
			case Native.RecordKind.PreErase:
			case Native.RecordKind.PostErase:
				m.Result = (IntPtr)(int)Native.StyleKind.DoDefault;
				break;
			case Native.RecordKind.PrePaint:
				m.Result = (IntPtr)(int)Native.StyleKind.NotifyItemDraw;
				break;
			case Native.RecordKind.ItemPrePaint:
				int index = (int)draw.CustomDraw.ItemSpec;
				if(index < Items.Count)
					((UrlListItem)Items[index]).BuildSubItems();
				break;
			}
		}

		void ControlBinder.ILayoutItem.ReadSettings(SettingsBinder binder) {
			// When no column list has been saved, the current columns are kept.
			int[] commands = binder.readData(Name + "_Columns", new int[0]);
			int[] order = binder.readData(Name + "_ColumnOrder", new int[0]);
			if(commands.Length == 0)
				return;
			CommandId[] ids = new CommandId[commands.Length];
			for(int i = 0;i < ids.Length;i++)
				ids[i] = (CommandId)commands[i];
			SetColumns(CommandColumn.CreateColumns(ids));
			// order[i] is the display index of column i, so IndexOf finds the column shown at
			// position d. For example, {2,0,1} puts column 1 first, then column 2, then column 0.
			for(int d = 0;d < order.Length && d < Columns.Count;d++)
				Columns[Array.IndexOf(order, d)].DisplayIndex = d;
		}
		void ControlBinder.ILayoutItem.WriteSettings(SettingsBinder binder) {
			// Column i's command id and current display index are saved at the same position,
			// matching what ReadSettings expects.
			int[] commands = new int[Columns.Count];
			int[] order = new int[Columns.Count];
			for(int i = 0;i < commands.Length;i++) {
				commands[i] = (int)((CommandColumn)Columns[i]).Command;
				order[i] = Columns[i].DisplayIndex;
			}
			binder.writeData(Name + "_Columns", commands);
			binder.writeData(Name + "_ColumnOrder", order);
		}
	}
}
