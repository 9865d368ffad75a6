namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 控件外观 Style 属性的取值
    /// </summary>
    public enum ControlStyle
    {
        /// <summary>系统默认样式</summary>
        BasicStyle = 0,
        /// <summary>可编辑样式</summary>
        Edit = 1,
        /// <summary>复选框</summary>
        CheckBox = 2,
        /// <summary>单选按钮</summary>
        RadioBox = 3
    }
}
