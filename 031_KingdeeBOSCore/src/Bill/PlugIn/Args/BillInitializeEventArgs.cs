/*
 * Carries the bill open parameter to initialization handlers through a read-only property set once
 * in the constructor.
 */
using System;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 单据初始化事件参数
    /// </summary>
    public class BillInitializeEventArgs:EventArgs
    {
        private BillOpenParameter paramter;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="paramter">单据打开参数</param>
        public BillInitializeEventArgs(BillOpenParameter paramter)
        {
            this.paramter = paramter;
        }
        /// <summary>
        /// 单据打开参数
        /// </summary>
        public BillOpenParameter Paramter
        {
            get { return paramter; }
        }
    }
}
