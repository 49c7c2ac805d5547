/*
 * Shows a tree of SiteNode entries, each wrapped in an ItemNode, and reports selection changes as
 * a NodeEventArgs that carries the selected entry's Site, or null. The constructor sets up a
 * TreeDragHandler so that a non-root entry can be dragged onto another node in this same view.
 * OnSiteDragOver rejects moves that would change nothing or would create a cycle, and OnSiteDrop
 * applies an accepted move through MoveTo. Selection changes are not reported while a drag is
 * active. Tree nodes are cast to ItemNode throughout, so only ItemNode instances may be placed in
 * the tree.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
// 独自使用
using Models;
using App.DragDrop;

namespace App.TreeItems
{
    /// <summary>
    /// ノードの表示を更新する機能を持つ TreeView です。
    /// </summary>
	class NodeTreeView : TreeView
	{
        /// <summary>
        /// Backing delegate for NodeSelected. It is null while nobody is subscribed, which
        /// OnNodeSelected checks before invoking it.
        /// </summary>
        NodeEventHandler _nodeEventHandler;
        TreeDragHandler _dragHandler;

        /// <summary>
        /// コンテキストメニューを表示するためのイベントのイベントデリゲートです。
        /// </summary>
        public delegate void NodeEventHandler(object sender, NodeEventArgs e);

        /// <summary>
        /// ドラッグするサイトのデータ形式。
        /// </summary>
        const string SiteFormat = "ImageGeter.SiteNode";

        public NodeTreeView()
        {
            ImageList = Icons2.IconCatalog.Instance.SiteTreeImages;
            // The drag setup accepts only drags that start in this view, only as a Move, and only
            // when the data carries SiteFormat. The three handlers supply the data, validate the
            // hovered target and apply the move.
            _dragHandler = new TreeDragHandler(this);
            _dragHandler.SelfDragDropOnly = true;
            _dragHandler.SelfDragDropPermission = DragDropEffects.Move;
            _dragHandler.AddAcceptableType(DragDropEffects.Move, SiteFormat);
            _dragHandler.DragDataRequested += OnDragDataRequested;
            _dragHandler.DragOver += OnSiteDragOver;
            _dragHandler.DragEnd += OnSiteDrop;
        }

        /// <summary>
        /// サイトが選ばれたとき発生します(何も選ばれていなければ Manager は null)。
        /// </summary>
        public event NodeEventHandler NodeSelected
        {
            add { _nodeEventHandler += value; }
            remove { _nodeEventHandler -= value; }
        }

        protected virtual void OnNodeSelected(NodeEventArgs e)
        {
            if (_nodeEventHandler != null)
                _nodeEventHandler(this, e);
        }

        /// <summary>
        /// 表示するサイトの木の根。
        /// </summary>
        public SiteNode RootNode
        {
            // Only the first top-level node counts as the root. The getter returns null when the
            // tree is empty.
            get { return Nodes.Count == 0 ? null : ((ItemNode)Nodes[0]).Entry; }
            set
            {
                // Setting the root replaces the whole tree, and null leaves it empty. Expanding
                // the new root also goes through OnAfterExpand, which refreshes the root's
                // display.
                Nodes.Clear();
                if (value == null) return;
                Nodes.Add(new ItemNode(value));
                Nodes[0].Expand();
            }
        }

        /// <summary>
        /// 選んでいるサイト。
        /// </summary>
        public new SiteNode SelectedNode
        {
            get
            {
                // The as cast turns no selection, or a node that is not an ItemNode, into null.
                ItemNode node = base.SelectedNode as ItemNode;
                return node == null ? null : node.Entry;
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            // IsDragActive comes from the drag handler, so selection changes made during a drag
            // never reach NodeSelected listeners.
            if (!_dragHandler.IsDragActive)
                OnNodeSelected(new NodeEventArgs(SelectedNode == null ? null : SelectedNode.Site));
        }

        void OnDragDataRequested(object sender, DragDropHandler.DragDataMouseEventArgs e)
        {
            // The dragged item is the current selection, which OnMouseDown has already moved to
            // the clicked node. No data is set for the root, so the root cannot be dragged.
            SiteNode node = SelectedNode;
            if (node != null && !node.IsRoot)
                e.Data.SetData(SiteFormat, node);
        }

        /// <summary>
        /// 自分と自分の下、今の親には移せない。
        /// </summary>
        void OnSiteDragOver(object sender, DragDropHandler.DragOverEventArgs e)
        {
            SiteNode node = (SiteNode)e.Data.GetData(SiteFormat);
            TreeNode target = ((TreeDragHandler.NodeDragOverArgs)e).HoveredNode;
            // The move is rejected when the target is already the node's parent, that is, when the
            // node is in the target's Children, because the move would change nothing.
            bool accept = Array.IndexOf(((ItemNode)target).Entry.Children, node) < 0;
            // Walks from the target up to the root. If the dragged node is the target or any of
            // its ancestors, the move would place a node under itself. Example: dragging A onto
            // A/B/C meets A on the way up, so the move is rejected.
            for (TreeNode t = target; t != null; t = t.Parent)
                accept &= ((ItemNode)t).Entry != node;
            e.Rejected = !accept;
        }

        void OnSiteDrop(object sender, DragDropHandler.DragDataEventArgs e)
        {
            TreeNode target = ((TreeDragHandler.NodeDragDropArgs)e).TargetNode;
            // A null target means the drop landed outside any node, and nothing is moved.
            if (target != null)
                ((SiteNode)e.DroppedObject).MoveTo(((ItemNode)target).Entry);
        }

        /// <summary>
        /// すべてのノードを走査して表示を更新する機能を提要します。
        /// </summary>
		public void RefreshNodes()
		{
			// Breadth-first walk: the top-level nodes come first, then each level's children, so
			// UpdateDisplay runs once per node. Collapsed branches are visited too, because Nodes
			// holds children whether or not their parent is expanded.
			Queue<ItemNode> queue = new Queue<ItemNode>();
			foreach (ItemNode n in Nodes)
				queue.Enqueue(n);
			while (queue.Count != 0)
			{
				ItemNode node = queue.Dequeue();
				node.UpdateDisplay();
				foreach (ItemNode sub in node.Nodes)
					queue.Enqueue(sub);
			}
		}

        /// <summary>
        /// ノードを選択するために、マウス ボタンが押されたときに発生するイベントを発生させます。
        /// </summary>
        /// <param name="e">イベント データを格納する <see cref="MouseEventArgs"/>。 </param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // HitTest returns a null Node when the click is not on a node.
            TreeNode node = HitTest(e.X, e.Y).Node;
            // A click on empty space while something is selected clears the selection and reports
            // null explicitly. Otherwise the clicked node becomes selected before base handling
            // runs, whatever mouse button was pressed.
            if (node == null && base.SelectedNode != null) { base.SelectedNode = null; OnNodeSelected(new NodeEventArgs(null)); }
            else base.SelectedNode = node;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// ノードが完全に展開されたときに発生するイベントを発生させます。
        /// </summary>
        /// <param name="e">イベント データを格納した <see cref="TreeViewEventArgs"/>。</param>
        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            ((ItemNode)e.Node).UpdateDisplay();
            // The node's display is refreshed before base raises the event to subscribers.
            base.OnAfterExpand(e);
        }

        /// <summary>
        /// ノードが完全に折りたたまれたときに発生するイベントを発生させます。
        /// </summary>
        /// <param name="e">イベント データを格納した <see cref="TreeViewEventArgs"/></param>
        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            ((ItemNode)e.Node).UpdateDisplay();
            // As with expanding, the collapsed node's display is refreshed before subscribers are
            // notified.
            base.OnAfterCollapse(e);
        }

        /// <summary>
        /// ノードのイベントのコンテキスト情報を格納します。
        /// </summary>
        public class NodeEventArgs : EventArgs
        {
            /// <summary>
            /// リソース。
            /// </summary>
            public readonly DownloadManager Manager;

            /// <summary>
            /// <see cref="NodeEventArgs"/> クラスのインスタンスを初期化します。
            /// </summary>
            /// <param name="manager">リソース</param>
            public NodeEventArgs(DownloadManager manager)
            {
                // Manager is null when the event reports that nothing is selected.
                Manager = manager;
            }
        }
    }
}
