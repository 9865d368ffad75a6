/*
 * Declares how an object holding children exposes them: visible and full child lists, the children
 * of one child, each child's relative position, rectangle, page-point hit test and ElementPath, a
 * selection renderer, removal, structure tree refresh and per-child style.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;

using DrawRectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO
{
	/// <summary>
	/// 含有子对象的容器接口
	/// </summary>
	public interface ICompositeObject
	{
		IElement[] getViewSubElements();

		IElement[] getAllSubElements();
		
		IElement[] getSubSubElements(IElement ele);

		Point getRelativePosition(IElement ele);

		DrawRectangle getSubElementRectangle(IElement ele);

		bool isPointInSubElement(IElement ele, Point ptAtPage);
		
		ElementPath makeElementPath(IElement ele);
		
		Renderer.Selection.ICompositeSelectionRenderer getInnerSelectionRenderer();
		
		/// <summary>
		/// Removal is split into a check and the act; removeSubElement also returns a bool.
		/// </summary>
		bool isSubElementCanRemove(IElement ele);
		
		bool removeSubElement(IElement ele);

        void updateStructureTree(Updater treeUpdater, TreeNode nodeSelf);

		/// <summary>
		/// applySubElementStyle pushes a StyleAttributes onto one child; mixSubElementStyle returns
		/// one for that child.
		/// </summary>
		void applySubElementStyle(IElement ele, StyleAttributes sa);
		
		StyleAttributes mixSubElementStyle(IElement ele);
	}
}
