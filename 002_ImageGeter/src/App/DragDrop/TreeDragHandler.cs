/*
 * Turns a TreeView into a drag-and-drop participant whose selected node shows where a drop would
 * land. A drag from the tree starts only on a node, which gets selected first. While an item is
 * dragged over, the selection follows the hovered node, and a one-second timer expands a node the
 * pointer stays on. Dropping or leaving puts back the selection saved on entry; a drop passes the
 * last hovered node on as the target. OnDragStarted creates the timer that OnDragOver, OnDragEnd
 * and the leave handler all use.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace App.DragDrop
{
	internal class TreeDragHandler : DragDropHandler, IDisposable
	{
		/// <summary>
		/// Selection at the moment the drag entered, restored on drop or leave.
		/// </summary>
		private TreeNode savedSelection;
		private bool dragActive;
		private Timer expandTimer;

		/// <summary>
		/// Nothing is subscribed or created here; OnDragStarted does that for each drag.
		/// </summary>
		public TreeDragHandler(TreeView treeView) : base(treeView)
		{
		}

		protected override void OnBeginDrag(DragDropHandler.DragMouseEventArgs e)
		{
			TreeView treeView = (TreeView)owner;
			TreeNode node = treeView.GetNodeAt(e.X, e.Y);
			if (node == null)
			{
				e.Cancel = true;
			}
			else
			{
				treeView.SelectedNode = node;
				base.OnBeginDrag(e);
			}
		}

		public override void OnDragStarted(DragDropEffects effect, string format)
		{
			// Removing a handler that was never added does nothing, so the first drag is handled
			// the same way.
			Dispose();	// 前回のドラッグの登録とタイマーを外す
			owner.DragLeave += new EventHandler(this.OnOwnerDragLeave);
			expandTimer = new Timer();
			// The pointer must rest on one node for 1000 ms before it expands.
			expandTimer.Interval = 1000;
			expandTimer.Tick += new EventHandler(OnExpandTimerTick);
			base.OnDragStarted(effect, format);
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
			savedSelection = ((TreeView)owner).SelectedNode;
			dragActive = true;
			base.OnDragPrepare(e);
		}

		protected override void OnDragOver(DragDropHandler.DragOverEventArgs e)
		{
			TreeView treeView = (TreeView)owner;
			// OnBeginDrag hit-tests e.X/e.Y as given, but here the point goes through
			// PointToClient first.
			TreeNode node = treeView.GetNodeAt(treeView.PointToClient(new Point(e.X, e.Y)));
			if (node == null)
			{
				e.Rejected = true;
			}
			else
			{
				// The timer restarts only when the hovered node changes, so moving within one node
				// does not delay its expansion.
				if (treeView.SelectedNode != node)
				{
					treeView.SelectedNode = node;
					treeView.Focus();
					expandTimer.Stop();
					expandTimer.Start();
				}
				TreeDragHandler.NodeDragOverArgs args = new TreeDragHandler.NodeDragOverArgs(e, node);
				base.OnDragOver(args);
				// The base handler decides on the wrapped args, so its verdict is copied back to
				// the caller's args.
				e.Rejected = args.Rejected;
			}
		}

		protected override void OnDragEnd(DragDropHandler.DragDataEventArgs e)
		{
			expandTimer.Stop();
			TreeView treeView = (TreeView)owner;
			// The target must be read before the saved selection overwrites SelectedNode.
			TreeNode target = treeView.SelectedNode;
			treeView.SelectedNode = savedSelection;
			dragActive = false;
			base.OnDragEnd(new TreeDragHandler.NodeDragDropArgs(e, target));
		}

		private void OnOwnerDragLeave(object sender, EventArgs e)
		{
			expandTimer.Stop();
			((TreeView)owner).SelectedNode = savedSelection;
			dragActive = false;
		}

		public void Dispose()
		{
			owner.DragLeave -= new EventHandler(this.OnOwnerDragLeave);
			if (expandTimer != null)
			{
				expandTimer.Dispose();
			}
		}

		/// <summary>
		/// During a drag SelectedNode is the hovered node; stopping the timer makes it expand only
		/// once per hover.
		/// </summary>
		private void OnExpandTimerTick(object sender, EventArgs e)
		{
			((TreeView)owner).SelectedNode.Expand();
			expandTimer.Stop();
		}

		public class NodeDragOverArgs : DragDropHandler.DragOverEventArgs
		{
			public readonly TreeNode HoveredNode;

			public NodeDragOverArgs(DragDropHandler.DragOverEventArgs e, TreeNode node) : base(e)
			{
				HoveredNode = node;
				Rejected = e.Rejected;
			}
		}

		public class NodeDragDropArgs : DragDropHandler.DragDataEventArgs
		{
			public readonly TreeNode TargetNode;

			public NodeDragDropArgs(DragDropHandler.DragDataEventArgs e, TreeNode node) : base(e, e.DroppedObject, e.TypeName)
			{
				TargetNode = node;
			}
		}

	}
}
