/*
 * Runs ATO forecast write-off for one low-level BOM code during an MRP calculation.
 * IsNeedAtoWriteOff queries materials and their matched write-off schemes into
 * DicSchemeMaterialMap. Execute then gathers demand rows for those materials, and BOM-expansion
 * rows too when enabled. It runs one strategy per scheme over a single shared list of rows.
 * Relation rows from every strategy are collected in WriteOffRelationData and saved, with the
 * demand rows, only after all schemes have run. Materials under scheme id 0 get a log message
 * instead of a write-off.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.WriteOff;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.ATOWriteOffStrategy
{
    /// <summary>
    /// 所属需求：ATO冲销
    /// 方法说明：ATO冲销业务模型
    /// </summary>
    public class AtoWriteOffPolicy
    {
        /// <summary>
        /// 低位码
        /// </summary>
        protected long LowBomcode { get; set; }
        /// <summary>
        /// 运行时的上下文环境
        /// </summary>
        protected Context Context { get; private set; }
        /// <summary>
        /// 扩展组件的服务提供者
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }
        /// <summary>
        /// MRP计算全局数据上下文
        /// </summary>
        protected MrpGlobalDataContext MrpGlobalDataContext { get; private set; }
        /// <summary>
        /// Mrp业务数据表元数据获取上下文
        /// </summary>
        public MrpMetadataContext MrpMetadataContext { get; private set; }
        /// <summary>
        /// 方案匹配的物料分组
        /// </summary>
        protected Dictionary<long, List<long>> DicSchemeMaterialMap { get; private set; }
        /// <summary>
        /// 需求行体
        /// </summary>
        protected EntryEntity DemandEntryEntity { get; set; }
        /// <summary>
        /// 冲销分录体
        /// </summary>
        protected EntryEntity WriteoffRationEntity { get; set; }
        /// <summary>
        /// 冲销数据
        /// </summary>
        protected List<DynamicObject> WriteOffRelationData { get; set; }
        /// <summary>
        /// Context and MrpGlobalDataContext must be assigned before GetDemandEntryEntity and the
        /// write-off entity lookup, because both read metadata through MrpGlobalDataContext.
        /// </summary>
        public AtoWriteOffPolicy(long lowBomCode, IExtendServiceProvider serviceProvider)
        {
            LowBomcode = lowBomCode;
            ExtendServiceProvider = serviceProvider;
            Context = serviceProvider.GetService<Context>();
            MrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            DemandEntryEntity = GetDemandEntryEntity();
            DicSchemeMaterialMap = new Dictionary<long, List<long>>();
            WriteoffRationEntity = MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FWtiteOffEntity");
            this.MrpMetadataContext = serviceProvider.GetService<MrpMetadataContext>();
            WriteOffRelationData = new List<DynamicObject>();
        }
        /// <summary>
        /// 所属需求：ATO冲销
        /// 方法说明：是否需要ATO冲销，判断依据：配置了ATO需求 切 预测冲销启用了多组织
        /// </summary>
        /// <returns></returns>
        public bool IsNeedAtoWriteOff()
        {
            // Returns true only when the scheme query yields at least one row. No ATO material, or
            // multi-org write-off turned off (which is logged), returns false and leaves the map
            // empty.
            bool result = false;
            //配置了ATO需求
            if (MrpGlobalDataContext.IsHasAtoMaterial)
            {
                //启用了多组织预测冲销
                if (MrpGlobalDataContext.IsEnableMultiOrgWriteOff)
                {
                    StringBuilder strSql = new StringBuilder();
                    // The query comes from the customize-policy service for this low BOM code.
                    // Column 0 is read as the material id and column 1 as the scheme id.
                    strSql.AppendLine(ExtendServiceProvider.GetService<IMRPCustomizePolicy>().GetIsNeedAtoWriteOffDemandSql(LowBomcode, ExtendServiceProvider));
                    using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(Context, strSql.ToString()))
                    {
                        // Groups materials by scheme without duplicates. For example, rows
                        // (101,5), (102,5), (101,5), (103,0) give {5:[101,102], 0:[103]}.
                        while (reader.Read())
                        {
                            result = true;
                            long materialId = Convert.ToInt64(reader[0]);//物料ID
                            long schemeId = Convert.ToInt64(reader[1]);//方案ID
                            List<long> lstMaterial = new List<long>();
                            if (DicSchemeMaterialMap.TryGetValue(schemeId, out lstMaterial))
                            {
                                if (!lstMaterial.Contains(materialId))
                                {
                                    lstMaterial.Add(materialId);
                                }
                            }
                            else
                            {
                                lstMaterial = new List<long>();
                                lstMaterial.Add(materialId);
                                DicSchemeMaterialMap[schemeId] = lstMaterial;
                            }
                        }
                    }
                }
                else
                    ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(ResManager.LoadKDString("没有启用多组织预测冲销，无法进行ATO冲销！", "015095000039174", SubSystemType.MFG), Enu_MrpLogClass.MrpCompLog, Enu_MrpLogDetailClass.MatchAtoScheme);
            }
            return result;
        }
        /// <summary>
        /// 执行ATO冲销
        /// </summary>
        public void Execute()
        {
            // IsNeedAtoWriteOff also fills DicSchemeMaterialMap, so it must run before the map is
            // read below.
            if (!IsNeedAtoWriteOff())
                return;
            // When this flag is set, rows built from the ATO BOM expansion result are added to the
            // write-off candidates as well.
            bool atoBomExpandDemand = MrpNetCalcUtil.IsAtoSchemeCalcCloseDemnd(MrpGlobalDataContext);
            //获取冲销方案数据
            Dictionary<long, DynamicObject> dicScheme = GetAtoSchemeData(DicSchemeMaterialMap.Keys.Where(p => p > 0).Distinct().ToArray());
            //获取冲销行
            List<long> materialIds = DicSchemeMaterialMap.Where(p => p.Key > 0).SelectMany(d => d.Value).Distinct().ToList();
            // Every scheme below gets this same list, and the full list is saved at the end.
            List<DemandData> lstWtriteOffDemand = new List<DemandData>();
            lstWtriteOffDemand.AddRange(GetDemandRows(materialIds));
            if (atoBomExpandDemand)
                lstWtriteOffDemand.AddRange(CreateBomExpandDemandRows(materialIds));
            INewWriteOffService writeOffService = AppServiceContext.GetService<INewWriteOffService>();
            foreach (KeyValuePair<long, List<long>> schemeItem in DicSchemeMaterialMap)
            {
                // Scheme id 0 collects the materials that matched no scheme, so they are only
                // reported in the log.
                if (schemeItem.Key == 0)
                    WriteSchemeLogMessage(schemeItem.Value);
                else
                {
                    // Only ids greater than zero were loaded into dicScheme, so this lookup is
                    // reached only for those keys.
                    DynamicObject schemeData = dicScheme[schemeItem.Key];
                    //获取冲销方案
                    WriteOffArg writeoffArg = writeOffService.BuildWriteOffArg(schemeData, MrpGlobalDataContext.StartDate, MrpGlobalDataContext.EndDate, false);
                    //根据冲销方案执行冲销
                    ExecutWriteOffStratege(schemeData, writeoffArg, lstWtriteOffDemand);
                }
            }
            // Saving runs once, after every scheme has been processed, so all relation rows are
            // written together.
            SaveWriteOffResult(lstWtriteOffDemand);
        }
        /// <summary>
        /// 所属需求：ATO冲销
        /// 方法说明：根据冲销方案创建冲销策略对象，并执行冲销
        /// </summary>
        /// <param name="schemeData">冲销方案数据行</param>
        /// <param name="writeoffArg">冲销配置项</param>
        /// <param name="lstWtriteOffDemand">可用冲销数据行</param>
        /// <returns></returns>
        protected virtual void ExecutWriteOffStratege(DynamicObject schemeData, WriteOffArg writeoffArg, List<DemandData> lstWtriteOffDemand)
        {
            // The strategy is chosen by the policy in writeoffArg. It is then initialised with the
            // scheme row and the write-off entry entity before WriteOff runs.
            AbstractAtoWriteOffStrategy atoWriteOffStrategy = CreateAtoWtriteOffStrategy(writeoffArg);
            atoWriteOffStrategy.InitStrategy(schemeData, WriteoffRationEntity);
            IEnumerable<DynamicObject> relationRow = atoWriteOffStrategy.WriteOff(lstWtriteOffDemand);
            // Relation rows from each scheme are added to the shared list, which
            // SaveWriteOffResult persists later.
            if (!ListUtils.IsEmpty(relationRow))
                WriteOffRelationData.AddRange(relationRow);
        }
        /// <summary>
        /// 所属需求：ATO冲销
        /// 方法说明：根据冲销方案创建冲销策略对象
        /// </summary>
        /// <param name="writeoffArg">冲销方案配置</param>
        /// <returns></returns>
        protected virtual AbstractAtoWriteOffStrategy CreateAtoWtriteOffStrategy(WriteOffArg writeoffArg)
        {
            AbstractAtoWriteOffStrategy result = null;
            // Maps each of the six write-off policies to its strategy class. Any other value
            // leaves result as null.
            switch (writeoffArg.WriteOffPolicy)
            {
                //先来后到
                case WriteOffPolicyEnum.Sequence:
                    result = new ForwardAtoWriteOffStrategy(writeoffArg, ExtendServiceProvider);
                    break;
                //后来先到
                case WriteOffPolicyEnum.SequenceDESC:
                    result = new BackwardAtoWriteOffStrategy(writeoffArg, ExtendServiceProvider);
                    break;
                //先来后到再后来先到
                case WriteOffPolicyEnum.SequenceThanSequenceDESC:
                    result = new ForwardToBAtoWriteOffStrategy(writeoffArg, ExtendServiceProvider);
                    break;
                //后来先到再先来后到
                case WriteOffPolicyEnum.SequenceDESCThanSequence:
                    result = new BackwardToFAtoWriteOffStrategy(writeoffArg, ExtendServiceProvider);
                    break;
                //最近一周
                case WriteOffPolicyEnum.InToWeek:
                    result = new SameWeekAtoWriteOffStrategy(writeoffArg, ExtendServiceProvider);
                    break;
                //最近一月
                case WriteOffPolicyEnum.InToMonth:
                    result = new SameMonthAtoWriteOffStrategy(writeoffArg, ExtendServiceProvider);
                    break;
            }
            return result;
        }
        protected virtual void SaveWriteOffResult(IEnumerable<DemandData> demandRows)
        {
            // If no strategy produced relation rows, nothing is saved, not even changes on the
            // demand rows.
            if (ListUtils.IsEmpty(WriteOffRelationData))
                return;
            //处理预测行源单行
            foreach (var item in demandRows)
            {
                // Only forecast-sourced rows (PLN_FORECAST) with a positive write-off quantity are
                // adjusted.
                string formId = item.DataEntity.GetDynamicValue<string>("RelationFormId_Id", null);
                decimal writeoffQty = item.DataEntity.GetDynamicValue<decimal>("BaseWriteOffQty", 0M);
                if (StringUtils.EqualsIgnoreCase(formId, "PLN_FORECAST") && writeoffQty > 0)
                {
                    //预测要回写源单已下达数量，必须还原之前冲销数量
                    decimal bomOrderQty = item.DataEntity.GetDynamicValue<decimal>("BaseOrderQty", 0M);
                    // Takes this row's write-off quantity back out of its ordered quantity. For
                    // example, BaseOrderQty 100 and BaseWriteOffQty 30 saves 70.
                    item.DataEntity["BaseOrderQty"] = bomOrderQty - writeoffQty;
                }
            }
            // Demand rows are saved through the entity type limited to the fields chosen in
            // GetDemandEntryEntity. Relation rows are saved through the write-off entry type.
            SaveDataObject(demandRows.Select(p => p.DataEntity).ToList(), DemandEntryEntity.DynamicObjectType);
            SaveDataObject(WriteOffRelationData, WriteoffRationEntity.DynamicObjectType);
        }

        /// <summary>
        /// 所属需求：ATO冲销
        /// 方法说明：匹配不到冲销方案，写日志
        /// </summary>
        /// <param name="lstMaterialId"></param>
        protected virtual void WriteSchemeLogMessage(IEnumerable<long> lstMaterialId)
        {
            // Materials whose data object is not found are skipped, so the message lists only
            // known material numbers.
            List<string> lstMaterialNumber = new List<string>();
            foreach (long materialId in lstMaterialId)
            {
                DynamicObject materialData = MrpGlobalDataContext.MaterialDataObject(materialId);
                if (materialData != null)
                {
                    lstMaterialNumber.Add(materialData.GetDynamicValue<string>("MaterialNumber", null));
                }
            }
            if (!ListUtils.IsEmpty(lstMaterialNumber))
            {
                string materialMessage = string.Empty;
                // At most five numbers are shown. Seven materials A to G give "A,B,C,D,E...",
                // while three give "A,B,C".
                if (lstMaterialNumber.Count > 5)
                {
                    materialMessage = string.Format("{0}...", string.Join(",", lstMaterialNumber.Take(5)));
                }
                else
                {
                    materialMessage = string.Format("{0}", string.Join(",", lstMaterialNumber));
                }
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("物料:【{0}】,不存在ATO预测冲销方案，无法参与ATO预测冲销！", "015095000039177", SubSystemType.MFG), materialMessage), Enu_MrpLogClass.MrpCompLog, Enu_MrpLogDetailClass.MatchAtoScheme);
            }

        }
        /// <summary>
        /// ATO冲销方案加载策略
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public Dictionary<long, DynamicObject> GetAtoSchemeData(long[] ids)
        {
            // Empty or null input returns an empty dictionary without touching the metadata or
            // view services.
            Dictionary<long, DynamicObject> result = new Dictionary<long, DynamicObject>();
            if (ListUtils.IsEmpty(ids))
                return result;
            FormMetadata objMetaData = (FormMetadata)AppServiceContext.MetadataService.Load(Context, "REQ_WRITEOFFSCHEME", true);
            // Loads full scheme objects with the REQ_WRITEOFFSCHEME form's object type. The ids
            // are de-duplicated first, so the dictionary below is built from distinct ids.
            DynamicObject[] objCreators = AppServiceContext.ViewService.Load(Context, ids.Distinct().Select(d => (object)d).ToArray(), objMetaData.BusinessInfo.GetDynamicObjectType());
            result = objCreators.ToDictionary(d => Convert.ToInt64(d["Id"]));
            return result;
        }
        /// <summary>
        /// 获取MRP累计需求数据包中按物料字典组织分组的数据
        /// </summary>
        /// <param name="dicDemandRows"></param>
        /// <param name="lstMaterial"></param>
        /// <returns></returns>
        private List<DemandData> GetDemandFromMaterialIdDic(Dictionary<long, IGrouping<long, DemandData>> dicDemandRows, IEnumerable<long> lstMaterial)
        {
            // For each material, appends every row in its group. Materials without a group add
            // nothing, and input order decides output order.
            List<DemandData> lstDemandData = new List<DemandData>();
            foreach (long material in lstMaterial)
            {
                IGrouping<long, DemandData> demand = null;
                if (dicDemandRows.TryGetValue(material, out demand))
                    lstDemandData.AddRange(demand.ToList());
            }
            return lstDemandData;
        }
        /// <summary>
        /// 获取需求冲销行
        /// </summary>
        /// <param name="lstMaterial"></param>
        /// <returns></returns>
        private IEnumerable<DemandData> GetDemandRows(IEnumerable<long> lstMaterial)
        {
            List<DemandData> lstDemand = new List<DemandData>();
            if (ListUtils.IsEmpty(lstMaterial))
                return lstDemand;
            StringBuilder strSql = new StringBuilder();
            HashSet<string> lstSelBillKey = new HashSet<string>();
            // The material ids go in as one Int64 array parameter. GetSqlWithCardinality turns
            // @FID into a SQL set that the customize-policy query can join against.
            List<SqlParam> param = new List<SqlParam>()
                {
                    new SqlParam("@FID", KDDbType.Int64Array,lstMaterial.Distinct().ToArray())
                };
            string strSqlIn = StringUtils.GetSqlWithCardinality(lstMaterial.Distinct().Count(), "@FID", 1);
            strSql.AppendLine(ExtendServiceProvider.GetService<IMRPCustomizePolicy>().GetAtoDemandRowsSql(lstMaterial, LowBomcode, strSqlIn, DemandEntryEntity, ExtendServiceProvider));
            // Rows are loaded as DemandEntryEntity objects, which are cast to DemandData further
            // down.
            IEnumerable<DynamicObject> result = MFGDataManagerUtil.LoadData(Context, DemandEntryEntity.DynamicObjectType, strSql.ToString(), param).OfType<DynamicObject>();
            if (ListUtils.IsEmpty(result))
                return lstDemand;
            // Referenced objects for all loaded rows are filled in one batch before the rows are
            // filtered.
            AppServiceContext.DBService.LoadReferenceObject(Context, result.ToArray(), DemandEntryEntity.DynamicObjectType, true);
            //优化处理需求行，对有下层的PO、SB处理更换源单的处理（ATO运算执行的时候当下层需求打开的时候执行层级运算的时候PO、SB的变更单没法层级运算不会递归展开，导致分配的软预留不会更新
            //导致冲销后，运覆盖计划的时候如何软预留才会重新分配）
            if (!ListUtils.IsEmpty(MrpGlobalDataContext.SupplyOfHasNextLevelDemand))
            {
                List<long> lstSubId = new List<long>();
                foreach (OriBillInfo orginBill in MrpGlobalDataContext.SupplyOfHasNextLevelDemand)
                {
                    string key = string.Format("{0}||{1}||{2}", orginBill.FormID, orginBill.InterID, orginBill.EntryID);
                    if (!lstSelBillKey.Contains(key))
                    {
                        lstSelBillKey.Add(key);
                    }
                    // Purchase order entries are also gathered by entry id so that their linked
                    // sub-requisition rows can be looked up below.
                    if (StringUtils.EqualsIgnoreCase(orginBill.FormID, "PUR_PurchaseOrder"))
                    {
                        long EntryId = Convert.ToInt64(orginBill.EntryID);
                        if (!lstSubId.Contains(EntryId))
                        {
                            lstSubId.Add(EntryId);
                        }
                    }
                }
                if (!ListUtils.IsEmpty(lstSubId))
                {
                    List<SqlParam> sqlParams = new List<SqlParam>
                    {
                        new SqlParam("@FID", KDDbType.Int64Array,lstSubId.ToArray())
                    };
                    string strOrder = StringUtils.GetSqlWithCardinality(lstSubId.Count(), "@FID", 1);
                    // Reads the link table of those purchase order entries for sources in
                    // T_SUB_REQORDERENTRY. It returns each source bill id and source entry id.
                    string sql = string.Format("select LK.FSBILLID,LK.FSID from t_PUR_POOrderEntry_lk LK INNER JOIN {0} T ON LK.FENTRYID=T.FID where LK.FSTABLENAME='T_SUB_REQORDERENTRY'  ", strOrder);
                    using (IDataReader bomCloseRow = AppServiceContext.DbUtils.ExecuteReader(Context, sql, sqlParams))
                    {
                        while (bomCloseRow.Read())
                        {
                            // Each linked source is added as a key under the form id
                            // SUB_SUBREQORDER. A row whose parent is such a sub-requisition line
                            // then still matches.
                            OriBillInfo oribill = new OriBillInfo("SUB_SUBREQORDER", bomCloseRow[0].ToString(), bomCloseRow[1].ToString());
                            string key = string.Format("{0}||{1}||{2}", oribill.FormID, oribill.InterID, oribill.EntryID);
                            if (!lstSelBillKey.Contains(key))
                            {
                                lstSelBillKey.Add(key);
                            }
                        }
                    }
                }
            }
            // Safety-stock rows and rows rejected by IsCancelDeamdBySelBill are dropped. Only the
            // kept rows get their plan dimension filled.
            foreach (DynamicObject item in result)
            {
                var demand = (DemandData)item;
                //排除掉安全库存
                if (StringUtils.EqualsIgnoreCase(demand.RelationFormId_Id, "BD_SAFESTOCKBILL"))
                    continue;
                if (IsCancelDeamdBySelBill(demand, lstSelBillKey))
                    continue;
                //赋值需求行计划维度
                MrpDSDataUtil.FillDemandRowPlanDim(demand, ExtendServiceProvider);
                lstDemand.Add(demand);
            }
            return lstDemand;
        }
        /// <summary>
        /// T 代表下层的其他需求，F代表下层的取消需求
        /// </summary>
        /// <param name="demandRowItem"></param>
        /// <param name="lstSelBillKey"></param>
        /// <returns></returns>
        private bool IsCancelDeamdBySelBill(DemandData demandRowItem, HashSet<string> lstSelBillKey)
        {
            // Returns true, which makes GetDemandRows skip the row, only when IsPreciseSelBill is
            // set, the row has a parent form id and that parent's key is not in lstSelBillKey.
            bool isFalse = false;
            if (!MrpGlobalDataContext.IsPreciseSelBill) //是精确到行关闭
                return isFalse;

            if (string.IsNullOrWhiteSpace(demandRowItem.ParentFormId_Id)) //没上层需求
                return isFalse;

            // Builds the key from the parent form, bill and entry ids, the same way the set was
            // built in GetDemandRows.
            OriBillInfo orginBill = new OriBillInfo(demandRowItem.ParentFormId_Id, demandRowItem.ParentInterId, demandRowItem.ParentEntryId);

            string key = string.Format("{0}||{1}||{2}", orginBill.FormID, orginBill.InterID, orginBill.EntryID);
            if (!lstSelBillKey.Contains(key))
            {
                isFalse = true;
            }
            return isFalse;
        }
        /// <summary>
        /// 所属需求：ATO冲销
        /// 方法说明：获取【物料展开结果】中小于展开层级次数的行
        /// </summary>
        /// <param name="lstMaterial"></param>
        /// <returns></returns>
        private IEnumerable<DemandData> CreateBomExpandDemandRows(IEnumerable<long> lstMaterial)
        {
            // Empty or null input returns an empty list before any query.
            List<DemandData> lstBomExpand = new List<DemandData>();
            if (ListUtils.IsEmpty(lstMaterial))
                return lstBomExpand;
            List<SqlParam> param = new List<SqlParam>()
                {
                    new SqlParam("@FID", KDDbType.Int64Array,lstMaterial.Distinct().ToArray())
                };
            string strSqlIn = StringUtils.GetSqlWithCardinality(lstMaterial.Distinct().Count(), "@FID", 1);
            StringBuilder strSqlCond = new StringBuilder();
            // Selects result rows with a BOM level above zero from the expansion identified by
            // BomExpandId_AtoCloseDemand. They are then restricted to the requested materials by
            // joining the @FID set.
            strSqlCond.Append(" select b.fentryid from T_ENG_BOMEXPANDHEAD a  inner join   t_eng_bomexpandresult  b  on  a.fid=b.fid  and b.fbomlevel>0  and a.fbomexpandid =@FBOMEXPANDID  ");
            param.Add(new SqlParam("@FBOMEXPANDID", KDDbType.String, MrpGlobalDataContext.BomExpandId_AtoCloseDemand));
            strSqlCond.AppendFormat(" inner join {0} t1 on b.fmaterialid=t1.FID \r\n", strSqlIn);
            // Result rows are loaded with the FBomResult entity type of the ENG_BomExpandBill
            // form, so the Src* fields below can be read from them.
            FormMetadata bomExpandFormMetadata = AppServiceContext.MetadataService.Load(Context, "ENG_BomExpandBill", true) as FormMetadata;
            Entity bomResultEntity = bomExpandFormMetadata.BusinessInfo.GetEntity("FBomResult");
            IEnumerable<DynamicObject> result = MFGDataManagerUtil.LoadData(Context, bomResultEntity.DynamicObjectType, strSqlCond.ToString(), param).OfType<DynamicObject>();
            if (ListUtils.IsEmpty(result))
                return lstBomExpand;
            foreach (DynamicObject item in result)
            {
                //存在字段映射才处理
                if (!ListUtils.IsEmpty(MrpMetadataContext.BomResult2DemandFieldMapHandles))
                {
                    // A new demand row of the limited demand entity type is created and filled by
                    // the mapping handles. Its relation fields are then set from the result row's
                    // source fields.
                    DemandData demandData = (DemandData)(DemandEntryEntity.DynamicObjectType.CreateInstance() as DynamicObject);
                    //物料展开结果中的需求来源字段SrcFormId_Id要转换成冲销策略認識的RelationFormId_Id
                    MrpDataPolicyUtil.DoFieldMapping(MrpMetadataContext.BomResult2DemandFieldMapHandles, demandData, item);
                    demandData.RelationFormId_Id = item.GetDynamicValue<string>("SrcFormId_Id");
                    demandData.RelationInterId = item.GetDynamicValue<string>("SrcInterId");
                    demandData.RelationBillNo = item.GetDynamicValue<string>("SrcBillNo");
                    // For PLN_REQUIREMENTORDER sources the relation entry id and entry sequence
                    // are left unset.
                    if (!StringUtils.EqualsIgnoreCase(demandData.RelationFormId_Id, "PLN_REQUIREMENTORDER"))//需求计划单还没同事修改，暂时不需要分录id
                    {
                        demandData.RelationEntryId = item.GetDynamicValue<string>("SrcEntryId");
                        demandData.RelationEntrySeq = item.GetDynamicValue<long>("SrcSeqNo");
                    }
                    // Every row built here gets DemandType "9".
                    demandData.DemandType = "9";
                    //赋值需求行计划维度
                    MrpDSDataUtil.FillDemandRowPlanDim(demandData, ExtendServiceProvider);
                    lstBomExpand.Add(demandData);
                }
            }
            // References are loaded in one batch for all created rows, and only when at least one
            // exists.
            if (!ListUtils.IsEmpty(lstBomExpand))
                AppServiceContext.DBService.LoadReferenceObject(Context, lstBomExpand.Select(d => d.DataEntity).ToArray(), DemandEntryEntity.DynamicObjectType, true);
            return lstBomExpand;
        }
        /// <summary>
        /// 获取需求行体的输出字段
        /// </summary>
        /// <returns></returns>
        private EntryEntity GetDemandEntryEntity()
        {
            // Builds sub-business-info from these field keys and takes FDemandEntity from it. The
            // demand rows loaded, created and saved in this class therefore use an entity type
            // built from these keys.
            var lstKey = new List<string>
            {
                "FDMaterialId",
                "FDBaseUnitID",
                "FDRelationFormId",
                "FDRelationInterId",
                "FDRelationEntryId",
                "FDRelationBillNo",
                "FDRelationEntrySeq",
                "FDBaseOrderQty",
                "FDDemandDate",
                "FDPlanStartDate",
                "FDPlanFinishDate",
                "FDForwardDate",
                "FDBackwardDate",
                "FDBaseWriteOffQty",
                "FDMtoNo",
                "FDAuxPropId",
                "FDBomId",
                "FDSupplyOrgId",
                "FDPlanDimKey",
                "FPlanDimKey"
            };
            // The entity comes from the MRP calculation metadata held in MrpGlobalDataContext,
            // which must already be set.
            return MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetSubBusinessInfo(lstKey).GetEntryEntity("FDemandEntity");
        }
        /// <summary>
        /// 保存BD级数据
        /// </summary>
        /// <param name="entryData"></param>
        /// <param name="entryType"></param>
        protected void SaveDataObject(IEnumerable<DynamicObject> entryData, DynamicObjectType entryType)
        {
            // A null type or empty data returns without calling the save. Otherwise the rows are
            // passed to MrpModelUtil.SplitSaveData with the given type.
            if (entryType == null || ListUtils.IsEmpty(entryData))
                return;
            MrpModelUtil.SplitSaveData(Context, entryData, entryType);
        }
    }
}
