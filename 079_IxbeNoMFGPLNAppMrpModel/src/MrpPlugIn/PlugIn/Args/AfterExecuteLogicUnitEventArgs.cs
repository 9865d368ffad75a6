using System;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 运行逻辑单元后事件参数
    /// </summary>
    public class AfterExecuteLogicUnitEventArgs : EventArgs
    {
        /// <summary>
        /// Raised after a logic unit finishes; Name is what handlers match on to pick a unit.
        /// </summary>
        public AfterExecuteLogicUnitEventArgs()
        {
        }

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
