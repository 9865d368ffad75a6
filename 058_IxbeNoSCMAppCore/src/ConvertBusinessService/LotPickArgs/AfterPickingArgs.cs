/*
 * Carries the picked entities, as an array and as their entity set, to AfterPicking of
 * AbstractLotPickPlugIn.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using System;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService.LotPickArgs
{
    /// <summary>
    /// inventory arguments
    /// </summary>
    public class AfterPickingArgs : EventArgs
    {
        public ExtendedDataEntity[] Entitys { get; set; }

        public ExtendedDataEntitySet DatEntitySet { get; set; }
    }
}
