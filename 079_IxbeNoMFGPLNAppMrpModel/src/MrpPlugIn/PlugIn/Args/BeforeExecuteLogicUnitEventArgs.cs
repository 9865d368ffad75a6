/*
 * Lets a handler stop a logic unit before it runs, using the inherited Cancel flag, and exposes
 * the unit's name and description.
 */
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 运行逻辑单元前事件参数
    /// </summary>
    public class BeforeExecuteLogicUnitEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Passing false to the base means Cancel starts unset, so the unit runs unless a handler
        /// sets it.
        /// </summary>
        public BeforeExecuteLogicUnitEventArgs()
            : base(false)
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
