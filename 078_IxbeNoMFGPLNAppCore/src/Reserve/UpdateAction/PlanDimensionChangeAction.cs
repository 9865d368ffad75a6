/*
 * Turns a set of plan-dimension reserve changes into release rows for their source bills. The
 * input properties are set before Do runs. Do keeps one bill per group of changed rows and builds
 * one ReleaseRowInfo from each bill's FormID, InterID and EntryID. It sets CloseRows and
 * IsReleaseStrongReserve only when there are changed rows.
 */
using BusinessPolicyModel = Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UpdateAction
{
    public class PlanDimensionChangeAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        #region
        [BusinessPolicyModel.InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        [BusinessPolicyModel.InputProperty]
        public Context Context { get; set; }

        [BusinessPolicyModel.InputProperty]
        public OperateOption Option { get; set; }

        [BusinessPolicyModel.InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        [BusinessPolicyModel.InputProperty]
        public ReserveDataService DataService { get; set; }

        [BusinessPolicyModel.InputProperty]
        public List<ReserveChangeRow> PlanDimensionChangeRows { get; set; }

        [BusinessPolicyModel.OutputProperty]
        public IEnumerable<ReleaseRowInfo> CloseRows { get; set; }

        [BusinessPolicyModel.OutputProperty]
        public bool IsReleaseStrongReserve { get; set; } // 是否解除强制预留



        #endregion
        public override string Name => "PlanDimensionChangeAction";

        public override void Do()
        {
            //如果没有变更行 则不处理
            if (ListUtils.IsEmpty(PlanDimensionChangeRows))
            {
                // With no changed rows, Do sets neither output, so CloseRows and
                // IsReleaseStrongReserve keep their prior values.
                return;
            }

            //根据原始单据内码，生成关闭行数据
            List<OriBillInfo> oriBillList = PlanDimensionChangeRows.Select(p => p.BillInfo).Distinct(new OriBillCompare()).ToList();
            // ToList makes the result a fixed list, so each read of CloseRows returns the same
            // rows without running the query again.
            CloseRows = oriBillList.Select(p => new ReleaseRowInfo(p.FormID, p.InterID, p.EntryID)).ToList();

            // When any changed rows exist, strong reserves are never released here.
            IsReleaseStrongReserve = false;
        }

    }
}
