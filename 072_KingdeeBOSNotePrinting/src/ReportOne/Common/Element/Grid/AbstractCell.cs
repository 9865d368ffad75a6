/*
 * Base for grid cells. It supplies the "cell" id prefix and a localized type prompt, keeps a
 * reference to the merge block the cell belongs to, and stores the pre and suffix cell codes.
 * Null, empty or whitespace-only codes are stored as null, so the getters return null rather than
 * the empty string of the base default.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;

/// <summary>
///     表格 cell 的抽象基课
/// </summary>
public abstract class AbstractCell : AbstractElement
{
    protected MergeBlock _mergeBlock;
    
    // 前导编码
    private string _preCellCode;
    // 后续编码
    private string _sufCellCode;

    /// <summary>
    /// Declared without override, so it hides the base method; a call through an AbstractElement
    /// reference reaches the base version, which also returns null.
    /// </summary>
    public IPropertyPanel getExtendPropertyPanel(string key)
    {
        return null;
    }

    public override string GetIdPrefix()
    {
        return "cell";
    }

    public override string GetTypePrompt()
    {
        return ResManager.LoadKDString("单元", "002024030006649", SubSystemType.COMMON);
    }

    /// <summary>
    ///     设置合并块对象
    /// </summary>
    /// <param name="mb">合并块</param>
    public void setMergeBlock(MergeBlock mb)
    {
        _mergeBlock = mb;
    }

    /// <summary>
    ///     获取合并块对象
    /// </summary>
    /// <returns>合并块</returns>
    public MergeBlock getMergeBlock()
    {
        return _mergeBlock;
    }

    /// <summary>
    /// 设置元素前导编码
    /// </summary>
    /// <param name="preCode">前导编码</param>
    public override void setPreCellCode(string preCode)
    {
        // Empty or whitespace-only input clears the code to null instead of storing the blank
        // text.
        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(preCode))
        {
            _preCellCode = preCode;
        }
        else
        {
            _preCellCode = null;
        }
    }

    /// <summary>
    /// 获取元素的前导编码
    /// </summary>
    /// <returns>元素的前导编码</returns>
    public override string getPreCellCode()
    {
        return _preCellCode;
    }

    /// <summary>
    /// 设置元素的后续编码
    /// </summary>
    /// <param name="sufCode">后续编码</param>
    public override void setSufCellCode(string sufCode)
    {
        // Same normalization as the prefix: blank input becomes null.
        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sufCode))
        {
            _sufCellCode = sufCode;
        }
        else
        {
            _sufCellCode = null;
        }
    }

    /// <summary>
    /// 获取元素的后续编码
    /// </summary>
    /// <returns>后续编码</returns>
    public override string getSufCellCode()
    {
        return _sufCellCode;
    }
}
