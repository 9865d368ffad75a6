/*
 * Carries a policy name to plug-ins before a data policy runs; any handler can set Cancel, which
 * starts false.
 */
using System.ComponentModel;

namespace IxbeNo.Core.MFG.PLN.WriteOff.PlugIn.Args
{
    /// <summary>
    /// 生成对账单数据事件参数
    /// </summary>
    public class BeforeExecuteDataPolicyEventArgs : CancelEventArgs
    {
        public BeforeExecuteDataPolicyEventArgs() : base(false)
        {
            
        }

        /// <summary>
        /// 区分不同策略的插件的参数
        /// </summary>
        public string Name { get; set; }
    }
}
