/*
 * Writes reserve status back to reserve bill entries. Do groups the injected status records by
 * entry ID and status, then calls DataService.UpdateReserveStatus once per group.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction
{
    /// <summary>
    ///  写回预留单据标识关键字
    /// </summary>
    public class WriteBackReserveStatusActon : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 事件代理
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 联动源数据元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 联动数据源模型
        /// </summary>
        [InputProperty]
        public DynamicFormModelProxy LinkModelProxy { get; set; }

        /// <summary>
        /// 数据源服务
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 预留单业务单据状态
        /// </summary>
        [InputProperty]
        public IEnumerable<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }
        

        public override string Name => "WriteBackReserveStatusActon";

        public override void Do()
        {
            // An empty status list means nothing to write back, so the step returns without
            // touching the data service.
            if (ListUtils.IsEmpty(ReserveBillEntryStatus))
            {
                return;
            }

            // 按分录和状态分组，更新状态
            var reserveBillEntryStatusGroup = ReserveBillEntryStatus
                .Where(p => !string.IsNullOrWhiteSpace(p.EntryID))
                .GroupBy(p => new { p.EntryID, p.ReserveStatus }); // 目前是子单据更新状态
            // Records with a blank entry ID were filtered out above. If one entry has two statuses
            // it forms two groups, and GroupBy keeps first-appearance order, so the later status
            // is written last.
            foreach (var group in reserveBillEntryStatusGroup)
            {
                // Every record in a group shares one entry ID, so the list repeats it. For
                // example, (E1,A),(E1,A) gives [E1,E1], while (E2,A) gives [E2].
                List<string> billidList = group.Select(p => p.EntryID).ToList();
                this.DataService.UpdateReserveStatus(group.Key.ReserveStatus, billidList);
            }
        }
    }
}
