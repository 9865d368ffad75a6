namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 数值字段脱敏后送到前端的展示方式（FS_MKMODEL）
    /// </summary>
    public enum CvpMkShowModel
    {
        /// <summary>显示原值，带脱敏值</summary>
        ShowValueWithMk = 0,
        /// <summary>只显示脱敏值，不送原值</summary>
        ShowMkWithoutValue = 1,
        /// <summary>显示脱敏值，同时送原值</summary>
        ShowMkWithValue = 2
    }

    /// <summary>
    /// 日期字段脱敏的展示方式（FS_MKMODEL）
    /// </summary>
    public enum CvpMkModelEnum
    {
        /// <summary>简单：整体替换</summary>
        Simple = 0,
        /// <summary>复杂：按规则部分屏蔽</summary>
        Complex = 1
    }

    /// <summary>
    /// 文本字段脱敏时控件的编辑方式（FS_MKMODEL）
    /// </summary>
    public enum ControlMkModeEnum
    {
        /// <summary>可编辑</summary>
        Editonly = 0,
        /// <summary>只读</summary>
        Readonly = 1
    }
}
