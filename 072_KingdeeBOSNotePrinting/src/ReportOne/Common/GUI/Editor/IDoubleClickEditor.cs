using System;

using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor
{
    /// <summary>
    /// 双击编辑器接口
    /// </summary>
    public interface IDoubleClickEditor
    {
        /// <summary>
        /// 对双击对象的引用
        /// </summary>
        void setBindObject(IDoubleClick obj);

        /// <summary>
        /// 取编辑器的容器
        /// 以便让外面知道,我的长宽是多少,配合getEditorBound
        /// 特别是设置编辑器的位置信息的时候
        /// </summary>
        Control getEditorCtrl();

        /// <summary>
        /// 设实给编辑器的值
        /// </summary>
        void setValue(Object value);

        /// <summary>
        /// 添加监听器,编辑器完成后通知调用者
        /// </summary>
        void addEditorListener(EditorListener l);

        /// <summary>
        /// 移除监听器
        /// </summary>
        void removeEditorListener(EditorListener l);
    }
}
