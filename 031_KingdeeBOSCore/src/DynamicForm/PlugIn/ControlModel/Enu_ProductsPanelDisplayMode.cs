using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 商品面板显示方式枚举
    /// </summary>
    [Serializable]
    public enum Enu_ProductsPanelDisplayMode : int
    {
        /// <summary>
        /// 文本块形式
        /// </summary>
        Blocks = 0,
        /// <summary>
        /// 文本行形式
        /// </summary>
        Lines = 1,
    }
}
