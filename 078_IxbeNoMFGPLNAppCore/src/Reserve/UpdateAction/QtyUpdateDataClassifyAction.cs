/*
 * Splits the quantity-change rows of a reservation update into two output lists. Do starts both
 * lists empty and passes the input rows to DataClassification, which matches them against the
 * stored reservation links. Matched rows whose bill is not a requirement order go to
 * ChangeBySrcDemand, and every other input row goes to ChangeBySupply.
 */
using BusinessPolicyModel = Kingdee.BOS.Core.BusinessPolicyModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UpdateAction
{
    public class QtyUpdateDataClassifyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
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
        public IEnumerable<ReserveChangeRow> QtyChangeRows { get; set; }
        [BusinessPolicyModel.OutputProperty]
        public List<ReserveChangeRow> ChangeBySrcDemand { get; set; }
        [BusinessPolicyModel.OutputProperty]
        public List<ReserveChangeRow> ChangeBySupply { get; set; }
        [BusinessPolicyModel.InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 动作名称
        /// </summary>
        public override string Name
        {
            get { return "QtyUpdateDataClassifyAction"; }
        }


        /// <summary>
        /// 动作处理
        /// </summary>
        public override void Do()
        {
            // With no change rows the method returns before the lists are created, so both outputs
            // keep whatever values they held before.
            if (ListUtils.IsEmpty(QtyChangeRows))
            {
                return;
            }
            ChangeBySrcDemand = new List<ReserveChangeRow>();
            ChangeBySupply = new List<ReserveChangeRow>();

            DataClassification(QtyChangeRows);
        }



        private void DataClassification(IEnumerable<ReserveChangeRow> changeRow)
        {
            // A change row matches a stored link only when its bill's form, internal ID and entry
            // ID equal both the link's source triple and its demand triple. For example, a row for
            // form A, ID 100, entry 5 matches a link whose source and demand are both A/100/5, but
            // not a link whose demand is another bill. The join yields the change rows themselves,
            // and ReserveLinkDataInDb must be non-null here.
            var list = ReserveLinkDataInDb.Join(changeRow,
                c => new { srcFormId = c.SrcFormID_Id, srcInterId = c.SrcInterID, srcEntryId = c.SrcEntryID, demandFormId = c.DemandFormID_Id, demandInterId = c.DemandInterID, demandEntryId = c.DemandEntryID },
                p => new { srcFormId = p.BillInfo.FormID, srcInterId = p.BillInfo.InterID, srcEntryId = p.BillInfo.EntryID, demandFormId = p.BillInfo.FormID, demandInterId = p.BillInfo.InterID, demandEntryId = p.BillInfo.EntryID }, (c, p) => p)
                .Distinct().ToList();
            if (!ListUtils.IsEmpty(list))
            {
                list = list.Where(p => !p.BillInfo.FormID.EqualsIgnoreCase("PLN_REQUIREMENTORDER")).Distinct().ToList();
                ChangeBySrcDemand.AddRange(list);
            }
            // Except removes only the rows kept above, so requirement-order rows that did match a
            // link still land in ChangeBySupply.
            var other = changeRow.Except(list).Distinct().ToList();

            ChangeBySupply.AddRange(other);
        }
    }
}
