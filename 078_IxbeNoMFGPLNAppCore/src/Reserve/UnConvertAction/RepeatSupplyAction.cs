/*
 * Backs out repeated supply on reserve links when supply rows are converted again. Do first
 * indexes every existing link entity by its supply bill entry, then splits the incoming convert
 * rows into those sourced from planned orders and all others. For the other rows it compares the
 * quantity already linked to the supply entry with the quantity in the original-conversion logs.
 * It trims or skips each row through IsSupplyQtyLessConvertQty and SetSubQtyByCanSupplyQty, then
 * hands the rest to ReserveLinkExtend.RepeatSupplyInUnConvert. Planned-order rows instead have
 * their link entities cut by the excess over the logged quantity, and the results are appended to
 * ReservelinkData and DeleteLinks.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction
{
    /// <summary>
    /// 处理计划单重复下达的情况。
    /// </summary>
    public class RepeatSupplyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// Available supply per supply bill entry, filled once per Do from DataService and looked
        /// up with the key "FormID||InterID||EntryID" (double bar), unlike the '#' keys used
        /// elsewhere.
        /// </summary>
        private Dictionary<string, decimal> dicMSPOrderSupplyDic = new Dictionary<string, decimal>();
        /// <summary>
        /// Maps "SupplyFormID#SupplyInterID#SupplyEntryID" to every link entity pointing at that
        /// supply, each paired with its owning view so an entity can later be removed from that
        /// view's EntityList.
        /// </summary>
        private Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> dicLinkCache = new Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>>();

        [Kingdee.BOS.Core.BusinessPolicyModel.InputPropertyAttribute]
        public ReserveLinkPlugInProxy EventProxy { get; set; }
        [Kingdee.BOS.Core.BusinessPolicyModel.InputPropertyAttribute]
        public Context Context { get; set; }
        [Kingdee.BOS.Core.BusinessPolicyModel.InputPropertyAttribute]
        public OperateOption Option { get; set; }
        [Kingdee.BOS.Core.BusinessPolicyModel.InputPropertyAttribute]
        public FormMetadata LinkMetaData { get; set; }
        [Kingdee.BOS.Core.BusinessPolicyModel.InputPropertyAttribute]
        public ReserveDataService DataService { get; set; }
        /// <summary>
        /// 从数据库中获取的关联数据
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.InputPropertyAttribute]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }
        /// <summary>
        /// 从数据库获取的转换日志
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.InputPropertyAttribute]
        public List<ReserveLinkConvertLogView> LinkConvertLogInDb { get; set; }

        /// <summary>
        /// Rows to process; when null or empty, Do returns before touching any other input.
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.InputPropertyAttribute]
        public List<ConvertSelectRow> RepSupplyConvert { get; set; }

        /// <summary>
        /// Links left with no entities are appended here, so the caller must supply a non-null list
        /// whenever planned-order rows may empty a link.
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.OutputPropertyAttribute]
        [Kingdee.BOS.Core.BusinessPolicyModel.InputPropertyAttribute]
        public List<DynamicObject> DeleteLinks { get; set; }
        /// <summary>
        /// Receives the DataEntity of every link changed or returned by the conversion, without
        /// duplicates; the list must be non-null because it is appended to, not replaced.
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.OutputPropertyAttribute]
        [Kingdee.BOS.Core.BusinessPolicyModel.InputPropertyAttribute]
        public List<DynamicObject> ReservelinkData { get; set; }

        public override string Name
        {
            get { return "RepeatSupplyAction"; }
        }

        /// <summary>
        /// The cache must be built before any row is checked, because both
        /// IsSupplyQtyLessConvertQty and RepeatPlanorderSupplyQty read it.
        /// </summary>
        public override void Do()
        {
            if (ListUtils.IsEmpty(RepSupplyConvert))
            {
                return;
            }
            this.CreateLinkCache();

            #region [计划订单挑选规则下达相同计划订单]

            // Planned-order rows bypass the quantity check and the extension call and are handled
            // only by RepeatPlanorderSupplyQty at the end.
            var convertRow = RepSupplyConvert.Where(p => StringUtils.EqualsIgnoreCase(p.SrcBillInfo.FormID, "PLN_PLANORDER")).ToList();

            var commonConvert = RepSupplyConvert.Except(convertRow).ToList();
            var originalconvetType = ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveLinkConverType.KdOriginalConvert).ToString();
            // Only original-conversion logs feed the two lookup dictionaries below.
            var logdic = LinkConvertLogInDb.Where(p => StringUtils.EqualsIgnoreCase(p.ConvertType, originalconvetType)).ToList();

            //key: SrcFormId# SrcInterId# SrcEntryId# TargetFormId# TargetInterId# TargetEntryId
            Dictionary<string, IGrouping<string, ReserveLinkConvertLogView>> logDic = logdic.GroupBy(p => p.SrcFormId + "#" + p.SrcInterId + "#" + p.srcEntryId + "#"+ p.TargetFormId + "#" + p.TargetInterId + "#" + p.TargetEntryId).ToDictionary(d => d.Key);

            //key: TargetFormId# TargetInterId# TargetEntryId
            Dictionary<string, IGrouping<string, ReserveLinkConvertLogView>> logTargetDic = logdic.GroupBy(p => p.TargetFormId + "#" + p.TargetInterId + "#" + p.TargetEntryId).ToDictionary(d => d.Key);
            // Must be loaded before the loop, since SetSubQtyByCanSupplyQty reads this dictionary
            // for every common row.
            dicMSPOrderSupplyDic = DataService.GetReserveBillSupplyQty(RepSupplyConvert.Select(p => p.SupplyBillInfo).ToList(), true);

            string sortLinkString = "Priority ASC,DemandDate DESC,SrcFomIdPriority ASC";
            // Orders the links by Priority ascending, DemandDate descending, then SrcFomIdPriority
            // ascending; this sorted list is what each RepeatSupplyInUnConvert call receives.
            ReserveLinkDataInDb.Sort(sortLinkString);

            var convetType = ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveLinkConverType.KdSupply).ToString();
            var dataIDLogList = LinkConvertLogInDb.Where(p => StringUtils.EqualsIgnoreCase(p.ConvertType, convetType)).ToList();
            // Only supply logs whose demand is a requirement order contribute their demand ids;
            // the bill info read here is shared by every row's call.
            var lstLogAllDataInterID = dataIDLogList.Where(p => StringUtils.EqualsIgnoreCase(p.DemandFormId, "PLN_REQUIREMENTORDER")).Select(p => Convert.ToInt64(p.DemandInterId)).ToList();
            var lstLogAllDataBillInfo = this.DataService.GetRoBillInfo(lstLogAllDataInterID);

            //新需求:本次供应大于计划订单挑选规则产生的供应，进行反冲。如果小于则只反冲计划订单挑选规则产生的供应
            foreach (var row in commonConvert)
            {
                // A true result means the row is skipped entirely; a false result may still have
                // reduced row.BaseSupplyQty before the call below.
                if (IsSupplyQtyLessConvertQty(row, logDic, logTargetDic))
                {
                    continue;
                }

                var param = new Dictionary<string, object>();
                param.Add("convertRow", row);
                param.Add("ReserveLinkDataInDb", this.ReserveLinkDataInDb);
                param.Add("linkConvertLogInDb", dataIDLogList);
                param.Add("dataService", this.DataService);
                param.Add("RoData", lstLogAllDataBillInfo);
                // The extension receives all inputs through this dictionary by name, so the key
                // strings must match what it reads.
                var convertResult = ReserveLinkExtend.RepeatSupplyInUnConvert(param);
                GetReserveConvertResult(convertResult);
            }

            // Runs after the common rows so its link edits come last.
            RepeatPlanorderSupplyQty(convertRow);

            #endregion [计划订单挑选规则下达相同计划订单]
        }

        /// <summary>
        /// Returns true only when a source-to-supply original log exists, the cache holds links for
        /// the supply, the linked quantity does not exceed the logged quantity, and no
        /// available-supply entry exists for the supply. Otherwise it may lower
        /// convertRow.BaseSupplyQty and returns false.
        /// </summary>
        private bool IsSupplyQtyLessConvertQty(ConvertSelectRow convertRow, Dictionary<string, IGrouping<string, ReserveLinkConvertLogView>> logDic, Dictionary<string, IGrouping<string, ReserveLinkConvertLogView>> logTargetDic)
        {
            var result = false;
            string originalKey = convertRow.SrcBillInfo.FormID + "#" + convertRow.SrcBillInfo.InterID + "#" + convertRow.SrcBillInfo.EntryID + "#" + convertRow.SupplyBillInfo.FormID + "#" + convertRow.SupplyBillInfo.InterID + "#" + convertRow.SupplyBillInfo.EntryID;
            string key = convertRow.SupplyBillInfo.FormID + "#" + convertRow.SupplyBillInfo.InterID + "#" + convertRow.SupplyBillInfo.EntryID;

            IGrouping<string, ReserveLinkConvertLogView> logView = null;
            IGrouping<string, ReserveLinkConvertLogView> logTargetView = null;
            bool isMultiSource = false;

            if (logDic.TryGetValue(originalKey, out logView))
            {
                ReserveLinkConvertLogView first = logView.FirstOrDefault();
                // Every log in logDic was also grouped here under its target part, so this lookup
                // always succeeds once the first lookup has.
                logTargetDic.TryGetValue(key, out logTargetView);
                //计算来源于移除其他源单部分供应情况
                if (logTargetView.Count() > 1)
                {
                    isMultiSource = true;
                }
                decimal srcConvertQty = first.ConvertQty;
                if (logView.Count() > 1)
                {
                    // The logs for this source and target are summed locally, and the log objects
                    // keep their own values. Example: logs of 30 and 20 give 50.
                    srcConvertQty = logView.Sum(p => p.ConvertQty);
                }

                string keyQty = string.Format("{0}#{1}#{2}", convertRow.SupplyBillInfo.FormID, convertRow.SupplyBillInfo.InterID, convertRow.SupplyBillInfo.EntryID);
                List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> list = null;

                if (dicLinkCache.TryGetValue(keyQty, out list))
                {
                    // Sums the quantity already linked to this supply entry across all links.
                    var supplyQty = list.Sum(p => p.Key.BaseSupplyQty);
                    decimal convertQty = srcConvertQty;
                    if (isMultiSource)
                    {
                        convertQty = logTargetView.Sum(p => p.ConvertQty);
                    }
                    // With several sources the comparison uses the total logged for the target,
                    // not just this source's share.
                    if (supplyQty <= convertQty)
                    {
                        if (!SetSubQtyByCanSupplyQty(convertRow, supplyQty))
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        // Multi-source rows are never adjusted here; the short circuit also keeps
                        // SetSubQtyByCanSupplyQty from running for them.
                        if (!isMultiSource && !SetSubQtyByCanSupplyQty(convertRow, supplyQty))
                        {
                            // Keeps only what exceeds this source's logged quantity, e.g. 80
                            // linked minus 50 logged leaves 30.
                            convertRow.BaseSupplyQty = supplyQty - srcConvertQty;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取可用计划订单挑选规则下达相同计划订单 可用供应
        /// </summary>
        /// <param name="convertRow"></param>
        /// <param name="supplyQty"></param>
        /// <returns></returns>
        private bool SetSubQtyByCanSupplyQty(ConvertSelectRow convertRow, decimal supplyQty)
        {
            //计划订单挑选规则可用量
            bool result = false;
            // Returns false, leaving the row unchanged, when the supply entry has no
            // available-quantity record.
            string drBillKey = string.Format("{0}||{1}||{2}", convertRow.SupplyBillInfo.FormID, convertRow.SupplyBillInfo.InterID, convertRow.SupplyBillInfo.EntryID);
            decimal canSupplyQty = 0;
            if (dicMSPOrderSupplyDic.TryGetValue(drBillKey, out canSupplyQty))
            {
                result = true;
                // Capacity left after this row's own quantity, floored at zero. Example: 100
                // available, row 30 gives 70. With 80 linked, the row becomes 80 - 70 = 10, and
                // with 60 linked it becomes 0.
                decimal canSupplyQty1 = canSupplyQty - convertRow.BaseSupplyQty;
                if (canSupplyQty1 < 0)
                {
                    canSupplyQty1 = 0;
                }
                if (supplyQty >= canSupplyQty1)
                {
                    convertRow.BaseSupplyQty = supplyQty - canSupplyQty1;
                }
                else
                {
                    convertRow.BaseSupplyQty = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// For planned-order rows with a matching original log, cuts link entities on the supply
        /// entry by however much their total exceeds the logged quantity.
        /// </summary>
        private void RepeatPlanorderSupplyQty(List<ConvertSelectRow> lstConvertRow)
        {
            //计划订单和其他关联关系不用特殊处理 其他逻辑不做拆分处理
            if (ListUtils.IsEmpty(lstConvertRow))
            {
                return;
            }
            var typePlanOrder = ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveLinkConverType.KdOriginalConvert).ToString();
            Dictionary<string, ReserveLinkConvertLogView> plannerLog = new Dictionary<string, ReserveLinkConvertLogView>();
            foreach (var row in this.LinkConvertLogInDb)
            {
                if (StringUtils.EqualsIgnoreCase(row.ConvertType, typePlanOrder) && StringUtils.EqualsIgnoreCase(row.SrcFormId, "PLN_PLANORDER"))
                {
                    var key = string.Format("{0}#{1}#{2}#{3}#{4}#{5}", row.SrcFormId,
                        row.SrcInterId, row.srcEntryId, row.TargetFormId, row.TargetInterId, row.TargetEntryId);
                    // Duplicate keys keep the last log read.
                    plannerLog[key] = row;
                }
            }

            foreach (var row in lstConvertRow)
            {
                var key = string.Format("{0}#{1}#{2}#{3}#{4}#{5}", row.SrcBillInfo.FormID, row.SrcBillInfo.InterID, row.SrcBillInfo.EntryID, row.SupplyBillInfo.FormID, row.SupplyBillInfo.InterID, row.SupplyBillInfo.EntryID);
                // Rows without a matching planned-order log are left alone.
                if (plannerLog.ContainsKey(key))
                {
                    var srcLog = plannerLog[key];
                    decimal supplyQty = 0;
                    key = string.Format("{0}#{1}#{2}", row.SupplyBillInfo.FormID, row.SupplyBillInfo.InterID, row.SupplyBillInfo.EntryID);
                    List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> list = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                    if (!this.dicLinkCache.TryGetValue(key.ToString(), out list))
                    {
                        list = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                    }
                    var sumSupplyQty = list.Sum(p => p.Key.BaseSupplyQty);//本次下达转储量
                    // No change unless the links exceed the log. Example: log 50, entities 30 and
                    // 40 (sum 70) give an excess of 20, so the first entity drops to 10 and the
                    // second stays at 40.
                    if (srcLog.ConvertQty < sumSupplyQty)
                    {
                        supplyQty = sumSupplyQty - srcLog.ConvertQty;
                        // Entities are consumed in cache order. Once the excess reaches zero,
                        // later entities with a positive quantity are unchanged, while
                        // zero-quantity ones meet 0 >= 0 and are removed.
                        foreach (var item in list)
                        {
                            decimal existSupplyQty = 0;
                            ReserveLinkView linkView = item.Value;
                            existSupplyQty = item.Key.BaseSupplyQty;
                            if (supplyQty >= existSupplyQty)
                            {
                                supplyQty -= item.Key.BaseSupplyQty;
                                linkView.EntityList.Remove(item.Key);
                            }
                            else
                            {
                                item.Key.BaseSupplyQty = item.Key.BaseSupplyQty - supplyQty;
                                supplyQty = 0;
                            }

                            // Every view visited here is recorded, either for deletion when it has
                            // no entities left or as changed data.
                            if (ListUtils.IsEmpty(linkView.EntityList))
                            {
                                DeleteLinks.Add(linkView);
                            }
                            else if (!this.ReservelinkData.Contains(linkView.DataEntity))
                            {
                                this.ReservelinkData.Add(linkView.DataEntity);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 暂时不判断回调时返货的消息，全部Bill的关联记录
        /// </summary>
        private void GetReserveConvertResult(List<ReserveLinkView> convertResult)
        {
            // Contains relies on the DataEntity's equality, so each link is added at most once.
            foreach (var item in convertResult)
            {
                if (!this.ReservelinkData.Contains(item.DataEntity))
                {
                    this.ReservelinkData.Add(item.DataEntity);
                }
            }
        }

        /// <summary>
        /// Does nothing when there are no links, leaving the cache empty so later lookups miss and
        /// those rows pass unchanged.
        /// </summary>
        private void CreateLinkCache()
        {
            if (ListUtils.IsEmpty(ReserveLinkDataInDb))
            {
                return;
            }
            string keyString;
            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> entityView;
            KeyValuePair<ReserveLinkView.Entity, ReserveLinkView> keyValue;
            foreach (var item in this.ReserveLinkDataInDb)
            {
                foreach (ReserveLinkView.Entity entitydy in item.EntityList)
                {
                    // The key matches the supply key built from each convert row, so both sides
                    // must keep the same three-part '#' format.
                    keyString = string.Format("{0}#{1}#{2}", entitydy.SupplyFormID_Id, entitydy.SupplyInterID, entitydy.SupplyEntryID);
                    entityView = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                    keyValue = new KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>(entitydy, item);
                    if (this.dicLinkCache.TryGetValue(keyString, out entityView))
                    {
                        entityView.Add(keyValue);
                    }
                    else
                    {
                        entityView = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                        entityView.Add(keyValue);
                        this.dicLinkCache[keyString] = entityView;
                    }
                }
            }
        }
    }
}
