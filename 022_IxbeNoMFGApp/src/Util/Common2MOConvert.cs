/*
 * Fills production-order data while it is converted from a source bill. On entry rows it sets a
 * default BOM and yield rate, organization defaults, a base planned quantity derived from yield
 * quantity and yield rate, and an entrust flag taken from bill-type parameters. The largest path,
 * CreateLCProduct, drives a DynamicFormModelProxy over the order's FTreeEntity rows. For each
 * selected main-product row it assigns a new group number and inserts rows for the BOM's
 * co-product entries that are valid on the system date. It then copies selected BOM fields,
 * computes quantities and stock-in limits, and pushes main-product fields down to the rows of the
 * same group. Rows are tied together by FGroup and FPARENTROWID rather than by position, because
 * inserts shift row indexes.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Core.DefaultValueService;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.Util
{
    /// <summary>
    /// 95版单据或BOS框架下生产订单转换操作
    /// </summary>
    public class Common2MOConvert
    {
        #region 字段属性

        /// <summary>
        /// Passed to every metadata, view, query and business service call; it is set only by the
        /// constructor.
        /// </summary>
        public Context Context { get; private set; }

        #endregion

        #region 构造函数

        public Common2MOConvert(Context ctx)
        {
            Context = ctx;
        }

        #endregion

        #region 自定义函数

        /// <summary>
        /// 设置默认BOM
        /// </summary>
        /// <param name="entryData"></param>
        public void SetDefaultBom(ExtendedDataEntity[] entryData)
        {
            // A null or empty array returns before the BOM metadata is loaded.
            if (ListUtils.IsEmpty(entryData))
            {
                return;
            }

            DynamicObject bom = null; //BOM
            long lBomId = 0;

            // Caches each loaded BOM by id, so entries that resolve to the same default BOM load
            // it only once per call.
            Dictionary<long, DynamicObject> dicBoms = new Dictionary<long, DynamicObject>();

            // Loaded once per call; its dynamic object type is used to load each BOM by id below.
            FormMetadata metaBom = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context,
    "ENG_BOM", true);

            foreach (ExtendedDataEntity dataEntity in entryData)
            {
                // Reset for each entry so a value from the previous entry is never reused.
                lBomId = 0;
                DynamicObject item = dataEntity.DataEntity;
                DynamicObject dynMaterial = (DynamicObject)item["MaterialId"];
                if (dynMaterial == null)
                {
                    continue;
                }
                var objMatView = (MaterialView)dynMaterial;
                // Materials whose first MaterialBaseList row has ErpClsID "9" get no default BOM.
                if (objMatView.MaterialBaseList.First().ErpClsID.Equals("9"))
                {
                    continue;
                }
                lBomId = Convert.ToInt64(item["BomId_Id"]);

                // An entry that already carries a BOM keeps it; only entries with an id of zero or
                // less are filled.
                if (lBomId > 0)
                {
                    continue;
                }

                // The production organization comes from the entry's parent (header) object, not
                // from the entry itself.
                long bomProdPorg = Convert.ToInt64(((DynamicObject)item.Parent)["PrdOrgId_Id"]);

                long lAuxPropId = DataEntityExtend.GetDynamicValue<long>(item, "AuxPropId_Id");

                // Asks for the default BOM of standard use for the material master id, production
                // organization and auxiliary property; a result of zero or less means none was
                // found and the entry is left unchanged.
                lBomId = AppServiceContext.GetMFGService<IBOGaldeRo>().GetDefaultBomKey(
                    this.Context,
                    DataEntityExtend.GetDynamicObjectItemValue<long>(dynMaterial, "MsterId", 0),
                    bomProdPorg,
                    lAuxPropId,
                    IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMUse.STANDARD);
                if (lBomId <= 0)
                {
                    continue;
                }
                if (dicBoms.Keys.Contains(lBomId))
                {
                    bom = dicBoms[lBomId];
                }
                else
                {
                    bom = AppServiceContext.ViewService.LoadSingle(this.Context, lBomId, metaBom.BusinessInfo.GetDynamicObjectType());
                    dicBoms.Add(lBomId, bom);
                }
                // Both the reference object and its id are written so they agree; the yield rate
                // is taken from the BOM, or 100 when the BOM has no value.
                item.SetDynamicObjectItemValue("BomId", bom);
                item["BomId_Id"] = lBomId;
                item["YieldRate"] = bom.GetDynamicObjectItemValue<decimal>("YIELDRATE", 100);
                bom = null;
            }
        }
        
        /// <summary>
        /// Sets the request organization from the first element of reqOrgs. The stock-in
        /// organization is set to lMainOrgId only when it is unset (zero or less). The in-stock
        /// owner is set to lMainOrgId only when the owner type is BD_OwnerOrg and no owner id is
        /// present.
        /// </summary>
        public void SetOrgInfo(
            DynamicObject entityData, 
            IOrganizationService service, 
            long lMainOrgId,
            OrgField filterOrg,
            DynamicObject[] reqOrgs)
        {
            entityData.SetDynamicObjectItemValue
                 ("RequestOrgId_Id", reqOrgs.FirstOrDefault().GetDynamicObjectItemValue<long>("Id", 0));
            if (entityData.GetDynamicObjectItemValue<long>("StockInOrgId_Id", 0) <= 0)
            {
                entityData.SetDynamicObjectItemValue("StockInOrgId_Id", lMainOrgId);
            }
            if (entityData.GetDynamicObjectItemValue<string>("InStockOwnerTypeId", string.Empty) == "BD_OwnerOrg" &&
                entityData.GetDynamicObjectItemValue<long>("InStockOwnerId_Id", 0) == 0)
            {
                entityData.SetDynamicObjectItemValue("InStockOwnerId_Id", lMainOrgId);
            }   
        }

        /// <summary>
        /// 设置基础计划数量
        /// </summary>
        /// <param name="entryData"></param>
        public void SetBaseQty(DynamicObject entryData)
        {
           // Base quantity = BaseYieldQty * 100 / YieldRate, rounded with the base unit's
           // precision and round type. Example: BaseYieldQty 95 and YieldRate 95 give 100.
           decimal yieldRate = entryData.GetDynamicObjectItemValue<decimal>("YieldRate", 100);
            // A zero rate is replaced by 100 so the division below cannot be by zero; the replaced
            // value is written back on the last line.
            yieldRate = yieldRate == 0 ? 100 : yieldRate;
            decimal baseyieldQty = entryData.GetDynamicObjectItemValue<decimal>("BaseYieldQty", 0);
            DynamicObject dynUnit = entryData.GetDynamicObjectItemValue<DynamicObject>("BaseUnitId", null);
            // Without a base unit, precision and round type both fall back to 0.
            int precision = ObjectUtils.IsNullOrEmpty(dynUnit) ? 0 : dynUnit.GetDynamicObjectItemValue<int>("Precision", 0);
            int roundType = ObjectUtils.IsNullOrEmpty(dynUnit) ? 0 : dynUnit.GetDynamicObjectItemValue<int>("RoundType", 0);
            decimal baseQty = MFGQtyConvertUtil.QtyRound(((baseyieldQty * 100) / yieldRate), precision, roundType);
            entryData.SetDynamicObjectItemValue("BaseUnitQty", baseQty);
            entryData.SetDynamicObjectItemValue("YieldRate", yieldRate);//跟随BOM变
        }

        /// <summary>
        /// Copies the IsEntrust parameter of the header's bill type, as a string, into the header;
        /// the bill type id is expected to be a key of dicBillTypePara.
        /// </summary>
        public void SetIsEntrust(ExtendedDataEntity headData, Dictionary<string, DynamicObject> dicBillTypePara)
        {
            string billType = headData.DataEntity.GetDynamicObjectItemValue<string>("BillType_Id", null);
            headData.DataEntity.SetDynamicObjectItemValue("IsEntrust", (dicBillTypePara[billType]["IsEntrust"]).ToString());
        }

        /// <summary>
        /// 创建联产品分录
        /// </summary>
        /// <param name="selDataEntrys"></param>
        /// <param name="moData"></param>
        /// <param name="billBusinessInfo"></param>
        public void CreateLCProduct(List<DynamicObject> selDataEntrys, DynamicObject moData, BusinessInfo billBusinessInfo)
        {
            // The default value calculator is registered so that rows created or inserted through
            // the proxy get their default field values.
            DynamicFormModelProxy modelProxy = new DynamicFormModelProxy();
            ForgaldeRoProvider serviceProvider = new ForgaldeRoProvider();
            serviceProvider.Add(typeof(IDefaultValueCalculator), new DefaultValueCalculator());
            modelProxy.SetContext(this.Context, billBusinessInfo, serviceProvider);
            modelProxy.DataObject = moData;
            modelProxy.ClearNoDataRow();
            if (selDataEntrys != null && selDataEntrys.Count > 0)
            {
                // Walks backward from index rowCount - selCount - 1, deleting rows without a
                // material until it reaches one that has a material. Example: 10 rows and 2
                // selected start at row 7. The last selCount rows are never examined, and going
                // backward keeps the unvisited indexes stable while rows are deleted.
                int rowCount = modelProxy.GetEntryRowCount("FTreeEntity");
                for (int row = rowCount - selDataEntrys.Count - 1; row >= 0; row--)
                {
                    if (this.GetValue<int>(modelProxy, "FMaterialId", row) > 0)
                    {
                        break;
                    }
                    modelProxy.DeleteEntryRow("FTreeEntity", row);
                }
            }

            // Selected rows are handled one after another; each call looks up its row's current
            // index, because earlier calls may have inserted rows before it.
            selDataEntrys.ForEach(selDataEntry =>
                 CreateLCProductByBomId(modelProxy, selDataEntry, moData));

            // After all rows are built, reference objects for every entry row are loaded so that
            // base data fields set by id carry their full objects.
            var yearView = modelProxy.GetEntityDataObject(modelProxy.BusinessInfo.GetEntity("FTreeEntity"));
            var entity = modelProxy.BusinessInfo.GetEntryEntity("FTreeEntity");
            //从数据库加载引用字段数据
            AppServiceContext.DBService.LoadReferenceObject(Context, yearView.ToArray(), entity.DynamicObjectType, true);

        }

        #region private function

        private void CreateLCProductByBomId(DynamicFormModelProxy modelProxy, DynamicObject masterProduct, DynamicObject moData)
        {
            //Entity
            EntryEntity entryEnity = modelProxy.BusinessInfo.GetEntryEntity("FTreeEntity");

            //获取生产产品的rowIndex
            int rowIndex = modelProxy.GetRowIndex(entryEnity, masterProduct);
            // Every main product gets a fresh group number one above the current maximum; its
            // co-product rows get the same number below.
            int nGroup = GetNewProductGroupNo(modelProxy.GetEntityDataObject(entryEnity));
            modelProxy.SetValue("FGroup", nGroup, rowIndex);


            string strBillType = moData.GetDynamicObjectItemValue<string>("BillType_Id", null);
            IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoBillType eMoBillType = GetBillType(Context,strBillType);

            // For this bill type the row keeps its new group number but gets no co-product rows.
            if (eMoBillType == IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoBillType.BFE001)//如果是返修的话
            {
                return;
            }

            //主产品BOM
            long lBomId = this.GetValue<long>(modelProxy, "FBomId", rowIndex);
            // A main row without a BOM gets no co-product rows.
            if (lBomId <= 0)
            {
                return; //没有BOM
            }

            // 获取BOM联产品数据
            List<long> lBomIds = new List<long>()
            {
                lBomId
            };

            //添加联产品 检查联产品的生效失效日期
            List<DynamicObject> lBomCopyData = AppServiceContext.ENGService.BomQueryService.GetBomCobyData(this.Context, lBomIds)
                .Where(o =>
                {
                    // Keeps co-product entries whose effective date is on or before the system
                    // date and whose expiry date is on or after it; both bounds are inclusive.
                    return o.GetDynamicObjectItemValue<DateTime>("EffectDate") <= AppServiceContext.GetSysDate(this.Context) && o.GetDynamicObjectItemValue<DateTime>("ExpireDate") >= AppServiceContext.GetSysDate(this.Context);
                })
                .ToList();

            // Advanced once per added row, so co-product rows are placed directly after the main
            // row in BOM order.
            int rowIndexTmp = rowIndex;

            //插入联产品内容到面板


            if (lBomCopyData != null && lBomCopyData.Count() > 0)
            {
                foreach (DynamicObject dyBomCopy in lBomCopyData)
                {
                    int nEntryRowCount = modelProxy.GetEntryRowCount(entryEnity.Key);
                    object oProductTypeObj = dyBomCopy.GetDynamicObjectItemValue<object>("Type", null);

                    // A null type or type 0 adds no row; every other type adds one row.
                    if (oProductTypeObj != null && Convert.ToInt32(oProductTypeObj) != 0)//产品类型：0-产品,1-联产品,2-副产品,3下脚料
                    {
                        rowIndexTmp = rowIndexTmp + 1;
                        // When the next index equals the row count, the row is appended; otherwise
                        // it is inserted at that index and later rows move down.
                        if (rowIndexTmp == nEntryRowCount)
                        {
                            modelProxy.CreateNewEntryRow(entryEnity.Key);
                        }
                        else
                        {
                            modelProxy.InsertEntryRow(entryEnity.Key, rowIndexTmp);
                        }
                        //只要把主产品的【rowid】赋给子行的【parentrowid】，
                        //那么在审核操作时，框架就会把联产品弄到物料清单（子件）中。
                        modelProxy.SetValue("FROWID", SequentialGuid.NewGuid().ToString(), rowIndexTmp);

                        // Each new row first gets its own sequential GUID row id, then the main
                        // product's row id as its parent.
                        modelProxy.SetValue("FPARENTROWID", masterProduct.GetDynamicObjectItemValue<string>("ROWID", ""), rowIndexTmp);
                        modelProxy.SetValue("FGroup", nGroup, rowIndexTmp);
                        // Stored as the BOM type plus one; for example, BOM type 1 becomes product
                        // type 2 on the order row.
                        modelProxy.SetValue("FProductType", (Convert.ToInt32(oProductTypeObj) + 1), rowIndexTmp);
                        foreach (Field field in entryEnity.Fields)
                        {
                            // Only the fields accepted by NeedCopyBomLCField are copied, read with
                            // BOM-copy property names (targetFromBomCopy 1).
                            if (NeedCopyBomLCField(field.Key,
                                (Enu_ProductType)Convert.ToInt32(oProductTypeObj)))
                            {

                                SetEntityFieldValue(modelProxy, field.Key, rowIndexTmp, dyBomCopy, 1);
                            }

                        }

                        //获取首件检验相关信息
                        SetFirstInspectInfo(modelProxy, rowIndexTmp);
                    }
                }

                //设置数量 单位和基本单位数量必须设置
                CalCopyProductQty(modelProxy, rowIndex, lBomCopyData);

                //需要把产品的某些字段值同步下去
                SyncMasterProductFields(modelProxy, rowIndex);
            }
        }

        /// <summary>
        /// 设置物料首检相关内容
        /// </summary>
        /// <param name="modelProxy"></param>
        /// <param name="rowIndex"></param>
        private void SetFirstInspectInfo(DynamicFormModelProxy modelProxy, int rowIndex)
        {
            // Reads the product type of the row; rows of type "1" are left untouched.
            string productType = this.GetValue<string>(modelProxy, "FProductType", rowIndex);
            if(productType == "1")//非联产品，不需要处理后续操作
            {
                return;
            }
            DynamicObject dymaterial = this.GetValue<DynamicObject>(modelProxy, "FMaterialId", rowIndex);
            if (dymaterial != null)
            { 
               // Copies the first-inspection flag, the control type and the check-product flag
               // from the material's first quality (MaterialQM) row.
               DynamicObject dyQualityControl =  DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(dymaterial,"MaterialQM").FirstOrDefault();
               bool isFirst = DataEntityExtend.GetDynamicValue<bool>(dyQualityControl, "IsFirstInspect");
               string firstQCControlType = DataEntityExtend.GetDynamicValue<string>(dyQualityControl, "FirstQCControlType");
               bool isCheckProduct = DataEntityExtend.GetDynamicValue<bool>(dyQualityControl, "CheckProduct");
               modelProxy.SetValue("FIsFirstInspect", isFirst, rowIndex);
               modelProxy.SetValue("FFirstQCControlType", firstQCControlType, rowIndex);
                modelProxy.SetValue("FFirstInspectStatus", "A", rowIndex); //一开始，待处理状态
               modelProxy.SetValue("FCheckProduct", isCheckProduct, rowIndex);
            }
        }

        /// <summary>
        /// 计算出联产品的单位数量，和基本单位数量，有BOM上折合比例的话应用折合比例
        /// </summary>
        /// <param name="modelProxy"></param>
        /// <param name="rowIndex"></param>
        /// <param name="lBomCopyData"></param>
        private void CalCopyProductQty(DynamicFormModelProxy modelProxy, int rowIndex, List<DynamicObject> lBomCopyData)
        {
            // Main-row values that every co-product row of the same group is scaled from.
            decimal fBaseUnitQty = this.GetValue<decimal>(modelProxy, "FBaseUnitQty", rowIndex);

            decimal fYieldRate = this.GetValue<decimal>(modelProxy, "FYieldRate", rowIndex);

            int nGroup = this.GetValue<int>(modelProxy, "FGroup", rowIndex);

            int rowCount1 = modelProxy.GetEntryRowCount("FTreeEntity");
            for (int k = 0; k < rowCount1; k++)
            {
                // Only rows of the main row's group other than the main row itself are processed.
                if (!(this.GetValue<decimal>(modelProxy, "FGroup", k) == (decimal)nGroup && k != rowIndex)) continue;
                
                decimal fBaseUnitQtyNew = 1.0m;
                decimal fKeyProductRateQty = 1.0m;
                
                long copyEntryID =     this.GetValue<long>(modelProxy, "FCopyEntryId", k);
                // The matching BOM co-product entry is found through FCopyEntryId, which was
                // copied from the BOM into the row.
                DynamicObject copyData = lBomCopyData.FirstOrDefault(o => copyEntryID==DataEntityExtend.GetDynamicObjectItemValue<long>(o, "CopyEntryId"));
                fBaseUnitQtyNew = DataEntityExtend.GetDynamicObjectItemValue<decimal>(copyData, "BaseUnitQty", 0);

                fKeyProductRateQty = DataEntityExtend.GetDynamicObjectItemValue<decimal>(copyData, "KeyProductBaseQty", 0);

                // Co-product base qty = main base qty * BOM co-product base qty / BOM key-product
                // base qty, with a divisor of 1 when the key quantity is zero. Example: main 200,
                // BOM 3 per 2 gives 300.
                decimal fBaseUnitQtyByCal = fBaseUnitQty * (fBaseUnitQtyNew / 1);
                //主产品基本单位数量为0，联产品的权重系数默认为0
                if (fKeyProductRateQty != 0)
                {
                    fBaseUnitQtyByCal = fBaseUnitQty * (fBaseUnitQtyNew / fKeyProductRateQty);
                }


                modelProxy.SetValue("FBaseUnitQty", fBaseUnitQtyByCal, k);

                // The main row's yield rate is copied, and base yield qty = base qty * rate / 100;
                // for example, 300 at 95 gives 285.
                modelProxy.SetValue("FYieldRate", fYieldRate, k);
                //产量基本单位数量
                modelProxy.SetValue("FBaseYieldQty", ((fBaseUnitQtyByCal) * fYieldRate / 100), k);
                #region 附产品单位用量

                DynamicObject materialId = GetValue<DynamicObject>(modelProxy, "FMaterialId", k, null, null);
                long lToUnitId = this.GetValue<long>(modelProxy, "FBaseUnitId", k);
                long lFromUnitId = this.GetValue<long>(modelProxy, "FUnitId", k);
                long lMaterialId = this.GetValue<long>(modelProxy, "FMaterialId", k);
                // Asks for the conversion from the row's base unit to its unit, using the material
                // id and its master id.
                UnitConvert result = AppServiceContext.BDService.GetUnitConvertRate(Context, new GetUnitConvertRateArgs()
                {
                    MaterialId = lMaterialId,
                    MasterId = materialId.GetDynamicObjectItemValue<long>("msterID", 0),
                    SourceUnitId = lToUnitId,
                    DestUnitId = lFromUnitId
                });
                // The rate is numerator / denominator; when it equals -1 no conversion is applied
                // and the unit quantity equals the base quantity.
                decimal fTempConvertRate = result.ConvertNumerator / result.ConvertDenominator;//实际比率
                decimal fNewUnitQty = fBaseUnitQtyByCal;
                if (fTempConvertRate != -1)
                {
                    fNewUnitQty = fTempConvertRate * fBaseUnitQtyByCal;
                }
                modelProxy.SetValue("FQty", fNewUnitQty, k);
                modelProxy.SetValue("FYieldQty", ((fNewUnitQty) * fYieldRate / 100), k);
                #endregion

                // Reads the material's finish-receipt over and short percentages by material id.
                QueryBuilderParemeter paraMateral = new QueryBuilderParemeter()
                {
                    FormId = "BD_MATERIAL",
                    SelectItems = SelectorItemInfo.CreateItems("FFinishReceiptOverRate, FFinishReceiptShortRate"),
                    FilterClauseWihtKey = string.Format("FMATERIALID = {0} ", lMaterialId),
                };
                DynamicObjectCollection colMateral = AppServiceContext.QueryService.GetDynamicObjectCollection(this.Context, paraMateral);
                // When no row is returned, both percentages are read as 0 and all limits equal the
                // quantities themselves.
                var material = colMateral.FirstOrDefault();
                //完工入库超收发比例
                decimal fFinishCheckOver = DataEntityExtend.GetDynamicObjectItemValue<decimal>(material, "FFinishReceiptOverRate", 0);
                //完工入库超短拒比例
                decimal fFinishCheckShort = DataEntityExtend.GetDynamicObjectItemValue<decimal>(material, "FFinishReceiptShortRate", 0);

                #region 主产品BOM的附产品的入库上下浮动单位用量
                //主产品BOM的附产品的入库上限（单位：基本单位）
                decimal fBaseStockInLimitH = fBaseUnitQtyByCal * (1 + (fFinishCheckOver / 100));
                //主产品BOM的附产品的入库下限
                decimal fBaseStockInLimitL = fBaseUnitQtyByCal * (1 - (fFinishCheckShort / 100));
                //按基本计量单位数量计算的入库上限
                decimal fNewUnitQtyLimitH = fNewUnitQty * (1 + fFinishCheckOver / 100);
                //按基本计量单位数量计算的入库下限
                decimal fNewUnitQtyLimitL = fNewUnitQty * (1 - fFinishCheckShort / 100);

                // With a conversion, the unit limits are derived from the base limits through the
                // rate. Example: base 300 with over 10 and short 5 gives limits 330 and 285 before
                // conversion.
                if (fTempConvertRate != -1)
                {
                    fNewUnitQtyLimitH = fTempConvertRate * fBaseStockInLimitH;
                    fNewUnitQtyLimitL = fTempConvertRate * fBaseStockInLimitL;
                }

                //入库上下浮动单位用量
                decimal fChange = fNewUnitQty == 0 ? 0 : ((fNewUnitQtyLimitH - fNewUnitQty) * 100) / fNewUnitQty;
                //完工入库附产品的入库上限（基本单位）
                modelProxy.SetValue("FBaseStockInLimitH", fBaseStockInLimitH, k);
                //完工入库附产品的入库下限（基本单位）
                modelProxy.SetValue("FBaseStockInLimitL", fBaseStockInLimitL, k);
                //完工入库附产品的入库上限（计量单位）
                modelProxy.SetValue("FStockInLimitH", fNewUnitQtyLimitH, k);
                //完工入库附产品的入库下限（计量单位）
                modelProxy.SetValue("FStockInLimitL", fNewUnitQtyLimitL, k);
                //完工入库附产品的入库上下浮动单位用量
                modelProxy.SetValue("FStockInUlRatio", fChange, k);
                #endregion
            }
        }

        /// <summary>
        /// 联主产品的某些字段值同步下去
        /// </summary>
        /// <param name="modelProxy"></param>
        private void SyncMasterProductFields(DynamicFormModelProxy modelProxy, int rowIndex)
        {
            // Fixed list of fields copied from the main row to every other row of its group;
            // FMTONO is then subject to the plan-mode rule.
            List<string> fieldKeys = new List<string>();
            fieldKeys.Add("FPlanStartDate");  //计划开工日期
            fieldKeys.Add("FPlanFinishDate"); //计划完工日期
            fieldKeys.Add("FStatus"); //单据状态
            fieldKeys.Add("FIsSuspend");  //是否暂停
            fieldKeys.Add("FMTONO");  //物料追踪号
            fieldKeys.Add("FWorkShopID"); //生产车间
            fieldKeys.Add("FProjectNo");  //计划跟踪号
            fieldKeys.Add("FRequestOrgId"); //需求组织
            fieldKeys.Add("FStockInOrgId"); //入库组织
            fieldKeys.Add("FPriority");  //优先级
            fieldKeys.Add("FSrcBillType");  //源单类型
            fieldKeys.Add("FSrcBillNo");  //源单编号
            fieldKeys.Add("FSrcBillId");  //源单内码
            fieldKeys.Add("FSrcBillEntryId");  //源单内码行ID
            fieldKeys.Add("FSrcBillEntrySeq"); //源单分录行号
            fieldKeys.Add("FSaleOrderNo"); //销售订单号
            fieldKeys.Add("FSaleOrderId");  //销售订单内码
            fieldKeys.Add("FSaleOrderEntryId"); //销售订单内码行ID
            fieldKeys.Add("FSaleOrderEntrySeq");  //销售订单分录行号
            fieldKeys.Add("FReqSrc");  //需求客户/紧急撤销来源客户
            fieldKeys.Add("FInStockOwnerId"); //入库货主
            SyncMasterProductFieldsExe(fieldKeys, modelProxy, rowIndex);
        }

        private void SyncMasterProductFieldsExe(List<string> fieldKeys, DynamicFormModelProxy modelProxy, int rowIndex)
        {

            // The main row's group and data entity are read once, before the loop over all rows.
            int nGroup = this.GetValue<int>(modelProxy, "FGroup", rowIndex);

            int rowCount1 = modelProxy.GetEntryRowCount("FTreeEntity");

            EntryEntity entryEnity = modelProxy.BusinessInfo.GetEntryEntity("FTreeEntity");

            DynamicObject dataEntity = modelProxy.GetEntityDataObject(entryEnity, rowIndex);

            for (int k = 0; k < rowCount1; k++)
            {
                if (!(this.GetValue<int>(modelProxy, "FGroup", k) == nGroup && k != rowIndex)) continue;
                // Values are read from the main row using its own property names
                // (targetFromBomCopy 0), so base data fields are read by their "_Id" property.
                fieldKeys.ForEach(fieldKey => SetEntityFieldValue(modelProxy, fieldKey, k, dataEntity));
            }
        }

        /// <summary>
        /// Returns one above the largest Group value on the rows, for example groups 0, 1 and 3
        /// give 4. Max needs a non-empty collection, and the main product row is always in it.
        /// </summary>
        private int GetNewProductGroupNo(DynamicObjectCollection moDataEntrys)
        {
            int nGroup = 0;

            nGroup = moDataEntrys.Max(o => DataEntityExtend.GetDynamicObjectItemValue<int>(o, "Group", 0));

            nGroup = nGroup + 1;

            return nGroup;
        }
        /// <summary>
        /// Returns true only for the listed field keys, so only those fields are copied from a BOM
        /// co-product entry; every other field keeps the value the new row already has.
        /// </summary>
        private bool NeedCopyBomLCField(string fieldKey, Enu_ProductType eProductType)
        {
            bool bNeed = true;

            // 主产品不应该复制这些字段的
            if (fieldKey != "FMaterialId" && fieldKey != "FBomId"
                && fieldKey != "FCostRate" && fieldKey != "FOperId"
                && fieldKey != "FProcessId" && fieldKey != "FCopyEntryId"
                && fieldKey != "FAuxPropId" && fieldKey != "FUnitId" && fieldKey != "FBaseUnitId"
                && fieldKey != "FISBACKFLUSH" && fieldKey != "FOutPutOptQueue")
            {
                bNeed = false;
            }
            return bNeed;
        }

        /// <summary>
        /// Wraps the general overload with a filter that skips BasePropertyField fields.
        /// </summary>
        private void SetEntityFieldValue(DynamicFormModelProxy modelProxy, string fieldKey, int rowIndex, DynamicObject dataEntity, int targetFromBomCopy = 0)
        {
            SetEntityFieldValue(modelProxy, fieldKey, rowIndex, dataEntity, param =>
            {
                Field thefield = modelProxy.BusinessInfo.GetField(param);
                if ((thefield is BasePropertyField))
                {
                    return true;//忽略属性字段
                }
                return false;
            }, targetFromBomCopy);
        }

        private void SetEntityFieldValue(DynamicFormModelProxy modelProxy, string fieldKey, int rowIndex, DynamicObject dataEntity, Func<string, bool> fieldIgnore, int targetFromBomCopy = 0)
        {
            //是否要忽略
            if (fieldIgnore(fieldKey))
            {
                return;
            }

            // The value is read from the source object through the property-name mapping in
            // GetEntityFieldValue.
            object obj_val = GetEntityFieldValue<object>(fieldKey, dataEntity, modelProxy.BusinessInfo, targetFromBomCopy);

            Field field = modelProxy.BusinessInfo.GetField(fieldKey);
            if (field != null)
            {
                if (field is BaseDataField)
                {
                    // An empty base data value (null, blank or "0") leaves the target row
                    // unchanged instead of clearing it.
                    if (IsEmptyValue(obj_val))//如果基础资料字段为空，则直接返回
                    {
                        return;
                    }
                }
                modelProxy.SetValue(fieldKey, obj_val, rowIndex);

                // Once FMTONO is copied, it may be cleared again depending on the material's plan
                // strategy.
                if (fieldKey.EqualsIgnoreCase("FMTONO"))
                {
                    SynMtoToLCByLCPlanMode(modelProxy, fieldKey, rowIndex);
                }
            }
        }

        /// <summary>
        /// 判断联副产是否同步主物料物料追踪号，取决于策略配置:当联副产策略为无计划时使用物料追踪号；有计划时为空
        /// </summary>
        /// <param name="modelProxy">FormModel模型</param>
        /// <param name="fieldKey">同步字段</param>
        /// <param name="rowindex">同步字段赋值行</param>
        private void SynMtoToLCByLCPlanMode(DynamicFormModelProxy modelProxy, string fieldKey, int rowindex)
        {
            // Clears the copied field when the material has no plan strategy, or when FPLANMODE is
            // null or "0"; any other plan mode keeps the copied value.
            long materialId = GetValue<long>(modelProxy, "FMaterialId", rowindex);

            // 查询物料联副产策略
            DynamicObject dyPlanning = AppServiceContext.GetMFGService<IPlanForecastService>().GetMaterialPlanStratgy(Context, materialId);

            if (null != dyPlanning)
            {
                // 联副产策略为无计划时取主物料物料追踪号
                string sPlanMode = (dyPlanning["FPLANMODE"] == null) ? "0" : dyPlanning["FPLANMODE"].ToString();
                if (sPlanMode == "0")
                {
                    modelProxy.SetValue(fieldKey, "", rowindex);
                }
            }
            else
            {
                modelProxy.SetValue(fieldKey, "", rowindex);
            } 
            return;
        }
        /// <summary>
        /// Maps a field key to the property to read from the source. FProductType from a BOM copy
        /// reads "Type". FBomId reads BOMIdCoby_Id when the source has ISBACKFLUSH set. Base data
        /// fields read from order rows (targetFromBomCopy 0) get an "_Id" suffix so the id is read
        /// rather than the object. A field without a dynamic property yields default(T).
        /// </summary>
        private T GetEntityFieldValue<T>(string fieldKey, DynamicObject dataEntity, BusinessInfo billBusinessInfo, int targetFromBomCopy = 0)
        {
            Field field = billBusinessInfo.GetField(fieldKey);

            if (field.DynamicProperty != null)
            {
                string propertyName = field.PropertyName;


                if (fieldKey == "FProductType")
                {
                    if (targetFromBomCopy == 1)
                    {
                        propertyName = "Type";
                    }
                }

                if (fieldKey == "FBomId")//特殊处理BomId
                {

                    bool isBackflush = DataEntityExtend.GetDynamicObjectItemValue<bool>(dataEntity, "ISBACKFLUSH", false);
                    if (isBackflush)
                    {
                        propertyName = "BOMIdCoby_Id"; 
                    }
                }
                if (targetFromBomCopy == 0 && field is BaseDataField)
                {
                    propertyName = string.Format("{0}_Id", propertyName);
                }

                return DataEntityExtend.GetDynamicObjectItemValue<T>(dataEntity, propertyName);
            }
            return default(T);
        }

        /// <summary>
        /// An id of 0 counts as empty, as do null and whitespace text.
        /// </summary>
        private bool IsEmptyValue(object value)
        {
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()) || value.ToString() == "0")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取表单模型中指定字段的值【注：实体Key就是BusinessInfo.Entities的Key值】
        /// </summary>
        /// <param name="dynamicFormModel">表单模型</param>
        /// <param name="fieldKey">字段标识</param>
        /// <param name="iRow">分录行，仅用于获取分录字段</param>
        /// <param name="defValue">默认值，找不到对应字段值时返回</param>
        /// <param name="entityKey">实体标识，表单主实体不用传，单据体实体需传入Key</param>
        /// <returns>集合属性要获取到实体集合DynamicObjectCollection的值</returns>
        private T GetValue<T>(IDynamicFormModel dynamicFormModel, string fieldKey, int iRow = -1, T defValue = default(T), string entityKey = null)
        {
            // Any exception during lookup or conversion returns defValue instead of propagating.
            try
            {
                // The form's primary key field returns the head object's Id.
                if (fieldKey.Equals(dynamicFormModel.BusinessInfo.GetForm().PkFieldName, StringComparison.OrdinalIgnoreCase))
                {
                    return (T)Convert.ChangeType(dynamicFormModel.DataObject["Id"], typeof(T));
                }

                EntryEntity entity = null;
                //对象实体
                if (!string.IsNullOrWhiteSpace(entityKey))
                {
                    // Sequence and entry-key lookups happen only when entityKey is passed;
                    // otherwise every field goes through the model's GetValue.
                    entity = dynamicFormModel.BusinessInfo.GetEntity(entityKey) as EntryEntity;
                    if (entity != null && fieldKey.Equals(entity.SeqFieldKey, StringComparison.OrdinalIgnoreCase))//单据体序号
                    {
                        var dynamicObjectCollection = (DynamicObjectCollection)dynamicFormModel.DataObject[entity.EntryName];
                        return entity.SeqDynamicProperty.GetValue<T>(dynamicObjectCollection[iRow]);
                    }
                    else if (entity != null && fieldKey.Equals(entity.EntryPkFieldName, StringComparison.OrdinalIgnoreCase))//单据体内码
                    {
                        var dynamicObjectCollection = (DynamicObjectCollection)dynamicFormModel.DataObject[entity.EntryName];
                        return (T)Convert.ChangeType(dynamicObjectCollection[iRow]["Id"], typeof(T));
                    }
                }


                Field field = dynamicFormModel.BusinessInfo.GetField(fieldKey);
                var value = dynamicFormModel.GetValue(fieldKey, iRow);
                if (value == null)
                {
                    return defValue;
                }
                // For value types, a base data field returns the Id of the referenced object, so
                // GetValue<long>("FMaterialId") gives the id while GetValue<DynamicObject> gives
                // the object itself.
                if (typeof(T).IsSubclassOf(typeof(ValueType)))
                {
                    if (field is BaseDataField)
                    {
                        return (T)Convert.ChangeType(((DynamicObject)value)["Id"], typeof(T));
                    }
                    return (T)Convert.ChangeType(value, typeof(T));
                }
                return (T)value;
            }
            catch
            {
                return defValue;
            }
        }

        private IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoBillType GetBillType(Kingdee.BOS.Context ctx, string billTypeId)
        {
            // Loads the MoBillTypeParaSetting parameters of the bill type and converts their
            // ProductType value to the bill-type enum.
            DynamicObject dyMoBillType = AppServiceContext.BusinessDataService.LoadBillTypePara(ctx, "MoBillTypeParaSetting", billTypeId, true);
            return (IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoBillType)Convert.ToInt32(dyMoBillType["ProductType"]);
        }
        #endregion
        #endregion
    }
}
