/*
 * Builds a tree Node for an element with a special prompt string, and refreshes a container's
 * node.
 */
using System.Windows.Forms;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core
{
	public interface Updater
	{
		Node CreateNode(IElement ele, string specialPrompt);

		void UpdateContainer(Node nodeCtn, IContainer ctn);
	}
}
