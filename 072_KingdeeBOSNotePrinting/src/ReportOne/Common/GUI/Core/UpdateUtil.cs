/*
 * Builds structure-tree nodes for report objects. UpdateReportObject appends a node for the
 * object, then recurses through a container's children, or hands a composite object this builder
 * and its node so it adds its own children. Node is a TreeNode that carries the element and shows
 * its prompt and id.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.Resource;
using System;
using System.Text;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core
{
	public class UpdateUtil : Updater
	{
		public void UpdateReportObject(Node parentNode, IReportObject ro)
		{
			// Passing a null prompt makes CreateNode use the element's own type prompt.
			Node node = CreateNode(ro, null);
			parentNode.Nodes.Add(node);
			if (ro is IContainer)
			{
				UpdateContainer(node, (IContainer)ro);
			}
			else if (ro is ICompositeObject)
			{
				((ICompositeObject)ro).updateStructureTree(this, node);
			}
		}

		public Node CreateNode(IElement ele, string specialPrompt)
		{
			Node node = new Node(ele);
			if (StringUtil.IsEmpty(specialPrompt))
			{
				node.Prompt = ele.GetTypePrompt();
			}
			else
			{
				node.Prompt = specialPrompt;
			}
			return node;
		}

		public void UpdateContainer(Node nodeCtn, IContainer ctn)
		{
			if (ctn.getChildrenCount() <= 0)
			{
				return;
			}
			foreach (IReportObject item in ctn.getChildren())
			{
				// Children that cannot be edited are left out of the tree. Null children are
				// left out as well.
				if (item == null || !item.Editable())
				{
					continue;
				}
				UpdateReportObject(nodeCtn, item);
			}
		}
	}
	[Serializable]
	public class Node : TreeNode
	{
		private string prompt;

		private string originalPrompt;

		protected object obj;

		public string Prompt
		{
			get
			{
				return prompt;
			}
			set
			{
				prompt = value;
				// Setting Prompt refreshes Text and the tooltip at once, so callers need no
				// separate UpdateView call.
				UpdateView();
			}
		}

		public string OriginalPrompt
		{
			get
			{
				return originalPrompt;
			}
			set
			{
				originalPrompt = value;
			}
		}

		public object UserObject => obj;

		public Node(object userObject)
		{
			obj = userObject;
		}

		public Node()
		{
		}

		/// <summary>
		/// For an element, the text is the prompt, a localized separator and the element id. Other
		/// user objects, such as the null held by the root node, show the prompt alone. Text and
		/// tooltip get the same string.
		/// </summary>
		public virtual void UpdateView()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(Prompt);
			if (obj is IElement)
			{
				stringBuilder.Append(ResManager.LoadKDString("：", "002024030014383", SubSystemType.FORM));
				if (obj != null)
				{
					stringBuilder.Append(((IElement)obj).GetId());
				}
			}
			base.Text = (ToolTipText = stringBuilder.ToString());
		}
	}
}
