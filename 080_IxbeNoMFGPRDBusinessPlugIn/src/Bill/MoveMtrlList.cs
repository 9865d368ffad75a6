/*
 * Customises the production material move bill list: on a push it adds the PPBOM form's conversion
 * rules for pick and return material bills and redirects each rule so the chosen move-bill entries
 * map to PPBOM source entries, rewrites the business-tracking tree for pushes to those two forms
 * using the replace relations carried by the tracking args, and opens production orders from the
 * order-number cell.
 */
#region 引用命名空间
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;
#endregion

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产挪料单—列表界面插件
    /// </summary>
    [Description("生产挪料单列表插件")]
    public class MoveMtrlList : BaseControlList
    {
        /// <summary>
        /// 下推之前设定转换关系
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            // The base call returns the selected entry ids through the out parameter and a flag,
            // and both are passed unchanged to the service that finds the PPBOM entry ids.
            base.OnShowConvertOpForm(e);
            // 已转换的需求明细内码
            List<long> tragetLinkId = null;
            // 获取当前选中的需求明细内码
            bool isSelectAll = base.GetSelectRowsKeyList(e.SelectedRows, out tragetLinkId);
            // 用料清单作为数据源时替换转换关系
            #region 用料清单作为数据源参与转换
            if (e.ConvertOperation == FormOperationEnum.Push)
            {
                List<ConvertBillElement> convertBills = null;
                if (e.Bills != null)
                {
                    // e.Bills is kept only if it is already a List of ConvertBillElement; for null
                    // or any other collection type an empty list is started instead.
                    convertBills = e.Bills as List<ConvertBillElement>;
                }
                if (convertBills == null)
                {
                    convertBills = new List<ConvertBillElement>();
                }
                // 来源用料清单转换行内码
                List<long> sourceLinkId = MoveMtrlServiceHelper.GetPPBOMEntryIdsByMoveMtrlEntryID(base.Context, tragetLinkId, isSelectAll);
                // 上游下推逻辑
                List<ConvertBillElement> upPushBills = ConvertServiceHelper.GetConvertBills(base.Context, e.ConvertOperation, "PRD_PPBOM", true);
                // Only PPBOM rules that push to PRD_PickMtrl or PRD_ReturnMtrl are added, matched
                // with case-sensitive Equals, unlike the case-insensitive check in
                // OnShowTrackResult.
                convertBills.AddRange((from w in upPushBills where w.FormID.Equals("PRD_PickMtrl") || w.FormID.Equals("PRD_ReturnMtrl") select w).ToList<ConvertBillElement>());
                // Every rule in the list, including any taken from e.Bills, gets a relation with
                // source form PRD_PPBOM, the PPBOM entry ids as source ids and the selected entry
                // ids as target ids, all converted to strings.
                convertBills.ForEach(delegate (ConvertBillElement o)
                {
                    e.AddReplaceRelation("PRD_PPBOM", o.FormID, (from k in sourceLinkId select k.ToString()).ToList<string>(), (from k in tragetLinkId select k.ToString()).ToList<string>());
                });
                // The assignment is needed when a new list was created above, because e.Bills does
                // not yet refer to it.
                e.Bills = convertBills;
            }
            #endregion
        }

        /// <summary>
        /// 下拉业务跟踪查询类型
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            base.OnShowTrackResult(e);
            // 只有转入到领/退料单需要特殊处理
            if (e.TrackOperation != FormOperationEnum.Push)
            {
                // Tracking of any operation other than a push keeps the result the base produced.
                return;
            }
            // 转入到领/退料单
            if ((StringUtils.EqualsIgnoreCase(e.TargetFormKey, "PRD_PickMtrl") || StringUtils.EqualsIgnoreCase(e.TargetFormKey, "PRD_ReturnMtrl")))
            {
                // 业务跟踪根节点
                BillNode rootNode = e.TrackResult as BillNode;
                // 真实的关联关系转换参数
                List<long> replaceLinkId = (from k in (from o in e.ReplaceRelations
                                                       where StringUtils.EqualsIgnoreCase(o.TargetFormId, e.TargetFormKey)
                                                       select o).FirstOrDefault<ReplaceRelation>().TargetLinkId
                                            select Convert.ToInt64(k)).Distinct<long>().ToList<long>();
                // The target ids of the first relation whose target form matches the tracked form
                // are parsed to long and de-duplicated, and the base rebuilds the tree from
                // rootNode with PRD_MOVEMTRL as the move-bill form.
                e.TrackResult = base.GetReplacedTrackResultForMoveMtrl(rootNode, replaceLinkId, "PRD_MOVEMTRL", e.TargetFormKey);
            }
        }

        /// <summary>
        /// 按钮单元格被点击
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Upper-casing lets the key match regardless of its case; any other cell gets only the
            // base handling.
            switch (e.FieldKey.ToUpper())
            {
                // 生产订单编号
                case "FMOBILLNO":
                    // The clicked row, its key field FEntity_FENTRYID and the order id field FMoId
                    // are handed to MFGBillUtil to show PRD_MO bills, together with a PRD_MOVEMTRL
                    // tuple.
                    MFGBillUtil.ShowBillListByNumber(this.ListView, e.Row, "FEntity_FENTRYID", "FMoId", "PRD_MO", new Tuple<string, string>("PRD_MOVEMTRL", ""), "");
                    break;
            }
        }
    }
}
