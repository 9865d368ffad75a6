using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 维度显示后事件参数。
    /// </summary>
    public class AfterShowFlexFormEventArgs : System.EventArgs
    {
        /// <summary>
        ///     对话框中进行的操作的结果。
        /// </summary>
        public FormResult Result { get; set; }

        /// <summary>
        ///     已经显示的维度信息
        /// </summary>
        public Field FlexField { get; set; }

        /// <summary>
        /// 进行维度信息选择行标识
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        ///     维度选择结果。
        /// </summary>
        public enum FormResult
        {
            /// <summary>
            ///     取消
            /// </summary>
            CANCLE,

            /// <summary>
            ///     确定
            /// </summary>
            OK,

            /// <summary>
            ///     未知
            /// </summary>
            UNKNOW,

            /// <summary>确定（同OK: the dimension was chosen and the form closed with it）</summary>
            Ok = OK,

            /// <summary>同OK</summary>
            Yes = OK,

            /// <summary>同OK</summary>
            Confirm = OK,

            /// <summary>同OK</summary>
            Submit = OK,

            /// <summary>保存并关闭（同OK）</summary>
            SaveAndClosed = OK,

            /// <summary>修改后确定（同OK）</summary>
            Modify = OK,

            /// <summary>取消（同CANCLE）</summary>
            Cancel = CANCLE,

            /// <summary>同CANCLE</summary>
            No = CANCLE
        }
    }
}
