using System;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor
{
    /// <summary>
    /// 可双击实现接口, 让编辑器来编辑自身
    /// </summary>
    public interface IDoubleClick
    {
        /// <summary>
        /// 双击时, 返回进行值修改之编辑器
        /// </summary>
        IDoubleClickEditor getEditor();

        /// <summary>
        /// 获取编辑器的边界
        /// </summary>
        Rectangle getEditorBound();

        /// <summary>
        /// 编辑器完成后对值修改
        /// </summary>
        void setEditedValue(Object value);

        /// <summary>
        /// 是否可编辑
        /// 只能编辑本身为文字的内容
        /// 且没有设置动态取数的值
        /// </summary>
        bool isCanEdit();
    }
}
