/*
 * Supports generating lower-level production orders from the production order being edited.
 * GetSelBomFilter gathers header values and the selected main-product entry into a selection
 * parameter. ValidateExpandMo checks that parameter and returns false with a message when it
 * cannot be used. DoSelBills takes the parameter's ListSelRows and draws them into this order
 * through a BOM-expansion conversion rule. Afterwards it fills routing, quantity and serial-number
 * fields, restores the entrusting organization for entrusted orders, refreshes the entry grid and
 * marks the model changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MO;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.Core.SCM.STK.SP;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任务单编辑插件维护
    /// </summary>
    [Description("任务单编辑插件维护"), HotUpdate]
    public partial class MOBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 获取选单对象
        /// </summary>
        /// <returns></returns>
        protected virtual SelBOMParamByMO GetSelBomFilter()
        {
            var filter = new SelBOMParamByMO();
            // Expansion source comes from the form's parameter data and defaults to "1";
            // ValidateExpandMo only demands a BOM version when this value is "1".
            filter.BomExpandSource = this.View.Model.ParameterData.GetDynamicValue("LowerMoPrdSource", "1");
            // The whole current order object is passed as the single source data item.
            filter.sourceDatas = new List<DynamicObject> { this.View.Model.DataObject };
            filter.MainOrgId = this.View.Model.GetValue<long>("FPrdOrgId", 0, 0, null);
            filter.ENTrustOrgId = this.View.Model.GetValue<long>("FEnTrustOrgId", 0, 0, null);
            // Read from the data object rather than through GetValue; DoSelBills uses this flag to
            // decide whether to restore the entrusting organization and the owners.
            filter.IsEntrust = this.Model.DataObject.GetDynamicObjectItemValue<bool>("IsEntrust", false);

            // 取得单据头的BillHead字段信息
            var fie = new Dictionary<string, object>();
            // Header values are copied into a map keyed by field key; FSrcBillType is always set
            // to PRD_MO, whatever the view holds.
            fie["FBillType"] = this.View.Model.GetValue<string>("FBillType", -1, string.Empty, null);
            fie["FPrdOrgId"] = this.View.Model.GetValue<long>("FPrdOrgId", 0, 0, null);
            fie["FWorkShopID0"] = this.View.Model.GetValue<long>("FWorkShopID0", 0, 0, null);
            fie["FWorkGroupId"] = this.View.Model.GetValue<long>("FWorkGroupId", 0, 0, null);
            fie["FPlannerID"] = this.View.Model.GetValue<long>("FPlannerID", 0, 0, null);
            fie["FTrustteed"] = this.View.Model.GetValue<bool>("FTrustteed", -1, false, null);
            fie["FBillNo"] = this.View.Model.GetValue<string>("FBillNo", 0, null, null);
            fie["FID"] = this.View.Model.GetValue<long>("FID", 0, 0, null);
            fie["FSrcBillType"] = "PRD_MO";
            filter.BillHeadKeyValue = fie;

            // 取得单据体中选中分录对应的材料编码
            Entity entryEntity = this.View.BusinessInfo.GetEntity("FTreeEntity");
            // Only rows selected in the tree entry grid are collected; with no selection the list
            // stays empty and ValidateExpandMo reports it.
            int[] selectedRows = this.View.GetControl<EntryGrid>(entryEntity.Key).GetSelectedRows();
            List<SimpleMoEntry> spMoEntryLst = new List<SimpleMoEntry>();
            DynamicObjectCollection entityDatas = this.Model.GetEntityDataObject(entryEntity);

            foreach (int row in selectedRows)
            {
                DynamicObject mtrlObj = entityDatas[row].GetDynamicObjectItemValue<DynamicObject>("MaterialId", null);

                string bomNumber = string.Empty;
                // A BOM number is read from the entry only for main-product rows (ProductType 1);
                // other rows start with an empty number.
                if (entityDatas[row].GetDynamicObjectItemValue<int>("ProductType", 0) == 1)
                {
                    bomNumber = entityDatas[row].GetDynamicObjectItemValue<DynamicObject>("BomId", null).GetDynamicObjectItemValue<string>("Number", null);
                }

                // 如果父项BOM可空,则需要找到正确的BOMID
                if (bomNumber.IsNullOrEmptyOrWhiteSpace() && mtrlObj != null)
                {
                    // Fallback lookup keyed by material master id, production org and auxiliary
                    // property id; when rows come back the first row's NUMBER is used, otherwise
                    // the number stays empty.
                    var datas = new List<Tuple<long, long, long>>();
                    datas.Add(new Tuple<long, long, long>((long)mtrlObj["msterID"].ConvertTo(0L), filter.MainOrgId, entityDatas[row].GetDynamicValue("AuxPropId_Id", 0L)));
                    var BomDatas = BOGaldeRoHelper.GetHightVersionBom(this.Context, datas, this.BomDynamicObjectType);
                    if (!BomDatas.IsEmpty())
                    {
                        bomNumber = BomDatas.FirstOrDefault().GetDynamicObjectItemValue<string>("NUMBER", null);
                    }
                }

                // Each selected row becomes one SimpleMoEntry; missing values fall back to 0,
                // null, an empty string or DateTime.MinValue as given in each read.
                spMoEntryLst.Add(new SimpleMoEntry
                {
                    productType = entityDatas[row].GetDynamicValue<int>("ProductType", 0),
                    mtrlNumber = mtrlObj == null ? null : mtrlObj.GetDynamicValue<string>("Number", null),
                    bomNumber = bomNumber,
                    auxPropId = entityDatas[row].GetDynamicValue("AuxPropId_Id", 0L),
                    qty = entityDatas[row].GetDynamicValue("Qty", 0M),
                    unitId = entityDatas[row].GetDynamicValue("UnitId_Id", 0L),
                    planStartDate = entityDatas[row].GetDynamicValue("PlanStartDate", DateTime.MinValue),
                    workShopId = entityDatas[row].GetDynamicValue("WorkShopID_Id", 0L),
                    mtoNo = entityDatas[row].GetDynamicValue<string>("MTONo", null),
                    priority = entityDatas[row].GetDynamicValue("Priority", 0),
                    entryId = entityDatas[row].GetDynamicValue("Id", 0),
                    seq = entityDatas[row].GetDynamicValue("Seq", 0),
                    ownerTypeId = entityDatas[row].GetDynamicValue("InStockOwnerTypeId", string.Empty),
                    ownerId = entityDatas[row].GetDynamicValue("InStockOwnerId_Id", 0L),
                    saleOrderEntryId = entityDatas[row].GetDynamicValue("SaleOrderEntryId", 0L),
                    saleOrderEntrySeq = entityDatas[row].GetDynamicValue<string>("SaleOrderEntrySeq", null),
                    saleOrderId = entityDatas[row].GetDynamicValue("SaleOrderId", 0L),
                    saleOrderNo = entityDatas[row].GetDynamicValue<string>("SaleOrderNo", null),
                    reqSrc = entityDatas[row].GetDynamicValue<string>("ReqSrc", null)
                });
            }
            filter.SpMoEntryLst = spMoEntryLst;

            // Status 'B' or 'C', or a view opened for adding, counts as a new bill; any other
            // status is decided by the user parameter below.
            char status = this.View.Model.GetValue<char>("FDocumentStatus", -1, '\0', null);
            filter.IsNewBill = status == 'C' || status == 'B' || this.View.OpenParameter.Status == OperationStatus.ADDNEW;

            // 再取得用户参数，=2表示生成新订单
            if (!filter.IsNewBill)
            {
                // The PRD_MO user parameter for the current user is loaded through the
                // PRD_MO_BILLPARAM form metadata; a missing parameter record is treated the same
                // as LowerMoPrdMode 2.
                var billParamForm = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MO_BILLPARAM", true);
                DynamicObject param = UserParamterServiceHelper.Load(this.Context, billParamForm.BusinessInfo, this.Context.UserId, "PRD_MO", "UserParameter");
                if (param == null || (param != null && param.GetDynamicObjectItemValue<int>("LowerMoPrdMode", 0) == 2))
                {
                    filter.IsNewBill = true;
                }
            }

            return filter;
        }

        /// <summary>
        /// 校验生产订单BOM展开
        /// </summary>
        /// <param name="billParam"></param>
        private bool ValidateExpandMo(SelBOMParamByMO billParam)
        {
            // Checks run in a fixed order and stop at the first failure, each with its own
            // message; the order matters because later checks read the first entry and assume
            // exactly one exists.
            if (billParam.SpMoEntryLst != null && billParam.SpMoEntryLst.Count() > 1)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("不支持批量生成下级生产订单！", "015078000002367", SubSystemType.MFG,
                                   new object[0]));
                return false;
            }
            if (billParam.SpMoEntryLst == null || !billParam.SpMoEntryLst.Any())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择一行生产订单主产品分录！", "015078000014434", SubSystemType.MFG,
                                   new object[0]));
                return false;
            }
            // The first entry is the only entry here, since lists with zero or more than one entry
            // have already been rejected.
            if (billParam.MainOrgId == 0
                || (billParam.SpMoEntryLst.FirstOrDefault().ownerTypeId.IsNullOrEmpty()
                || (billParam.SpMoEntryLst.FirstOrDefault().ownerId.IsNullOrEmpty())))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织、货主类型和货主的内容！", "015078000002368", SubSystemType.MFG,
                    new object[0]));
                return false;
            }
            // 如果选单分录只有一条记录，且并未选择主产品
            if (billParam.SpMoEntryLst.FirstOrDefault().productType != 1)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择一行生产订单主产品分录！", "015078000014434", SubSystemType.MFG,
                                   new object[0]));
                return false;
            }
            // A BOM version is required only when a material is present, no BOM number was found,
            // not even by the highest-version lookup in GetSelBomFilter, and the expansion source
            // is "1".
            if (!billParam.SpMoEntryLst.FirstOrDefault().mtrlNumber.IsNullOrEmptyOrWhiteSpace()
                    && billParam.SpMoEntryLst.FirstOrDefault().bomNumber.IsNullOrEmptyOrWhiteSpace()
                    && billParam.BomExpandSource == "1")
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入所选分录的BOM版本！", "015078000013658", SubSystemType.MFG,
                                   new object[0]));
                return false;
            }

            //如果有下级订单且设置了不允许重复生产，则直接提示
            var isGeneRepeatOrder = MFGServiceHelper.GetSystemProfile<string>(this.Context, billParam.MainOrgId, "MFG_ProducutonParameter", "IsGeneRepeatOrder", "1");
            // Profile value "2" in the organization's production parameters forbids repeated
            // generation; with the default "1" this whole check is skipped.
            if (isGeneRepeatOrder == "2")
            {
                var entryIds = new List<long> { billParam.SpMoEntryLst.FirstOrDefault().entryId };
                // Related lower-level bill numbers are fetched for the one selected entry id.
                var moEntryInfo = MOServiceHelper.GetMoEntryRelatedBillNo(this.Context, entryIds);
                if (!moEntryInfo.IsEmpty())
                {
                    // Rows are grouped by FENTRYID as they arrive, so rows for one entry must come
                    // consecutively. A new entry id adds "|" to both builders unless it is the
                    // first, then its FSEQ and first FBILLNO; a repeated id adds only "," and the
                    // bill number. Example: rows (10, seq 1, A) and (10, seq 1, B) give "1" and
                    // "A,B".
                    long fentryId = 0;
                    var issuesEntryStr = new StringBuilder();
                    var issuesBillNoSb = new StringBuilder();
                    foreach (var item in moEntryInfo)
                    {
                        if (fentryId != item.GetDynamicValue("FENTRYID", 0L))
                        {
                            if (fentryId != 0)
                            {
                                issuesEntryStr.Append("|");
                                issuesBillNoSb.Append("|");
                            }
                            issuesEntryStr.Append(item.GetDynamicValue<string>("FSEQ", null));
                            issuesBillNoSb.Append(item.GetDynamicValue<string>("FBILLNO", null));
                            fentryId = item.GetDynamicValue("FENTRYID", 0L);
                        }
                        else
                        {
                            issuesBillNoSb.Append(",");
                            issuesBillNoSb.Append(item.GetDynamicValue<string>("FBILLNO", null));
                        }
                    }
                    // A non-empty sequence list means generation is refused; the message names the
                    // entry sequences and their linked bill numbers.
                    if (!issuesEntryStr.IsNullOrEmptyOrWhiteSpace())
                    {
                        View.ShowErrMessage(string.Format(ResManager.LoadKDString("行号为{0}的分录关联了下级生产/委外订单{1}，不允许生成下级订单!",
                            "015078000029039", SubSystemType.MFG), issuesEntryStr.ToString(), issuesBillNoSb.ToString()), Consts.ERROR_TITLE,
                            MessageBoxType.Notice);
                        return false;
                    }

                }

            }

            return true;
        }



        /// <summary>
        /// 生成下级订单
        /// </summary>
        /// <param name="selBill0ption"></param>
        private void DoSelBills(SelBOMParamByMO selBill0ption)
        {
            // ListSelRows holds the rows chosen from the BOM expansion bill; with no rows nothing
            // is drawn and the order is left untouched.
            IEnumerable<DynamicObject> selBills = selBill0ption.ListSelRows;
            if (selBills == null || selBills.Count() <= 0)
            {
                return;
            }
            // Each selected row's FID serves as both the primary key and the entry key of its
            // selected-row record, tagged with this view's form id.
            var keyInfo = selBills.Select(it => new ListSelectedRow(it.GetDynamicValue<string>("FID"), it.GetDynamicValue<string>("FID"), 0, this.View.BillBusinessInfo.GetForm().Id)).ToArray();

            // The conversion rule from ENG_BomExpandBill to PRD_MO drives the draw into the
            // current data object.
            var convert = MFGServiceHelper.GetConvertRule(this.View, "ENG_BomExpandBill", "PRD_MO");
            // The entrusting organization object is captured before the draw so it can be written
            // back afterwards for entrusted orders.
            var entrustOrgObj = this.Model.DataObject.GetDynamicObjectItemValue<DynamicObject>("ENTrustOrgId", null);
            Dictionary<string, object> customParams = new Dictionary<string, object>();
            customParams.Add("selBOMParamByMO", selBill0ption);
            // The selection parameter travels into the conversion as the custom parameter
            // selBOMParamByMO.
            ConvertServiceHelper.Draw(this.View.Context, new DrawArgs(convert, this.Model.DataObject, keyInfo.ToArray())
            {
                CustomParams = customParams
            });
            // These follow-up steps run after the conversion has filled the entries, because they
            // work on the drawn rows.
            SetRoutingId();

            this.UpdateNoSkInQty();

            // 设置序列号的单位和数量
            this.SetSNUnitAndQty(selBill0ption);
            // For entrusted orders the entrusting org object, its id and the flag are restored,
            // and every entry whose in-stock owner type is BD_OwnerOrg gets the entrusting org as
            // its owner.
            if (selBill0ption.IsEntrust)
            {
                this.Model.DataObject.SetDynamicObjectItemValue("ENTrustOrgId", entrustOrgObj);
                this.Model.DataObject.SetDynamicObjectItemValue("ENTrustOrgId_Id", selBill0ption.ENTrustOrgId);
                this.Model.DataObject.SetDynamicObjectItemValue("IsEntrust", selBill0ption.IsEntrust);
                int moRowCount = this.Model.GetEntryRowCount("FTreeEntity");
                for (int i = 0; i < moRowCount; i++)
                {
                    var invokeOrgType = this.Model.GetValue("FInStockOwnerTypeId", i).ConvertTo<string>("");
                    if (invokeOrgType == "BD_OwnerOrg")
                    {
                        this.Model.SetValue("FInStockOwnerId", selBill0ption.ENTrustOrgId, i);
                    }
                }
            }
            // The grid is refreshed after all field writes; the conditional lock is applied and
            // DataChanged is set last, so the order shows as modified.
            this.View.UpdateView("FTreeEntity");
            SetConditionedLock();
            this.Model.DataChanged = true;
        }

        /// <summary>
        /// 设置序列号的单位和数量
        /// </summary>
        /// <param name="selBill0ption">选单参数</param>
        private void SetSNUnitAndQty(SelBOMParamByMO selBill0ption)
        {
            // 逐行处理生产订单分录
            var entrys = this.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            // With no entries there is nothing to fill.
            if (entrys.IsEmpty())
            {
                return;
            }
            for (int i = 0; i < entrys.Count; i++)
            {
                var item = entrys[i];
                long srcBillEntryId = item.GetDynamicObjectItemValue<long>("SrcBillEntryId", 0);
                string srcBillType = item.GetDynamicObjectItemValue<string>("SrcBillType", null);
                long SNUnitId = item.GetDynamicObjectItemValue<long>("SNUnitID_Id", 0);

                // 序列号管理标识
                bool isSNManage = false;
                var materialObj = item.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null);
                DynamicObject materialStock = null;
                if (materialObj != null)
                {
                    // Serial-number management is read from the material's first MaterialStock
                    // row; a row without a material is treated as not serial-managed.
                    materialStock = materialObj.GetDynamicValue<DynamicObjectCollection>("MaterialStock", null).First();
                    if (materialStock != null)
                    {
                        isSNManage = materialStock.GetDynamicValue<bool>("IsSNManage", false);
                    }
                }

                // 生产的子项物料需求中的序列号单位ID如果没有值，必选单位需要带出，数量也要带出来
                if (isSNManage && srcBillType.EqualsIgnoreCase("PRD_MO") && srcBillEntryId > 0
                        && SNUnitId <= 0)
                {
                    // Only serial-managed rows drawn from a PRD_MO entry whose serial unit is
                    // still empty are filled; rows that already have a serial unit keep it.
                    // MstMaterialId holds the stock record's SNUnit id, which is written to
                    // FSNUnitID.
                    long MstMaterialId = materialStock.GetDynamicValue<long>("SNUnit_Id", 0);
                    var snUnitObj = materialStock.GetDynamicValue<DynamicObject>("SNUnit", null);
                    //基本单位
                    DynamicObject baseUnitObj = item.GetDynamicObjectItemValue<DynamicObject>("BaseUnitId", null);

                    //物料编码
                    long materialId = materialObj.GetDynamicValue<long>("MsterId", 0);

                    //基本单位数量
                    decimal baseUnitQty = item.GetDynamicObjectItemValue<decimal>("BaseUnitQty", 0);

                    //序列号单位数量
                    var snQty = MFGCommonUtil.GetToDestPrecisionQty(this.Context, materialId, snUnitObj, baseUnitQty, baseUnitObj);

                    // The serial quantity comes from MFGCommonUtil.GetToDestPrecisionQty, which
                    // converts the row's BaseUnitQty from its base unit to the serial unit for the
                    // material's master id. It is written together with the unit.
                    this.Model.SetValue("FSNUnitID", MstMaterialId, i);
                    this.Model.SetValue("FSNQty", snQty, i);

                }
            }

        }
    }
}
