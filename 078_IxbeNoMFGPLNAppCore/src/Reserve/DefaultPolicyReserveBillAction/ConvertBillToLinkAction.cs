// 078's own logic unit named by ReserveDefaultPolicy.OnReserveBillCreating (written from its caller and
// the files beside it: ConvertViewToLinkAction, ReserveBillConvert, ReserveEngine.OnReserveBillCreating).
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using Enu_ReserveStatus = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveStatus;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyReserveBillAction
{
    /// <summary>
    /// 默认策略预留单动作：转换预留单数据为预留联查的明细预留信息
    /// </summary>
    public sealed class ConvertBillToLinkAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 预留联查插件代理（as ConvertViewToLinkAction: also an output, so the units that read it wait
        /// for this one）
        /// </summary>
        [InputProperty, OutputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty, OutputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 预留单数据集（ReserveEngine.OnReserveBillCreating 设定）
        /// </summary>
        [InputProperty]
        public IEnumerable<DynamicObject> ReserveBillData { get; set; }

        /// <summary>
        /// 需反写预留状态的预留单分录
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }

        /// <summary>
        /// 输出明细预留数据
        /// </summary>
        [OutputProperty]
        public IEnumerable<ReserveLinkSelectRow> SelectRows { get; set; }

        public override string Name
        {
            get
            {
                return "ConvertBillToLinkAction";
            }
        }

        /// <summary>
        /// 每张预留单转换为预留明细，转换过的分录记为已预留，供状态反写
        /// </summary>
        public override void Do()
        {
            List<ReserveLinkSelectRow> selectRows = new List<ReserveLinkSelectRow>();
            this.SelectRows = selectRows;
            if (this.ReserveBillData == null)
            {
                return;
            }
            if (this.ReserveBillEntryStatus == null)
            {
                this.ReserveBillEntryStatus = new List<ReserveBillStatusInfo>();
            }
            foreach (DynamicObject reserveBill in this.ReserveBillData.Where(p => p != null))
            {
                ReserveBillConvert reserveConvert = new ReserveBillConvert(this.Context);
                reserveConvert.SourceData = reserveBill;
                List<ReserveLinkSelectRow> links = reserveConvert.ToLink();
                selectRows.AddRange(links);
                foreach (ReserveLinkSelectRow link in links)
                {
                    this.ReserveBillEntryStatus.Add(new ReserveBillStatusInfo()
                    {
                        FormID = link.DemandRow.DemandInfo.FormID,
                        InterID = link.DemandRow.DemandInfo.InterID,
                        EntryID = link.DemandRow.DemandInfo.EntryID,
                        BillNo = link.DemandRow.DemandInfo.BillNo,
                        ReserveStatus = Enu_ReserveStatus.AlreadyReserve
                    });
                }
            }
        }
    }
}
