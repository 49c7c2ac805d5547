using System;
using System.Windows.Forms;
using System.Drawing;

namespace App.DragDrop
{
	internal class TreeDragHandler : DragDropHandler, IDisposable
	{
		private TreeNode savedSelection;
		private bool dragActive;
		private Timer expandTimer;

		public TreeDragHandler(TreeView e) : base(e)
		{
		}

		protected override void OnBeginDrag(DragDropHandler.DragMouseEventArgs e)
		{
			TreeView treeView1 = (TreeView)owner;
			TreeNode treeNode1 = treeView1.GetNodeAt(e.X, e.Y);
			if (treeNode1 == null)
			{
				e.Cancel = true;
			}
			else
			{
				treeView1.SelectedNode = treeNode1;
				base.OnBeginDrag(e);
			}
		}

		public override void OnDragStarted(DragDropEffects e, string x)
		{
			Dispose();	// 前回のドラッグの登録とタイマーを外す
			owner.DragLeave += new EventHandler(this.OnOwnerDragLeave);
			expandTimer = new Timer();
			expandTimer.Interval = 1000;
			expandTimer.Tick += new EventHandler(OnExpandTimerTick);
			base.OnDragStarted(e, x);
		}

		public bool IsDragActive
		{
			get
			{
				return dragActive;
			}
		}

		protected override void OnDragPrepare(DragDropHandler.DragEnterEventArgs e)
		{
			TreeView treeView1 = (TreeView)owner;
			savedSelection = treeView1.SelectedNode;
			dragActive = true;
			base.OnDragPrepare(e);
		}

		protected override void OnDragOver(DragDropHandler.DragOverEventArgs e)
		{
			TreeView treeView1 = (TreeView)owner;
			Point p = new Point(e.X, e.Y);
			Point point1 = treeView1.PointToClient(p);
			TreeNode treeNode1 = treeView1.GetNodeAt(point1);
			if (treeNode1 == null)
			{
				e.Rejected = true;
			}
			else
			{
				if (treeView1.SelectedNode != treeNode1)
				{
					treeView1.SelectedNode = treeNode1;
					treeView1.Focus();
					expandTimer.Stop();
					expandTimer.Start();
				}
				TreeDragHandler.NodeDragOverArgs obj1 = new TreeDragHandler.NodeDragOverArgs(e, treeNode1);
				base.OnDragOver(obj1);
				e.Rejected = obj1.Rejected;
			}
		}

		protected override void OnDragEnd(DragDropHandler.DragDataEventArgs e)
		{
			expandTimer.Stop();
			TreeView treeView1 = (TreeView)owner;
			TreeNode treeNode1 = treeView1.SelectedNode;
			treeView1.SelectedNode = savedSelection;
			dragActive = false;
			base.OnDragEnd(new TreeDragHandler.NodeDragDropArgs(e, treeNode1));
		}

		private void OnOwnerDragLeave(object e, EventArgs x)
		{
			expandTimer.Stop();
			TreeView treeView1 = (TreeView)owner;
			treeView1.SelectedNode = savedSelection;
			dragActive = false;
		}

		public void Dispose()
		{
			((TreeView)owner).DragLeave -= new EventHandler(this.OnOwnerDragLeave);
			if (expandTimer != null)
			{
				expandTimer.Dispose();
			}
		}

		private void OnExpandTimerTick(object e, EventArgs x)
		{
			TreeView treeView1 = (TreeView)owner;
			treeView1.SelectedNode.Expand();
			expandTimer.Stop();
		}

		public class NodeDragOverArgs : DragDropHandler.DragOverEventArgs
		{
			public readonly TreeNode HoveredNode;

			public NodeDragOverArgs(DragDropHandler.DragOverEventArgs e, TreeNode x) : base(e)
			{
				HoveredNode = x;
				Rejected = e.Rejected;
			}
		}

		public class NodeDragDropArgs : DragDropHandler.DragDataEventArgs
		{
			public readonly TreeNode TargetNode;

			public NodeDragDropArgs(DragDropHandler.DragDataEventArgs e, TreeNode x) : base(e, e.DroppedObject, e.TypeName)
			{
				TargetNode = x;
			}
		}

	}
}
