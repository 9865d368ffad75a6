/*
 * Geometry helpers for report objects nested in containers, all in lometric units except the page
 * point. getPointAtPage walks up the parent paths and sums, in pixels, each level's position,
 * container insets and composite sub-container offset, then adds the page insets. The two search
 * methods find the furthest right or bottom edge among the children that do not fill that
 * direction. layoutChildren runs afterAdjusted and then the matching layout call.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using System.Drawing;


namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Utils
{
    public class ContainerUtil
    {
        
        /// <summary>
        /// An object with no parent, or an object that is itself a page, sits at the page origin.
        /// </summary>
        public static Point getPointAtPage(IReportObject reportObject)
        {
            if (reportObject.getParent() == null)
            {
                return new Point(0, 0);
            }

            if (reportObject is IR1Page)
            {
                return new Point(0, 0);
            }

            //计算自己的偏移量
            Point totalPoint = new Point(
                            Util.lom2Pixel(reportObject.getXLom()),
                            Util.lom2Pixel(reportObject.getYLom()));

            //偏移量通过遍历parent，相加所得

            ElementPath currentTree = reportObject.getParent();
            // The parent path's last component is used as the container, and its root component as
            // the report object whose position is added. The walk stops when the container is a
            // page.
            IContainer currentTreeNode = (IContainer)currentTree.getLastPathComponent();
            while (!(currentTreeNode is IR1Page))
            {
                //再获取当前父亲的相对于自己父亲的偏移量
                IReportObject parent = (IReportObject)currentTree.getRootPathComponent();
               
                //相加
                Point parentPoint = new Point(
                        Util.lom2Pixel(parent.getXLom()),
                        Util.lom2Pixel(parent.getYLom())
                        );
                //正常情况下所有Container都以间距存在
                parentPoint.Offset(Util.lom2Pixel(currentTreeNode.getInsetsXLom()),
                        Util.lom2Pixel(currentTreeNode.getInsetsYLom()));

                //如果是ICompositeContainer，那么它还会又某个自容器堆放
                if (parent is ICompositeObject) {
                    ICompositeObject comp = (ICompositeObject)parent;
                    // A composite parent also adds the position of the sub-container that holds
                    // the current node inside it.
                    Point pt = comp.getRelativePosition(currentTreeNode);
                    parentPoint.Offset(pt.X, pt.Y);
                }

                // Each level is converted to pixels before it is summed, so rounding happens once
                // per nesting level.
                totalPoint.Offset(parentPoint.X, parentPoint.Y);

                // The walk moves up one level by taking the path of the parent just added.
                currentTree = parent.getParent();
                currentTreeNode = (IContainer)currentTree.getLastPathComponent();
            }

            //最后将page的边界考虑在内
            if (currentTreeNode is IR1Page)
            {
                // Page insets are added once, after the loop, because the loop exits only when the
                // container is a page.
                IR1Page page = (IR1Page)currentTreeNode;
                totalPoint.Offset(Util.lom2Pixel(page.getInsetsXLom()),
                        Util.lom2Pixel(page.getInsetsYLom()));
            }

            return totalPoint;
        }

        //搜索最大右坐标
        public static int searchChildrenMaxRight(IContainer ctn)
        {
            // The result is 0 when there are no children or when every child fills horizontally.
            int w = 0;
            if (ctn.getChildrenCount() > 0)
            {
                IReportObject childObj;
                int tmpW;

                foreach (object obj in ctn.getChildren())
                {
                    childObj = (IReportObject)obj;
                    // Children that fill horizontally are skipped. Otherwise right edge = x +
                    // width, so a child at x 100 with width 250 gives 350.
                    if (!childObj.isHorizontalFill())
                    {
                        tmpW = childObj.getXLom() + childObj.getWidthLom();
                        if (tmpW > w)
                        {
                            w = tmpW;
                        }
                    }
                }
            }
            return w;
        }

        //搜索最大下坐标
        public static int searchChildrenMaxBottom(IContainer ctn)
        {
            // The result is 0 when there are no children or when every child fills vertically.
            int bottom = 0 ;
            if (ctn.getChildrenCount() > 0)
            {

                IReportObject childObj;
                int tmpBottom;

                foreach (object obj in ctn.getChildren())
                {

                    childObj = (IReportObject)obj;
                    // Children that fill vertically are skipped. Otherwise bottom edge = y +
                    // height.
                    if (!childObj.isVerticalFill())
                    {
                        tmpBottom = childObj.getYLom() + childObj.getHeightLom();
                        if (tmpBottom > bottom)
                        {
                            bottom = tmpBottom;
                        }
                    }
                }
            }
            return bottom;
        }
                               

        public static void layoutChildren(IReportObject ro)
        {
            // afterAdjusted always runs first. An object that is both an IContainer and an
            // ICompositeContainer gets only layout(), because of the else branch.
            ro.afterAdjusted();
            if (ro is IContainer)
            {
                ((IContainer)ro).layout();
            }
            else 
            {
                if (ro is ICompositeContainer)
                {
                    ((ICompositeContainer)ro).layoutAllSubContainer();
                }
            }
        }

    }

}
