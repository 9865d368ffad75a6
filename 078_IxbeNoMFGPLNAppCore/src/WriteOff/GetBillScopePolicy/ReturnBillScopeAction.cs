/*
 * Wraps each split data entity in an ExtendedDataEntity, numbered from zero in input order, and
 * stores the list in a fresh WriteOffOperationResult. The result property is marked as input too,
 * but any incoming instance is replaced rather than extended.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy
{
    /// <summary>
    /// 返回受影响范围
    /// </summary>
    public class ReturnBillScopeAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        #region InputProperty

        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        [InputProperty]
        public IEnumerable<DynamicObject> SplitDataEntities { get; set; }

        #endregion

        #region OutputProperty

        [InputProperty]
        [OutputProperty]
        public WriteOffOperationResult WriteOffOperationResult { get; set; }

        #endregion


        public override string Name
        {
            get
            {
                return "ReturnBillScopeAction";
            }
        }

        public override void Do()
        {
            // A new result is created on every run, so nothing from a previous
            // WriteOffOperationResult carries over.
            WriteOffOperationResult = new WriteOffOperationResult();
            List<ExtendedDataEntity> extList = new List<ExtendedDataEntity>();
            int pkId = 0;

            // SplitDataEntities must not be null here. An empty sequence yields a result with an
            // empty entity list.
            foreach (var dy in SplitDataEntities)
            {
                // pkId is post-incremented, so three entities get 0, 1 and 2 in the order they are
                // enumerated.
                ExtendedDataEntity ext = new ExtendedDataEntity(dy, 0, pkId++);

                extList.Add(ext);
            }
            WriteOffOperationResult.WriteOffDataEntities = extList;
        }
    }
}
