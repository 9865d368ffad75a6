/*
 * Passes the material data collection to handlers during initialization. The collection reference
 * is fixed, but its rows can be changed.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 初始化物料数据事件参数
    /// </summary>
    public class InitializeMaterialDataEventArgs : EventArgs
    {
        public InitializeMaterialDataEventArgs(DynamicObjectCollection dataEntities)
        {
            // The collection is stored by reference, so a handler's edits are seen by the caller.
            this.DataEntities = dataEntities;
        }

        /// <summary>
        /// 物料数据
        /// </summary>
        public DynamicObjectCollection DataEntities { get; private set; }
    }
}
