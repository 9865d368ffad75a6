/*
 * Lets a handler stop a data policy before it runs, using the inherited Cancel flag, and exposes
 * the policy's name and description.
 */
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 运行数据规则前事件参数
    /// </summary>
    public class BeforeExecuteDataPolicyEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Passing false to the base means Cancel starts unset, so the policy runs unless a handler
        /// sets it.
        /// </summary>
        public BeforeExecuteDataPolicyEventArgs()
            : base(false)
        {
        }

        /// <summary>
        /// 数据规则名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 数据规则描述
        /// </summary>
        public string Description { get; set; }
    }
}
