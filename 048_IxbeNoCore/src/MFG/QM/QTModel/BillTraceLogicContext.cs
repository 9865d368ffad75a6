/*
 * Bundles a QTOption with a tree-model Entity so both travel as one serializable argument.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.Core.MFG.QM.ParamOption;
using System;
using System.Data.Common;

namespace IxbeNo.Core.MFG.QM.QTModel
{
    [Serializable]
    public class BillTraceLogicContext
    {
        public QTOption QtOption
        {
            get;
            set;
        }

        public Entity TreeModelEntity
        {
            get;
            set;
        }
        /// <summary>
        /// Stores both values as given; null is not rejected.
        /// </summary>
        public BillTraceLogicContext(QTOption qtOption, Entity treeModelEntity)
        {
            this.QtOption = qtOption;
            this.TreeModelEntity = treeModelEntity;
        }
    }
}
