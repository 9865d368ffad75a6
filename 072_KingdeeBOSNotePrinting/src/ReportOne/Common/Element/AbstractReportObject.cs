using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.MouseOperate;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.Check;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

/// <summary>
///     可视元件的抽象基类
/// </summary>
public abstract class AbstractReportObject : AbstractElement, IReportObject
{
    private bool isHoriFill = false;
    private bool isVertFill = false;

    /// <summary>
    /// Position and size are stored in LOM. The pixel getters convert them through lom2Pixel on
    /// every call.
    /// </summary>
    protected int _xLom;
    protected int _yLom;
    protected int _widthLom;
    protected int _heightLom;
    private bool _isLocked;

    private ElementPath _parent; // 父对象

    private bool _isPrint;
    private bool _isDisabled;

    private string _preBarCode;
    private string _sufBarCode;

    // 执行前的父元素
    private AbstractReportObject ParentObj;

    protected abstract IReportObjectRenderer CreateRenderer();

    /// <summary>
    /// The element's node name in the template (IReportObject.GetType); each element kind gives its own.
    /// </summary>
    public abstract new string GetType();

    /// <summary>
    /// Builds a new renderer on each call and binds it to this object. Returns null when the
    /// subclass supplies none.
    /// </summary>
    public virtual IReportObjectRenderer getRenderer()
    {
        var objectRenderer = CreateRenderer();
        if (objectRenderer == null) return null;
        objectRenderer.setReportObject(this);
        return objectRenderer;
    }

    /// <summary>
    ///     得到元素的横坐标 ,单位是LOM
    /// </summary>
    /// <returns></returns>
    public virtual int getXLom()
    {
        return _xLom;
    }

    /// <summary>
    ///     设置元素的横坐标 ,单位是LOM
    /// </summary>
    /// <param name="x"> LOM</param>
    public virtual void setXLom(int x)
    {
        // A change event fires only when the value really changes, so listeners never see no-op
        // updates.
        if (x != _xLom)
        {
            var oldValue = _xLom;
            _xLom = x;
            firePropertyChange("xLom", oldValue, x);
        }
    }

    public virtual void setPreBarCode(string preCode)
    {
        // A null, empty or whitespace-only prefix is stored as null, so the getter returns null
        // rather than blank text.
        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(preCode))
        {
            _preBarCode = preCode;
        }
        else
        {
            _preBarCode = null;
        }
    }
    public virtual string getPreBarCode()
    {
        return _preBarCode;
    }
    public virtual void setSufBarCode(string sufCode)
    {
        // A blank suffix is stored as null, the same as the prefix.
        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sufCode))
        {
            _sufBarCode = sufCode;
        }
        else
        {
            _sufBarCode = null;
        }
    }
    public virtual string getSufBarCode()
    {
        return _sufBarCode;
    }

    /// <summary>
    ///     得到元素的纵坐标 ,单位是LOM
    /// </summary>
    /// <returns></returns>
    public virtual int getYLom()
    {
        return _yLom;
    }

    /// <summary>
    ///     设置元素的纵坐标 ,单位是LOM
    /// </summary>
    /// <param name="y"> LOM</param>
    public virtual void setYLom(int y)
    {
        if (y != _yLom)
        {
            var oldValue = _yLom;
            _yLom = y;
            firePropertyChange("yLom", oldValue, y);
        }
    }


    /// <summary>
    ///     得到元素的高度，单位是LOM
    /// </summary>
    /// <returns></returns>
    public virtual int getHeightLom()
    {
        return _heightLom;
    }


    /// <summary>
    ///     设置元素的高度 ,单位是LOM
    /// </summary>
    /// <param name="height"> LOM</param>
    public virtual void setHeightLom(int height)
    {
        if (height != _heightLom)
        {
            var oldValue = _heightLom;
            _heightLom = height;
            firePropertyChange("heightLom", oldValue, height);
        }
    }

    /// <summary>
    ///     得到元素的宽度，单位是LOM
    /// </summary>
    /// <returns>宽度</returns>
    public virtual int getWidthLom()
    {
        return _widthLom;
    }

    /// <summary>
    ///     设置元素的宽度，单位是LOM
    /// </summary>
    /// <param name="width">LOM </param>
    public virtual void setWidthLom(int width)
    {
        if (width != _widthLom)
        {
            var oldValue = _widthLom;
            _widthLom = width;
            firePropertyChange("widthLom", oldValue, width);
        }
    }

    /// <summary>
    ///     元素是否可以横向填充
    /// </summary>
    public virtual bool isHorizontalFill()
    {
        return isHoriFill;
    }

    public virtual void setHorizontalFill(bool isHorizontalFill)
    {
        isHoriFill = isHorizontalFill;
    }

    /// <summary>
    ///     元素是否可以纵向填充
    /// </summary>
    public virtual bool isVerticalFill()
    {
        return isVertFill;
    }

    public virtual void setVerticalFill(bool isVerticalFill)
    {
        isVertFill = isVerticalFill;
    }

    /// <summary>
    ///     控件可以横向调整大小吗?
    /// </summary>
    public virtual bool isHorizontalResizable()
    {
        return true;
    }

    /// <summary>
    ///     控件可以纵向调整大小吗?
    /// </summary>
    public virtual bool isVerticalResizable()
    {
        return true;
    }

    /// <summary>
    ///     控件被锁住了吗？
    /// </summary>
    /// <returns>是否被锁住</returns>
    public virtual bool isLocked()
    {
        return _isLocked;
    }

    /// <summary>
    ///     锁住控件
    /// </summary>
    /// <param> 是否锁住
    /// </param>
    public virtual void setLocked(bool locked)
    {
        _isLocked = locked;
    }

    /// <summary>
    ///     得到此控件的父节点
    /// </summary>
    public virtual ElementPath getParent()
    {
        return _parent;
    }

    /// <summary>
    ///     设置此控件的父节点
    /// </summary>
    public virtual void setParent(ElementPath parent)
    {
        _parent = parent;
    }

    /// <summary>
    ///     得到元素的横坐标
    /// </summary>
    public virtual int getX()
    {
        // Nothing is cached, so an override of getXLom also changes the pixel value.
        return Utils.Util.lom2Pixel(getXLom());
    }

    /// <summary>
    ///     得到元素的纵坐标 ,单位是PIXEL
    /// </summary>
    public virtual int getY()
    {
        return Utils.Util.lom2Pixel(getYLom());
    }

    /// <summary>
    ///     得到元素的宽度，单位是PIXEL
    /// </summary>
    public virtual int getWidth()
    {
        return Utils.Util.lom2Pixel(getWidthLom());
    }

    /// <summary>
    ///     得到元素的高度，单位是PIXEL
    /// </summary>
    public virtual int getHeight()
    {
        return Utils.Util.lom2Pixel(getHeightLom());
    }

    public virtual bool isPointInside(Point ptAtPage, int ext)
    {
        // 这个范围的是自引用坐标
        var rect = getRectAtPage();
        // The hit area grows by ext on every side. For example, a 10x10 rect with ext 2 becomes
        // 14x14, starting 2 up and 2 left.
        rect.Offset(-ext, -ext);
        rect.Width += ext * 2;
        rect.Height += ext * 2;
        // The point is tested as a 1x1 rect. With ext 0, a point at x == Right or y == Bottom
        // falls outside.
        return rect.IntersectsWith(new Rectangle(ptAtPage.X, ptAtPage.Y, 1, 1));
    }

    public virtual Rectangle getRectAtPage()
    {
        // 这个范围的是页面坐标
        var offsetOfPage = ContainerUtil.getPointAtPage(this);
        // Position comes in page coordinates from ContainerUtil, and the size is in pixels.
        return new Rectangle(offsetOfPage.X, offsetOfPage.Y, getWidth(), getHeight());
    }

    /// <summary>
    ///     调整控件的大小
    /// </summary>
    /// <param name="delta"> 调整大小的点的改变量</param>
    /// <param name="state"> 调整大小的类型，包括了点的位置信息
    /// </param>
    /// <see cref="Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.MouseOperate.MouseOperateState" />
    public virtual void adjust(Point delta, MouseOperateState state)
    {
        // X and Y are applied as given, while a negative width or height is clamped to 0. Each
        // setter fires its own event in the order x, y, width, height, so a listener may see a
        // partly updated state.
        var newRect = MouseOperateState.getAdjustedRect(this, delta, state);
        setXLom(newRect.X);
        setYLom(newRect.Y);
        setWidthLom(newRect.Width < 0 ? 0 : newRect.Width);
        setHeightLom(newRect.Height < 0 ? 0 : newRect.Height);
    }


    /// <summary>
    ///     设置控件是否打印
    /// </summary>
    /// <param> 是否打印
    /// </param>
    public virtual void setPrint(bool isPrint)
    {
        _isPrint = isPrint;
    }

    /// <summary>
    ///     控件是否打印
    /// </summary>
    /// <returns>控件是否打印</returns>
    public virtual bool isPrint()
    {
        return _isPrint;
    }

    /// <summary>
    ///     设置控件是禁止与否
    /// </summary>
    /// <param> 是否禁止
    /// </param>
    /// 
    public virtual void setDisabled(bool isDisabled)
    {
        _isDisabled = isDisabled;
    }

    /// <summary>
    ///     控件是不是禁止了
    /// </summary>
    /// <returns>控件是否被禁止</returns>
    public virtual bool isDisabled()
    {
        return _isDisabled;
    }

    /// <summary>
    ///  检查属性设置 有ERROR 类型的错误 阻塞退出 Warning 类型的错误 可以继续运行
    /// </summary>
    /// <returns></returns>
    public virtual ReportEleErrorInfo checkProperty()
    {
        // Null means no property error was found.
        return null;
    }

    /// <summary>
    ///     调整控件大小后，需要的后续动作
    ///     用于点调整/数据调整
    /// </summary>
    public virtual void afterAdjusted()
    {
        //do-nothing
    }

    /// <summary>
    ///  获取执行前的父元素
    /// </summary>
    /// <returns></returns>
    internal AbstractReportObject GetParentObject() => ParentObj;

    /// <summary>
    ///  设置父元素
    /// </summary>
    /// <returns></returns>
    internal void SetReportObject(IReportObject reportObj) => ParentObj = reportObj as AbstractReportObject;

    /// <summary>
    /// 获取执行别名父对象的数据源
    /// </summary>
    /// <returns></returns>
    internal virtual AbstractReportObject GetDataSourceParentObject() => null;

    /// <summary>
    /// 是否可以进行参数编辑
    /// </summary>
    /// <returns></returns>
    public virtual bool Editable() => true;
}
