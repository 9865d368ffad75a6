/*
 * Builds and caches the demand rows of a reservation view form. The demand grid's rows are stored
 * per tree node in reserveViewDataSet and read back by node id, and GetSubReserveQtyByRowId uses
 * that cache to work out how much of a demand is already covered. Source bill rows are loaded into
 * billDataCache, and sales order rows are checked for supply org and BOM version; a failing row is
 * dropped and the form closes after an error message. GetDemandTemplateData turns either a bill
 * row or a BOM-expanded row into a TopEntity and subtracts quantities already reserved. MTO
 * numbers recorded in dicParentMtoNo while bill rows are built are only passed to expanded rows
 * built after them.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using static IxbeNo.Core.BD.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewDataView;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 生产预留查看动态表单
/// </summary>
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    public partial class ReverseView : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// Saves the demand grid's current rows under nodeId. If no entity is cached for the node
        /// yet, a new one of the form's type is made. The TopEntity collection is cleared first, so
        /// saving the same node again replaces its rows instead of appending to them. A blank node
        /// id is ignored.
        /// </summary>
        private void SetViewDataToDic(string nodeId)
        {
            if (!string.IsNullOrWhiteSpace(nodeId))
            {
                DynamicObject entityData = null;
                reserveViewDataSet.TryGetValue(nodeId, out entityData);
                if (entityData == null)
                {
                    entityData = new DynamicObject(View.BusinessInfo.GetDynamicObjectType());
                }
                DynamicObjectCollection entryData = entityData["TopEntity"] as DynamicObjectCollection;
                entryData.Clear();
                // Takes a list snapshot of the grid's current demand rows, which are then added to
                // the cached collection.
                var rows = View.Model.GetEntityDataObject(this.GetDemandEntity).ToList();
                rows.ForEach(p => entryData.Add(p));

                //重写给字典赋值
                reserveViewDataSet[nodeId] = entityData;
            }
        }

        /// <summary>
        /// Returns the cached view entity for a node id. When the id was never stored, it returns
        /// null and does no dictionary lookup.
        /// </summary>
        private DynamicObject GetViewDataFromDic(string nodeId)
        {
            DynamicObject entityData = null;
            if (reserveViewDataSet.Keys.Contains(nodeId))
            {
                entityData = reserveViewDataSet[nodeId];
            }
            return entityData;
        }

        /// <summary>
        /// 获取传入参数
        /// </summary>
        /// <returns></returns>
        protected void GetReserveOption()
        {
            // Reads the open options that the parent form put in its session under
            // "FormInputParam". A missing value, or one of any other type, gives null through the
            // as cast.
            reserveOption = this.View.GetParentFormSession<object>("FormInputParam") as ReserveViewOpenOption;
            if (reserveOption == null)
            {
                // On null the user gets an error and the view is closed, but the method still
                // returns normally, so reserveOption stays null for the code that runs after it.
                View.ShowErrMessage(ResManager.LoadKDString("预留操作参数为NULL，请检查预留配置是否正确!", "015098000002949", SubSystemType.MFG), ResManager.LoadKDString("预留界面", "015098000002950", SubSystemType.MFG));
                View.Close();
            }
        }

        /// <summary>
        /// Loads the MRP destination form id list once. The early return makes every later call
        /// reuse the list already held in LstDemandBillFormId.
        /// </summary>
        private void GetDemandFormId()
        {
            //如果需求来源是.需求来源是“改制单”，“委外订单”，“PPBOM表单”的时候，需要穿透到上一个单子(源头单据不用查，默认所有的单据都源头类型)
            if (!LstDemandBillFormId.IsEmpty())
            {
                return;
            }

            List<string> mrpMapInfo = new List<string> { "FDstFormId" };
            List<string> mrpSelectFields = new List<string>() { "FDemandEntity" };
            var mrpDstInfo = MFGCommonUtil.LoadMrpDataMode(this.View.Context, mrpMapInfo, mrpSelectFields);
            // Takes each row's DstFormId_Id, so a row without a value adds an empty string to the
            // list.
            this.LstDemandBillFormId = mrpDstInfo.Select(p => p.GetDynamicObjectItemValue("DstFormId_Id", "")).ToList();
        }

        /// <summary>
        /// Returns one row per requested bill, in input order. All rows are first loaded into
        /// billDataCache. Master ids are then resolved for every distinct material in the cache,
        /// and each bill's row is preprocessed. A bill with no cached row, or one rejected during
        /// preprocessing, is left out, so the result can be shorter than oprationBillInfo.
        /// </summary>
        protected List<DynamicObject> GetBillDataByBillInfo(List<OriBillInfo> oprationBillInfo, string controlEntityKey)
        {
            List<DynamicObject> result = new List<DynamicObject>();
            //先从数据库获取所有的DynamicObject
            GetBillInfoByMrpMapInfo(oprationBillInfo, controlEntityKey);
            //获取物料的mastItemId
            var linkItem = this.billDataCache.Values.Select(p => Convert.ToInt64(p["MaterialId_Id"])).Distinct().ToList();
            // The map is built from every cached row, not only the rows of the bills passed in.
            var materialPkToMasterPk = MFGServiceHelper.GetMaterialMasterid(this.View.Context, linkItem);

            foreach (OriBillInfo billInfo in oprationBillInfo)
            {
                var billDataObj = GetBillDataFromCache(billInfo);
                if (billDataObj != null)
                {
                    //2014/03-7 V1.0 将物料主键格式化为FMASTERID
                    PreprocessDataObject(ref billDataObj, materialPkToMasterPk, billInfo);
                    if (billDataObj != null)
                    {
                        result.Add(billDataObj);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 2014/03-7 V1.0 将物料主键格式化为FMASTERID
        /// </summary>
        /// <param name="billData">单据体对象引用</param>
        /// <param name="dicMaterialCache">物料缓存</param>
        protected void PreprocessDataObject(ref DynamicObject billData, Dictionary<long, long> dicMaterialCache,
            OriBillInfo billInfo)
        {
            // A null row is left unchanged and nothing is written back to the cache.
            if (billData == null)
            {
                return;
            }
            // Only sales order rows are validated here. Rows of every other form id go straight to
            // the cache write-back below.
            String FSrcFormId = billData["RelationFormId_Id"].ToString();

            switch (FSrcFormId)
            {
                case "SAL_SaleOrder":
                    long supplyOrgId = Convert.ToInt64(billData["SupplyOrgId_Id"]);           //供应组织
                    long materialId = Convert.ToInt64(billData["MaterialId_Id"]);
                    // A supply org id of zero or less rejects the row. billData becomes null so
                    // the caller drops it, and the error's callback closes the view.
                    if (supplyOrgId <= 0)
                    {
                        #region 1.判断销售订单是否有供应组织
                        {
                            //当供应组织类型物料的业务定位是采购组织时，销售订单所在的销售组织不作为供应组织的取值依据，销售订单不能作为预留来源。
                            billData = null;

                            this.View.ShowErrMessage(ResManager.LoadKDString("销售订单上供应组织为空，不允许创建预留！", "015098000018081", SubSystemType.MFG), result =>
                            {
                                this.View.Close();
                            });
                        }
                        #endregion
                    }
                    else
                    {
                        #region 判断销售订单BOM版本是否有效
                        // Checks whether the BOM version is an enabled planning inventory
                        // dimension for this material.
                        var isStockInvPty = MaterialServiceHelper.GetMtrlStockInvpty(base.Context, materialId,
                            Enu_MtrlInvpty.PLAN, Enu_MtrlInvptyEnableType.IsNable);
                        // When the BOM version affects planning, a sales row whose BOM id is "0"
                        // is rejected the same way as a missing supply org.
                        if (isStockInvPty
                            && billData["BomId_Id"].ToString().Equals("0"))
                        {
                            #region 2.判断销售订单BOM版本是否有效

                            {
                                //判断要判断是否有效
                                billData = null;
                                this.View.ShowErrMessage(ResManager.LoadKDString("物料的BOM版本影响计划，但销售订单上BOM版本字段为空，不允许创建预留！", "015098000018082", SubSystemType.MFG), result =>
                                {
                                    this.View.Close();
                                });
                            }
                            #endregion
                        }
                        else if (billData["BomId_Id"].ToString().Equals("0"))
                        {
                            #region 处理时机当非计划物料时，判断BOM版本是否为空时，按供应组织取默认的BOM版本
                            if (Convert.ToInt64(billData["BomId_Id"]) == 0)
                            {
                                // Searches the BOMs of the material that the supply org uses, with
                                // category 1, and keeps the largest id. For example, found ids 101
                                // and 205 give BomId_Id 205. If none are found, the id stays 0 and
                                // the row is still kept.
                                OQLFilter oqlfilter = OQLFilter.CreateHeadEntityFilter(string.Format(" FMATERIALID = {0} and FUSEORGID = {1} and FBOMCATEGORY = 1", materialId, supplyOrgId));
                                List<SelectorItemInfo> selectorItemInfo = new List<SelectorItemInfo>();
                                selectorItemInfo.Add(new SelectorItemInfo("FID"));

                                DynamicObject[] boms = BOGaldeRoHelper.GetBOM(base.Context, selectorItemInfo, oqlfilter).ToArray();

                                // 取组织下最大bomID
                                if (boms.Count() > 0)
                                {
                                    long bomid = boms.Select(o => Convert.ToInt64(o["Id"])).ToArray().Max();
                                    billData["BomId_Id"] = bomid;
                                }
                            }
                            #endregion 

                        }
                        else
                        {
                            #region 3.判断销售订单的BOM版本不为空的时候，检查BOM版本是否为所选组织下的BOM版本（计划物料）
                            {
                                // A BOM is already set. The row is rejected unless that BOM's use
                                // org is the supply org.
                                long nowBomId = Convert.ToInt64(billData["BomId_Id"]);
                                OQLFilter oqlfilter = OQLFilter.CreateHeadEntityFilter(string.Format(" FID = {0} and FUSEORGID = {1}", nowBomId, supplyOrgId));
                                List<SelectorItemInfo> selectorItemInfo = new List<SelectorItemInfo>();
                                selectorItemInfo.Add(new SelectorItemInfo("FID"));

                                DynamicObject[] boms = BOGaldeRoHelper.GetBOM(base.Context, selectorItemInfo, oqlfilter).ToArray();
                                if (boms.Count() <= 0)
                                {
                                    //当BOM不属于供应组织下，销售组织不作为供应组织的取值依据，销售订单不能作为预留来源。
                                    billData = null;
                                    this.View.ShowErrMessage(ResManager.LoadKDString("销售订单上的BOM版本不是供应组织下的BOM版本，不允许创建预留！", "015098000018083", SubSystemType.MFG), result =>
                                    {
                                        this.View.Close();
                                    });
                                }
                            }
                            #endregion
                        }
                        #endregion
                    }
                    break;

                default:
                    break;
            }

            // Writes the adjusted row back under the bill's key, so later cache reads see a
            // defaulted BOM id. A rejected row is not written, and its cache entry stays as it was
            // loaded.
            if (billData != null && billDataCache.ContainsKey(billInfo.GetPkKey()))
            {
                billDataCache[billInfo.GetPkKey()] = billData;
            }
        }

        /// <summary>
        /// Builds a new demand grid row from either a source bill row (isBillData true) or a
        /// BOM-expanded row. The quantity already reserved is subtracted from it, and its
        /// referenced objects are loaded before it is returned.
        /// </summary>
        protected TopEntity GetDemandTemplateData(DynamicObject demandData, BomEntity bomTreeRow, bool isBillData = true)
        {
            DynamicObject newRow = new DynamicObject(this.GetDemandEntity.DynamicObjectType);
            TopEntity view = new TopEntity(newRow);

            // Parent fields start empty. The BOM-expanded path never sets them, so they stay empty
            // for expanded rows.
            view.ParentFormId_Id = "";
            view.ParentInterId = "";
            view.ParentEntryId = "";
            view.ParentBillNo = "";

            if (isBillData)
            {
                SetDemandFieldInfo(view, demandData);
                string demandRelationFormId = demandData.GetDynamicObjectItemValue("RelationFormId_Id", "");
                // For a demand bill whose form is one of the ppbom forms, the source demand is
                // that bill's parent, so the source fields copy the parent fields. Otherwise the
                // demand bill is its own source. Both branches fill the parent fields the same
                // way.
                if (this.ppbomFormIds.Values.Contains(demandRelationFormId))
                {
                    view.SrcDemandFormId_Id = demandData.GetDynamicObjectItemValue("ParentFormId_Id", "");
                    view.SrcDemandInterId = demandData.GetDynamicObjectItemValue("ParentInterId", "");
                    view.SrcDemandEntryId = demandData.GetDynamicObjectItemValue("ParentEntryId", "");
                    view.SrcDemandBillNo = demandData.GetDynamicObjectItemValue("ParentBillNo", "");
                    view.ParentFormId_Id = demandData.GetDynamicObjectItemValue("ParentFormId_Id", "");
                    view.ParentInterId = demandData.GetDynamicObjectItemValue("ParentInterId", "");
                    view.ParentEntryId = demandData.GetDynamicObjectItemValue("ParentEntryId", "");
                    view.ParentBillNo = demandData.GetDynamicObjectItemValue("ParentBillNo", "");
                }
                else
                {
                    view.SrcDemandFormId_Id = demandRelationFormId;
                    view.SrcDemandInterId = demandData.GetDynamicObjectItemValue("RelationInterId", "");
                    view.SrcDemandEntryId = demandData.GetDynamicObjectItemValue("RelationEntryId", "");
                    view.SrcDemandBillNo = demandData.GetDynamicObjectItemValue("RelationBillNo", "");
                    view.ParentFormId_Id = demandData.GetDynamicObjectItemValue("ParentFormId_Id", "");
                    view.ParentInterId = demandData.GetDynamicObjectItemValue("ParentInterId", "");
                    view.ParentEntryId = demandData.GetDynamicObjectItemValue("ParentEntryId", "");
                    view.ParentBillNo = demandData.GetDynamicObjectItemValue("ParentBillNo", "");
                }

                var demandOriBill = new OriBillInfo(view.DemandFormID_Id, view.DemandInterID, view.DemandEntryID);
                var srcDemandOriBill = new OriBillInfo(view.SrcDemandFormId_Id, view.SrcDemandInterId, view.SrcDemandEntryId);
                // Subtracts what is already reserved against this demand and source pair. For
                // example, a demand of 100 with 30 reserved leaves a BaseQty of 70.
                view.BaseQty -= GetDemandHasReserveQty(demandOriBill, srcDemandOriBill);

                string mtoNo = demandData.GetDynamicObjectItemValue("MtoNo", "");
                // Records the sales line's MTO number by source entry id for later BOM-expanded
                // child rows. If the same entry id comes twice, the first number is kept.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(view.SrcDemandEntryId) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNo)
                    && !this.dicParentMtoNo.ContainsKey(view.SrcDemandEntryId))
                {
                    this.dicParentMtoNo.Add(view.SrcDemandEntryId, mtoNo);
                }
            }
            else
            {
                // For an expanded row, the source comes from the row's Src fields. The reserved
                // quantity is looked up by that source together with the row's BOM entry id.
                SetDemandFieldInfoByBomExpandRow(view, demandData);
                view.SrcDemandFormId_Id = demandData.GetDynamicObjectItemValue("SrcFormId_Id", "");
                view.SrcDemandInterId = demandData.GetDynamicObjectItemValue("SrcInterId", "");
                view.SrcDemandEntryId = demandData.GetDynamicObjectItemValue("SrcEntryId", "");
                view.SrcDemandBillNo = demandData.GetDynamicObjectItemValue("SrcBillNo", "");

                var srcDemandOriBill = new OriBillInfo(view.SrcDemandFormId_Id, view.SrcDemandInterId, view.SrcDemandEntryId);

                view.BaseQty -= GetDemandHasReserveQty(srcDemandOriBill, view.BomEntryId);

                //根据需求单的父MtoNo来决定是否存在预留
                if (!ListUtils.IsEmpty(this.dicParentMtoNo))
                {
                    var entity = demandData.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null);
                    var entryRows = entity["MaterialPlan"] as DynamicObjectCollection;
                    // The manufacturing policy is read from the first MaterialPlan row of the
                    // material. Only policy 40044 takes the MTO number recorded for the same
                    // source entry id.
                    long mfgPolicyId = Convert.ToInt64(entryRows.FirstOrDefault()["MfgPolicyId_Id"]);
                    if (mfgPolicyId == 40044 && this.dicParentMtoNo.Keys.Contains(view.SrcDemandEntryId))
                    {
                        view.MtoNO = this.dicParentMtoNo[view.SrcDemandEntryId];
                    }
                }
            }
            // An entry id of "0" is cleared to empty, so the row shows no source entry.
            if (view.SrcDemandEntryId == "0")
            {
                view.SrcDemandEntryId = "";
            }

            UpdateDemandShowQty(view);
            // Appends the entry sequence to the bill number, so "SO001" with sequence 2 becomes
            // "SO001/2". This is skipped when the number is blank or the sequence is 0 or less.
            if (!string.IsNullOrWhiteSpace(view.DemandBillNO) && view.DemandSeqNO > 0)
            {
                view.DemandBillNO = view.DemandBillNO + "/" + view.DemandSeqNO.ToString();
            }
            // Loads the new row's referenced objects from its id fields, so its reference fields
            // are filled and not only its ids.
            DBServiceHelper.LoadReferenceObject(base.Context,
                    new DynamicObject[] { view.DataEntity },
                    this.GetDemandEntity.DynamicObjectType, false);
            return view;
        }
        /// <summary>
        /// 更换预留获取预留数量使用
        /// </summary>
        /// <param name="rowId"></param>
        /// <returns></returns>
        private decimal GetSubReserveQtyByRowId(string rowId)
        {
            decimal factQty = new decimal(0);
            decimal hasReserveQty = new decimal(0);
            // Reads the node's cached view entity. A node with nothing cached returns 0.
            var entityData = GetViewDataFromDic(rowId);
            if (entityData == null)
            {
                return factQty;
            }
            var rowData = new ReserveViewDataView(entityData);
            var dataRow = rowData.TopEntityList.FirstOrDefault();
            var demandOriBill = new OriBillInfo(dataRow.DemandFormID_Id, dataRow.DemandInterID, dataRow.DemandEntryID);
            var srcDemandOriBill = new OriBillInfo(dataRow.SrcDemandFormId_Id, dataRow.SrcDemandInterId, dataRow.SrcDemandEntryId);

            // Uses one of the two reserved-quantity lookups used in GetDemandTemplateData: by
            // demand and source pair in ppbom mode, and by source and BOM entry id otherwise.
            if (isPPbom)
            {
                hasReserveQty = GetDemandHasReserveQty(demandOriBill, srcDemandOriBill);
            }
            else
            {
                hasReserveQty = GetDemandHasReserveQty(srcDemandOriBill, dataRow.BomEntryId);
            }

            // Adds the actual supply quantity of every chosen supply row. For example, 20 already
            // reserved plus chosen rows of 15 and 5 gives 40.
            hasReserveQty += dataRow.BottomSubEntityList.Where(p => p.choose).Sum(c => c.BaseActSupplyQty);
            // A total of zero or less returns 0 without any conversion.
            if (hasReserveQty <= 0)
            {
                return factQty;
            }
            factQty = ConvertParentQty(dataRow, hasReserveQty, true, true);
            return factQty;
        }

        private void SetDemandFieldInfo(TopEntity demandView, DynamicObject sourceRowData)
        {
            // Copies the demand bill's identity, material, quantity and BOM ratio fields from a
            // source row. Missing values fall back to the defaults given here: 1 for the numerator
            // and denominator, 100 for the supply rate, "2" for the dosage type and the current
            // time for the demand date.
            demandView.DemandFormID_Id = sourceRowData.GetDynamicObjectItemValue("RelationFormId_Id", "");
            demandView.DemandInterID = sourceRowData.GetDynamicObjectItemValue("RelationInterId", "");
            demandView.DemandEntryID = sourceRowData.GetDynamicObjectItemValue("RelationEntryId", "");
            demandView.DemandBillNO = sourceRowData.GetDynamicObjectItemValue("RelationBillNo", "");
            demandView.DemandSeqNO = sourceRowData.GetDynamicObjectItemValue<long>("RelationEntrySeq", 0);
            demandView.DemandOrgID_Id = sourceRowData.GetDynamicObjectItemValue<long>("DemandOrgId_Id", 0);
            demandView.DemandDate = sourceRowData.GetDynamicObjectItemValue<DateTime>("DemandDate", DateTime.Now);
            demandView.MaterialID_Id = sourceRowData.GetDynamicObjectItemValue<long>("MaterialId_Id", 0); //2014/03-7 V1.0 直接赋值主键
            demandView.MtoNO = sourceRowData.GetDynamicObjectItemValue<string>("MtoNo", "");
            demandView.BomId_Id = sourceRowData.GetDynamicObjectItemValue<long>("BomId_Id", 0);
            //物料属性销售订单使用规格，取得内表Id
            demandView.AuxPropID_Id = sourceRowData.GetDynamicObjectItemValue<long>("AuxPropId_Id", 0);

            demandView.BaseUnitID_Id = sourceRowData.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
            //基本单位需求数量
            demandView.BaseQty = sourceRowData.GetDynamicObjectItemValue<decimal>("BaseDemandQty", 0);

            //汇总后带出的已预留数量为0
            demandView.BaseReservedQty = 0;
            //物料清单行ID
            demandView.BomEntryId = sourceRowData.GetDynamicObjectItemValue<long>("BomEntryId", 0);
            // Numerator and denominator default to 1, so a row without them keeps a ratio of one.
            demandView.BaseNumerator = sourceRowData.GetDynamicObjectItemValue<decimal>("BaseNumerator", 1);
            demandView.BaseDenominator = sourceRowData.GetDynamicObjectItemValue<decimal>("BaseDenominator", 1);
            demandView.SupplyRate = sourceRowData.GetDynamicObjectItemValue<decimal>("SupRate", 100);
            demandView.BaseFixScrapQty = sourceRowData.GetDynamicObjectItemValue<decimal>("BaseFixScrapQty", 0);
            demandView.DosageType = sourceRowData.GetDynamicObjectItemValue<string>("DosageType", "2");
            demandView.ScrapRate = sourceRowData.GetDynamicObjectItemValue<decimal>("ScrapRate", 0);
            //供应组织ID
            demandView.DSupplyOrgId = sourceRowData.GetDynamicObjectItemValue<long>("SupplyOrgId_Id", 0);
        }
    }
}
