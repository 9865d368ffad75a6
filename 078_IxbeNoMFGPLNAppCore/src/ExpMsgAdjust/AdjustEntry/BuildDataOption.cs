/*
 * Serializable holder that carries a list of DynamicObject records and a DynamicObjectCollection
 * together as one option object.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustEntry
{
    [Serializable]
    public class BuildDataOption
    {
        public BuildDataOption()
        {
            this.ExpInfos = new List<DynamicObject>();
        }

        public List<DynamicObject> ExpInfos { get; set; }

        /// <summary>
        /// Unlike ExpInfos, the constructor does not create this, so it stays null until assigned.
        /// </summary>
        public DynamicObjectCollection DEntrys { get; set; }
    }
}
