/*
 * Cancelable event data that names a data policy before it runs.
 */
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.SFC.Mobile.PlugIn.Args
{
    /// <summary>
    /// 数据策略执行之前事件参数
    /// </summary>
    public class BeforeExecuteDataPolicyEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Cancel starts false, so it is true only if a plug-in sets it.
        /// </summary>
        public BeforeExecuteDataPolicyEventArgs() : base(false)
        {
        }

        /// <summary>
        /// 数据包
        /// </summary>
        public string Name { get; set; }
    }
}
