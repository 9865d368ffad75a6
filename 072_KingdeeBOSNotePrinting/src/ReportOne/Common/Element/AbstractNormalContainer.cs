/*
 * Base for visible containers. Children are kept in a lazily created list, and each child's parent
 * path is set when it is added or removed. The inner area is the container's own LOM size minus
 * its style padding; getInsetRect converts that area to pixels. layout stretches children marked
 * as filling to the inner area and then recurses into nested containers, so inner sizes are
 * computed from the parent's updated size.
 */
using System.Collections;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

/// <summary>
///     可视容器控件
/// </summary>
public abstract class AbstractNormalContainer : AbstractReportObject, IContainer
{
    // 容器中的子元素
    private ArrayList _children;


    /// <summary>
    ///     添加子元素
    /// </summary>
    public void addChild(IReportObject child, string layoutParm)
    {
        // layoutParm is ignored and duplicates are not checked, so adding the same child twice
        // lists it twice.
        getChildren().Add(child);
        child.setParent(new ElementPath(this));
    }


    public bool isCanAddChild(Point ptAtThis)
    {
        //  默认的容器都可以添加控件
        return true;
    }

    /// <summary>
    ///     移走子元素
    /// </summary>
    public void removeChild(IReportObject child)
    {
        // Removes the first matching entry only; the child's parent is cleared even if the child
        // was not in this container.
        getChildren().Remove(child);
        child.setParent(null);
    }

    /// <summary>
    ///     得到容器中的子元素
    /// </summary>
    public IList getChildren()
    {
        if (_children == null) _children = new ArrayList();
        return _children;
    }

    public int getChildrenCount()
    {
        // Counts without creating the list.
        if (_children == null) return 0;
        return _children.Count;
    }


    /// <summary>
    ///     得到容器中子元素的x坐标
    /// </summary>
    public int getInsetsXLom()
    {
        // Padding comes from the cached style; with no style the offset is 0.
        var sa = GetStyle();
        if (sa != null)
            // 容器本身的padding位置
            return sa.getPadding().getLeft();

        return 0;
    }

    /// <summary>
    ///     得到容器中子元素的y坐标
    /// </summary>
    public int getInsetsYLom()
    {
        var sa = GetStyle();
        if (sa != null)
            // 容器本身的padding位置
            return sa.getPadding().getTop();

        return 0;
    }

    /// <summary>
    ///     得到容器中子元素的宽度
    /// </summary>
    public int getInsetsWidthLom()
    {
        // 去掉容器本身的padding
        var width = getWidthLom();
        // Example: width 1000 with left padding 20 and right padding 30 gives 950; the result goes
        // negative if the padding is wider than the container.
        var sa = GetStyle();
        if (sa != null)
            return width - sa.getPadding().getLeft() - sa.getPadding().getRight();

        return width;
    }

    /// <summary>
    ///     得到容器中子元素的高度
    /// </summary>
    public int getInsetsHeightLom()
    {
        // 去掉容器本身的padding
        var height = getHeightLom();
        var sa = GetStyle();
        if (sa != null)
            return height - sa.getPadding().getTop() - sa.getPadding().getBottom();

        return height;
    }

    /// <summary>
    ///     得到容器的子元素所在的区域
    /// </summary>
    public Rectangle getInsetRect(string layoutParm)
    {
        // X and Y are the padding offsets relative to the container; each of the four LOM values
        // is converted to pixels separately.
        return new Rectangle(
            Utils.Util.lom2Pixel(getInsetsXLom()),
            Utils.Util.lom2Pixel(getInsetsYLom()),
            Utils.Util.lom2Pixel(getInsetsWidthLom()),
            Utils.Util.lom2Pixel(getInsetsHeightLom())
        );
    }

    /// <summary>
    ///     对于支持懒惰编排机制的容器，此方法进行布局容器中的控件
    /// </summary>
    public void layout()
    {
        IReportObject reportObj;
        foreach (var o in getChildren())
        {
            reportObj = (IReportObject)o;
            // A horizontally filling child is moved to x 0 and given the full inner width; the
            // vertical case does the same with y and height.
            if (reportObj.isHorizontalFill())
            {
                reportObj.setXLom(0);
                reportObj.setWidthLom(getInsetsWidthLom());
            }

            if (reportObj.isVerticalFill())
            {
                reportObj.setYLom(0);
                reportObj.setHeightLom(getInsetsHeightLom());
            }

            // The child is resized first and laid out after, so its own filling children use its
            // new size.
            if (reportObj is IContainer)
                ((IContainer)reportObj).layout();
            else if (reportObj is ICompositeContainer)
                ((ICompositeContainer)reportObj).layoutAllSubContainer();
        }
    }

    /// <summary>
    /// Containers of this kind take no layout parameter, so null is always returned.
    /// </summary>
    public string getLayoutParm(Point ptAtThis)
    {
        return null;
    }
}
