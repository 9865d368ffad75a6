/*
 * Passes the entities about to be picked to BeforePicking of the lot pick plug-in base class.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using System;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService.LotPickArgs
{
    /// <summary>
    /// inventory arguments
    /// </summary>
    public class BeforePickingArgs : EventArgs
    {
        public ExtendedDataEntity[] Entitys { get; set; }
    }
}
