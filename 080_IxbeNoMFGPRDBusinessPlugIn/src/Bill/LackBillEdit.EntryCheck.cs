/*
 * Validates the order entries chosen for pushing against the bill details loaded for each bill
 * type, and collects any error text in one StringBuilder. Each entry is tagged with its order
 * type, then grouped by MoId and MoEntryId. Each supported bill type is checked by CheckValue, and
 * its results are appended through MergeErrorMsg.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 缺料分析单表单插件
    /// </summary>
	public partial class LackBillEdit : AbstractBillPlugIn
    {
        #region 参数检查方法
        /// <summary>
        /// 参数检查方法
        /// </summary>
        /// <param name="billDatas"></param>
        /// <returns></returns>
        private StringBuilder CheckEntryDatas(Dictionary<string, List<DynamicObject>> billDatas, IEnumerable<DynamicObject> pushEntryDatas)
        {
            StringBuilder errorMsg = new StringBuilder();
            //没有物料信息，构造失败消息头
            if (pushEntryDatas.IsEmpty() || billDatas.IsEmpty())
            {
                // If either input is empty, only this message is returned and no per-bill checks
                // run.
                errorMsg.AppendLine(ResManager.LoadKDString("根据订单明细查询单据详情信息为空!", "015078000021376", SubSystemType.PRD));
                return errorMsg;
            }
            // The projection is lazy, so it is evaluated again for each bill type below. BillType
            // comes from SelOrderType and is compared case-sensitively with the upper-cased key.
            var unEquityEntryDatas = pushEntryDatas
                                    .Select((i) => new { BillType = i.GetDynamicValue<string>("SelOrderType"), MoId = i.GetDynamicValue<long>("MoId"), MoEntryId = i.GetDynamicValue<long>("MoEntryId"), EntryData = i });
            var errorMaps = new Dictionary<string, List<string>> ();

            foreach (var item in billDatas)
            {
                // Keys other than the three listed types match no case, so they are not checked
                // and add no message.
                switch (item.Key.ToUpperInvariant())
                {
                    case "PRD_MO":
                        // Builds a map of MoId to (MoEntryId to entry). For example, entries (MoId
                        // 5, entry 51) and (5, 52) give {5: {51, 52}}. A repeated MoEntryId under
                        // one MoId makes ToDictionary throw.
                        var v0 = unEquityEntryDatas
                            .Where(i => i.BillType.Equals(item.Key.ToUpperInvariant()))
                            .GroupBy(i => i.MoId)
                            .ToDictionary(k => k.Key, v => v.ToDictionary(sk => sk.MoEntryId, sv => sv.EntryData));
                        // CheckValue's map replaces errorMaps, and MergeErrorMsg appends it to
                        // errorMsg, so messages from every checked type build up in errorMsg.
                        errorMaps = CheckValue(v0, item.Value, item.Key.ToUpperInvariant());
                        MergeErrorMsg(errorMaps, errorMsg);
                        break;
                    case "PRD_WORKORDER":
                        var v1 = unEquityEntryDatas
                            .Where(i => i.BillType.Equals(item.Key.ToUpperInvariant()))
                            .GroupBy(i => i.MoId)
                            .ToDictionary(k => k.Key, v => v.ToDictionary(sk => sk.MoEntryId, sv => sv.EntryData));
                        // Work orders are grouped the same way, reusing the MoId and MoEntryId
                        // fields of the entry.
                        errorMaps = CheckValue(v1, item.Value, item.Key.ToUpperInvariant());
                        MergeErrorMsg(errorMaps, errorMsg);
                        break;
                    case "PRD_RECPTONLYWORK":
                        var v2 = unEquityEntryDatas
                            .Where(i => i.BillType.Equals(item.Key.ToUpperInvariant()))
                            .GroupBy(i => i.MoId)
                            .ToDictionary(k => k.Key, v => v.ToDictionary(sk => sk.MoEntryId, sv => sv.EntryData));
                        errorMaps = CheckValue(v2, item.Value, item.Key.ToUpperInvariant());
                        MergeErrorMsg(errorMaps, errorMsg);
                        break;
                }
            }
            return errorMsg;
        }
        #endregion
    }
}
