/*
 * Carries a logic unit's name, description and query timepoint to a handler. The handler can set
 * CancelOperation to skip the unit.
 */
using IxbeNo.Core.MFG.EnumConst;
using System;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 数据库查询时机参数
    /// </summary>
    public class OnQueryLogicUnitStateArgs : EventArgs
    {
        public OnQueryLogicUnitStateArgs()
        {
            // Cancel starts false, so the unit runs unless a handler opts out.
            this.CancelOperation = false;
        }
        /// <summary>
        /// 数据库查询时机
        /// </summary>
        public Enums.Enu_MrpQueryTimepoint QueryTimepoint { get; set; }

        /// <summary>
        /// 是否取消该节点。仅支持在AfterOverdueSupplyProcessed时机取消
        /// </summary>
        public bool CancelOperation { get; set; }

        /// <summary>
        /// 逻辑单元名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 逻辑单元描述
        /// </summary>
        public string Description { get; set; }
    }
}
