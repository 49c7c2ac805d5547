using System.Collections.Generic;
using System.Windows.Forms;

namespace App.TreeItems
{
    internal partial class ItemNode : TreeNode
    {
		private Models.SiteNode entry;

		public Models.SiteNode Entry
		{
			get
			{
				return entry;
			}
		}

		private void OnChildAdded(object e, Models.SiteNode.ChildEventArgs x)
		{
			if (TreeView != null && TreeView.InvokeRequired)
			{
				TreeView treeView1 = TreeView;
				Models.SiteNode.ChildAddedHandler obj1 = new Models.SiteNode.ChildAddedHandler(this.OnChildAdded);
				object[] objArray1 = new object[2];
				objArray1[0] = (object)e;
				objArray1[1] = (object)x;
				treeView1.Invoke(obj1, objArray1);
			}
			else
			{
				Nodes.Add(new ItemNode(x.Node));
				Expand();
			}
		}

		private void OnChildRemoved(object e, Models.SiteNode.ChildEventArgs x)
		{
			foreach (ItemNode node1 in Nodes)
			{
				if (node1.Entry == x.Node)
				{
					Nodes.Remove(node1);
					break;
				}
			}
		}
    }
}
