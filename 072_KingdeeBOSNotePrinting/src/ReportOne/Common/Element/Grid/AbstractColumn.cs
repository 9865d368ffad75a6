/*
 * Base for grid columns. It stores the column's LOM width, a flag that blocks resizing, an
 * absolute X position, a column type that defaults to Normal, and a dynamic padding flag.
 * getFeatWidth gives the pixel width with a floor of 2 pixels, so even a zero-width column stays
 * visible.
 */
using System.ComponentModel;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;

/// <summary>
///     表格Column的抽象基类
/// </summary>
public abstract class AbstractColumn : AbstractElement
{
    /// <summary>
    ///     列类型，用于解决套打未用列的问题
    /// </summary>
    private ColumnType colType=ColumnType.Normal;

    /// <summary>
    /// Width in LOM, stored as given with no range check.
    /// </summary>
    private int _width;
    private bool _isFixedWidth;

    /// <summary>
    ///     绝对位置,
    /// </summary>
    private int _priX = 0;

    public AbstractColumn()
    {
    }

    /// <summary>
    /// Defaults to Normal.
    /// </summary>
    public ColumnType ColType
    {
        get => colType; set => colType = value;
    }
    
    /// <summary>
    /// 是否设置动态文字补偿
    /// </summary>
    [DefaultValue(false)]
    internal bool DynamicPadding { get; set; } = false;

    /// <summary>
    ///     得到列的宽度，单位是LOM
    /// </summary>
    public int getWidthLom()
    {
        return _width;
    }

    /// <summary>
    ///     设置列的宽度，单位是LOM
    /// </summary>
    public void setWidthLom(int w)
    {
        _width = w;
    }

    /// <summary>
    ///     设置是否禁止调整大小,
    /// </summary>
    /// <param name="isFixedWidth">是否禁止调整大小</param>
    public void setFixedWidth(bool isFixedWidth)
    {
        _isFixedWidth = isFixedWidth;
    }

    /// <summary>
    ///     判断列是否禁止调整s
    /// </summary>
    /// <returns></returns>
    public bool isFixedWidth()
    {
        return _isFixedWidth;
    }

    public int getFeatWidth()
    {
        // Converts LOM to pixels, then clamps: a width of 0 gives a pixel value below 2, so 2 is
        // returned.
        var pix = Utils.Util.lom2Pixel(_width);
        return pix < 2 ? 2 : pix;
    }

    public int getPriX()
    {
        return _priX;
    }

    public void setPriX(int priX)
    {
        _priX = priX;
    }

    /// <summary>
    /// Declared without override, so it hides the base method; through an AbstractElement reference
    /// the base version runs, which also returns null.
    /// </summary>
    public IPropertyPanel getExtendPropertyPanel(string key)
    {
        return null;
    }

    public override string GetIdPrefix()
    {
        return "column";
    }

    public override string GetTypePrompt()
    {
        return ResManager.LoadKDString("列", "002024030012217", SubSystemType.COMMON);
    }
}
