using System;
using System.Collections;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 有序列表（与 Dictionary 配套，用于菜单/工具栏模型中的子项、父项列表）
    /// </summary>
    [Serializable]
    public class Vector : ArrayList
    {
        /// <summary>
        /// 元素个数
        /// </summary>
        public int Size
        {
            get { return this.Count; }
        }
    }
}
