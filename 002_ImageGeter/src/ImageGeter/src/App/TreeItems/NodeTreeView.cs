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
        NodeEventHandler _nodeEventHandler;
        TreeDragHandler _dragHandler;

        /// <summary>
        /// コンテキストメニューを表示するためのイベントのイベントデリゲートです。
        /// </summary>
        public delegate void NodeEventHandler(object sender, NodeEventArgs e);

        /// <summary>
        /// すべてのノードを走査して表示を更新する機能を提要します。
        /// </summary>
		public void RefreshNodes()
		{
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
            TreeNode node = HitTest(e.X, e.Y).Node;
            if (node == null) SelectedNode = null;
            else SelectedNode = node;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// ノードが完全に展開されたときに発生するイベントを発生させます。
        /// </summary>
        /// <param name="e">イベント データを格納した <see cref="TreeViewEventArgs"/>。</param>
        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            ((ItemNode)e.Node).UpdateDisplay();
            base.OnAfterExpand(e);
        }

        /// <summary>
        /// ノードが完全に折りたたまれたときに発生するイベントを発生させます。
        /// </summary>
        /// <param name="e">イベント データを格納した <see cref="TreeViewEventArgs"/></param>
        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            ((ItemNode)e.Node).UpdateDisplay();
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
            /// <param name="pp">リソース</param>
            public NodeEventArgs(DownloadManager pp)
            {
                Manager = pp;
            }
        }
    }
}
