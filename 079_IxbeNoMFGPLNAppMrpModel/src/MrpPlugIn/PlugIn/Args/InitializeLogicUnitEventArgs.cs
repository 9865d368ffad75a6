/*
 * Hands the logic unit list to initialization handlers. The list reference cannot be replaced, but
 * its contents can be edited, and name and description are free settable fields.
 */
using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.PLN.MrpModel;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 初始化逻辑单元事件参数
    /// </summary>
    public class InitializeLogicUnitEventArgs : EventArgs
    {
        public InitializeLogicUnitEventArgs(IList<IMrpLogicUnit> logicUnit)
        {
            // The caller's list is stored by reference, so a handler that edits it changes the
            // list the caller holds.
            this.LogicUnits = logicUnit;
        }

        /// <summary>
        /// 逻辑单元集合
        /// </summary>
        public IList<IMrpLogicUnit> LogicUnits { get; private set; }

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
