/*
 * Provides the helper routines of the production report edit form: a serial-number lookup against
 * the production serial master, batch filling of production-order data into lower detail rows, and
 * a closed-period check that runs before an operation. SetBatchFillValue resolves an order entry
 * id from the starting row and passes it to GetMoDataForSelectedMo, which queries the PRD_MO form.
 * SetValueForSelectedMo then copies the returned order row into each target row by index.
 * ValidateCloseDate compares order release dates with accounting close dates and sets e.Cancel
 * when any selected row fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产报工表单控件事件扩展
    /// </summary>
    public partial class PRDReportBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 验证序列号是否是生产序列号
        /// </summary>
        /// <param name="serialNo"></param>
        /// <param name="prdOrgId">生产组织内码</param>
        /// <param name="mainEntry"></param>
        /// <param name="mtrlSNDic">物料序列号信息键值对</param>
        /// <param name="isReWork">是否返工</param>
        /// <returns></returns>
        private Tuple<bool, string> ValidatePrdSN(string serialNo, DynamicObject mainEntry, long prdOrgId, Dictionary<long, IGrouping<long, DynamicObject>> mtrlSNDic,
            bool isReWork = false)
        {
            // The result starts as success with an empty message, so callers get (true, "") when
            // the serial number is found.
            var result = true;
            var msg = string.Empty;

            DynamicObject material = mainEntry.GetDynamicValue<DynamicObject>("MaterialId");
            // The serial master is queried by the material's MsterID value, not by the row's own
            // material id, and the same value is used as the material part of the comparison key.
            long masterId = material.GetDynamicValue<long>("MsterID");


            Dictionary<groupKey, IGrouping<groupKey, DynamicObject>> tmpMapDic = new Dictionary<groupKey, IGrouping<groupKey, DynamicObject>>();



            // The query is limited to the one production organization and the one material, so a
            // match only has to agree on the serial number as well.
            var snInfo = MoRptServiceHelper.GetSerialInfoFromPrdSerialMaster(this.Context, new List<long> { prdOrgId }, new List<long> { masterId });

            if (!ListUtils.IsEmpty(snInfo))
            {

                // Grouping first makes every key unique, so ToDictionary cannot fail on a serial
                // that appears in several rows.
                tmpMapDic = snInfo.GroupBy(o => 
                    new groupKey
                    {
                        orgId = o.GetDynamicValue<long>("FORGID"),
                        serialNo = o.GetDynamicValue<string>("FNUMBER"),
                        materialId = o.GetDynamicValue<long>("FMATERIALID")
                    }).ToDictionary(k => k.Key);

                // The lookup key is built from the caller's organization, the entered serial
                // number and the master id in the same field layout as the grouped keys.
                groupKey compareKey = new groupKey { orgId = prdOrgId, serialNo = serialNo, materialId = masterId };

                // A miss here and an empty query result both produce the same failure message,
                // formatted with the entered serial number.
                if (!tmpMapDic.TryGetValue(compareKey, out IGrouping<groupKey, DynamicObject> matchRows))
                {
                    result = false;
                    msg = string.Format(ResManager.LoadKDString("当前物料在生产追溯序列号主档不存在使用组织为当前生产组织且编号为{0}的序列号，请重新输入！", "015078000025209", SubSystemType.MFG), serialNo);
                }

            }
            else
            {
                result = false;
                msg = string.Format(ResManager.LoadKDString("当前物料在生产追溯序列号主档不存在使用组织为当前生产组织且编号为{0}的序列号，请重新输入！", "015078000025209", SubSystemType.MFG), serialNo);
            }

            return new Tuple<bool, string>(result, msg);
        }

        /// <summary>
        /// 将批量填充设置的值填充到下级明细的MoBillNo属性
        /// </summary>
        /// <param name="currentBatchFillIndex">只是开始批量填充的当前行索引</param>
        private void SetBatchFillValue(int currentBatchFillIndex)
        {
            bool IsPrdOrg = false;
            // A product type of 1 selects the row's own FMoEntryId; any other value, including 0
            // for an unset field, falls back to FMOMAINENTRYID.
            int IsProType = this.Model.GetValue<int>("FProductType", currentBatchFillIndex, 0);
            if (IsProType == 1)
            {
                IsPrdOrg = true;
            }
            long currentBatchFillMoEntryId = this.Model.GetValue<long>("FMoEntryId", currentBatchFillIndex, 0);

            if (!IsPrdOrg)
            {
                currentBatchFillMoEntryId = this.Model.GetValue<long>("FMOMAINENTRYID", currentBatchFillIndex, 0);
            }

            // Without matching order data there is nothing to copy, so no row is changed and the
            // view is not refreshed.
            DynamicObject moData = this.GetMoDataForSelectedMo(currentBatchFillMoEntryId);
            if (moData == null)
            {
                return;
            }

            var entity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entryEntity = this.Model.GetEntityDataObject(entity);
            // Seq is taken as one greater than the row index. For example, batch filling from
            // index 2 gives startFillSeq 3, so only rows with Seq 4 and above are filled.
            var startFillSeq = currentBatchFillIndex + 1; // 批量填充时起始行序号，大于该起始行的下级行进行了MoBillNo值的设置
            // A row is filled only if it has no order entry yet and already has a material, so
            // rows linked to an order and blank rows are left as they are.
            var noMoBillNoRows = entryEntity.Where(o => Convert.ToInt32(o["Seq"]) > startFillSeq && o.GetDynamicValue<long>("MoEntryId") == 0 && o.GetDynamicValue<long>("MaterialId_Id") > 0).ToList();

            foreach (var noMoBillNoRow in noMoBillNoRows)
            {
                // SetValue takes a row index rather than the data object, so each row's position
                // is looked up in the collection again.
                int rowIdx = entryEntity.IndexOf(noMoBillNoRow);
                SetValueForSelectedMo(moData, rowIdx);
            }

            // The view is refreshed once after all rows are set instead of after each row.
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 根据生产订单明细内码获取生产订单信息
        /// </summary>
        /// <param name="moEntryId">生产订单子项ID</param>
        /// <returns>生产订单明细信息</returns>
        private DynamicObject GetMoDataForSelectedMo(long moEntryId)
        {
            List<string> fields = new List<string>();
            // Each column is aliased so that SetValueForSelectedMo can read the values under these
            // names from the returned row.
            fields.Add("FID as FId");
            fields.Add("FWorkshopID as FWorkshopID");
            fields.Add("FMaterialID as FMaterialID");
            fields.Add("FBillNo as FBillNo");
            fields.Add("FTreeEntity_FEntryId as FEntryId");
            fields.Add("FTreeEntity_FSeq as FSeq");
            fields.Add("FBILLTYPE as FMoType");

            fields.Add("FReqSrc as ReqSrc");
            fields.Add("FSALEORDERNO as SaleOrderNo");
            fields.Add("FSALEORDERID as SaleOrderId");
            fields.Add("FSALEORDERENTRYID as SaleOrderEntryId");
            fields.Add("FSALEORDERENTRYSEQ as SaleOrderEntrySeq");

            fields.Add("FInStockOwnerId as FInStockOwnerId");
            fields.Add("FInStockOwnerTypeId as FInStockOwnerTypeId");
            fields.Add("FSTOCKINORGID as FStockInOrgId");
            fields.Add("FSTOCKID as FStockId");
            QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter()
            {
                FormId = "PRD_MO",
                SelectItems = SelectorItemInfo.CreateItems(fields.ToArray()),
                FilterClauseWihtKey = string.Format($"FTreeEntity_FEntryId={moEntryId} ")
            };
            return MFGServiceHelper.GetDynamicObjectCollection(this.Context, queryBuilderParemeter).FirstOrDefault();
        }

        /// <summary>
        /// 将生产订单明细信息设置到报工明细
        /// </summary>
        /// <param name="moData">生产订单明细数据</param>
        /// <param name="row">报工明细行索引</param>
        private void SetValueForSelectedMo(DynamicObject moData, int row)
        {
            // Each SetValue writes one field of the target row. Setting FMoEntryId and
            // FMOMAINENTRYID to the same entry id means either branch in SetBatchFillValue finds
            // it later.
            this.View.Model.SetValue("FMoId", moData.GetDynamicObjectItemValue<long>("FID"), row); // 生产订单ID
            this.View.Model.SetValue("FMoBillNo", moData.GetDynamicObjectItemValue<string>("FBillNo"), row); // 生产订单编号
            this.View.Model.SetValue("FMoEntryId", moData.GetDynamicObjectItemValue<long>("FEntryId"), row); // 生产订单子项ID
            this.View.Model.SetValue("FWorkshipId", moData.GetDynamicObjectItemValue<long>("FWorkShopID"), row); //  设置车间
            // The sales-order source fields of the order become the report row's requirement
            // fields.
            this.View.Model.SetValue("FReqSrc", moData.GetDynamicObjectItemValue<long>("ReqSrc"), row);
            this.View.Model.SetValue("FReqBillNo", moData.GetDynamicObjectItemValue<string>("SaleOrderNo"), row);
            this.View.Model.SetValue("FReqBillId", moData.GetDynamicObjectItemValue<string>("SaleOrderId"), row);
            this.View.Model.SetValue("FReqEntryId", moData.GetDynamicObjectItemValue<long>("SaleOrderEntryId"), row);
            this.View.Model.SetValue("FReqEntrySeq", moData.GetDynamicObjectItemValue<int>("SaleOrderEntrySeq"), row);
            this.View.Model.SetValue("FMOMAINENTRYID", moData.GetDynamicObjectItemValue<long>("FEntryId"), row);

            // 设置财务相关字段
            this.View.Model.SetValue("FOwnerId", moData.GetDynamicObjectItemValue<string>("FInStockOwnerId"), row);
            this.View.Model.SetValue("FOwnerTypeId", moData.GetDynamicObjectItemValue<string>("FInStockOwnerTypeId"), row);
            this.View.Model.SetValue("FStockInOrgId", moData.GetDynamicObjectItemValue<string>("FStockInOrgId"), row);
            this.View.Model.SetValue("FStockId", moData.GetDynamicObjectItemValue<string>("FStockId"), row);
        }

        /// <summary>
        /// 关账检查：验证所选明细对应生产订单的下达日期是否早于成本关账日期
        /// </summary>
        private void ValidateCloseDate(BeforeDoOperationEventArgs e)
        {
            //获取表体已选行
            var selectedRows = this.View.GetSelectedRowDatas("FEntity");
            // Only selected rows that are flagged IsNew, have a product type other than "1" and
            // have a positive Id are checked, so the other selected rows never block the
            // operation.
            var detailRows = selectedRows.Where(w => w.GetDynamicValue<bool>("IsNew") && w.GetDynamicValue<string>("ProductType") != "1" && w.GetDynamicValue<long>("Id") > 0).ToList();

            Dictionary<long, DateTime> dicResult = new Dictionary<long, DateTime>();
            Dictionary<long, long> dicEntrustMap = new Dictionary<long, long>();

            if (!ListUtils.IsEmpty(detailRows))
            {
                var moEntryIds = detailRows.Select(s => s.GetDynamicValue<long>("MoEntryId")).ToList();
                // Release dates are fetched for all checked order entries in a single call and are
                // then indexed by FENTRYID.
                var moentryDateInfoSet = MOServiceHelper.GetConveryDateByMoEntryIds(this.Context, moEntryIds);

                KDTimeZone DBTimeZone = this.Context.SystemTimeZone;

                foreach (var item in moentryDateInfoSet)
                {

                    long key = item.GetDynamicObjectItemValue<long>("FENTRYID");
                    if (key > 0)
                    {
                        //对应的下达日期
                        var value = item.GetDynamicObjectItemValue<DateTime>("FCONVEYDATE", KDTimeZone.MinSystemDateTime);
                        // The raw value is stored first and replaced by its user-time-zone form
                        // only when it is set, so an unset date stays DateTime.MinValue.
                        dicResult.Add(key, value);
                        if (value != DateTime.MinValue)
                        {
                            // 换算成登录用户所在的时区
                            var convveyDate_User = DBTimeZone.ConvertTime(value, this.Context.CurrentUserTimeZone);
                            dicResult[key] = convveyDate_User;
                        }

                        // 加工厂
                        long prcessFacId = item.GetDynamicValue<long>("FENTRUSTORGID");
                        if (prcessFacId != 0)
                        {
                            // Only entries with a non-zero processing-factory organization are
                            // recorded, so a missing key later means there is no factory.
                            dicEntrustMap.Add(key, prcessFacId);
                        }
                    }
                }

                // 获取相关组织的关账日期
                List<long> relatedOrgIds = detailRows.Select(s => s.GetDynamicValue<long>("OwnerId_Id")).ToList();
                // Owner ids are made distinct before the close-date query, so several rows with
                // one owner need only one lookup.
                var originCheckData = FINServiceHelperForMFG.GetHSLastClosedDate(this.Context, relatedOrgIds.Distinct().ToList());

                bool validateResult = true;
                string errorRowMsg = string.Empty;
                foreach (var detailRow in detailRows)
                {
                    // 检查生产订单下达日期 和 核算组织关账日期
                    long ownerId = detailRow.GetDynamicValue<long>("OwnerId_Id");
                    // If the owner has no close date, FirstOrDefault returns a default pair and
                    // the close date becomes default(DateTime) before the time-zone conversion.
                    var hsClosedData = originCheckData.Where(x => x.Key == ownerId).FirstOrDefault();
                    var closeDate = hsClosedData.Value.ConvertTo<DateTime>(default(DateTime));
                    // 换算成登录用户所在的时区
                    closeDate = DBTimeZone.ConvertTime(closeDate, this.Context.CurrentUserTimeZone);

                    long moEntryId = detailRow.GetDynamicValue<long>("MoEntryId");
                    if (moEntryId > 0)
                    {
                        DateTime currentMoEntrySendTime = KDTimeZone.MinSystemDateTime;
                        // When the entry id is missing, TryGetValue overwrites the
                        // MinSystemDateTime start value with default(DateTime).
                        dicResult.TryGetValue(moEntryId, out currentMoEntrySendTime);
                        int currentRowIdx = detailRow.GetDynamicValue<int>("Seq");
                        // The release date is taken back to the start of its day, so a release on
                        // the close day itself still counts as before the close date if the close
                        // date is later than midnight.
                        if (currentMoEntrySendTime.BeginDateTimeOfDay() < closeDate)
                        {
                            errorRowMsg += $"{currentRowIdx},";

                            validateResult = false;
                        }

                        // 查询子项是否有加工厂
                        long entrustOrgId = 0;
                        dicEntrustMap.TryGetValue(moEntryId, out entrustOrgId);
                        // 有加工厂，并且加工厂组织与货主不同，则校验加工厂关账日期
                        if (entrustOrgId != 0 && entrustOrgId != ownerId)
                        {
                            // 校验加工厂关账日期
                            DateTime entrustOrgCloseDate = KDTimeZone.MinSystemDateTime;
                            entrustOrgCloseDate = originCheckData.Where(x => x.Key == entrustOrgId).FirstOrDefault().Value.ConvertTo<DateTime>(default(DateTime));
                            // 换算成登录用户所在的时区
                            entrustOrgCloseDate = DBTimeZone.ConvertTime(entrustOrgCloseDate, this.Context.CurrentUserTimeZone);

                            if (currentMoEntrySendTime.BeginDateTimeOfDay() < entrustOrgCloseDate)
                            {
                                errorRowMsg += $"{currentRowIdx},";

                                validateResult = false;
                            }
                        }



                    }
                }
                if (!validateResult)
                {
                    // The collected sequence numbers end with a comma that is trimmed here. For
                    // example, failures in rows 2 and 5 build "2,5," and the message shows "2,5".
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("生产汇报单单明细第{0}行对应的生产订单的下达日期小于成本关账日期,无法删除", "015078000017209", SubSystemType.MFG), errorRowMsg.TrimEnd(',')));
                    // Setting Cancel stops the pending operation after the message is shown.
                    e.Cancel = true;
                }
            }
        }
    }
}
