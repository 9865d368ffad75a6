/*
 * Adds BOM expansion rows per supply organization, taken from the MRP plan area options, and fills
 * in a BOM for expanded rows that have none. InitializeContext reads the plan area options from
 * the shared MrpGlobalDataContext into a lookup from each demand org to its supply orgs.
 * BeforeBomExpand then resolves a BOM for each input row and supply org. It either updates the row
 * in place or clones it, and adds the clones to the rows to expand. AfterCreateExpandResult later
 * gives each BOM-less result row the first default BOM found among its demand org's supply orgs.
 * The cache, the zero-level key map and the BOM-to-master map carry state between these steps, so
 * InitializeContext must run before the other two.
 */
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.App;
namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn
{
    /// <summary>
    /// 需求非主制造BOM替代逻辑:逻辑补充了方案中策略是替代的计算规则
    /// </summary>
    public class MrpGetLinkMtrlBomExpandServicePlugIn : AbstractBomExpandMegaldeRoPlugIn
    {
        /// <summary>
        /// The provider is the only source of MrpGlobalDataContext; without it the context property
        /// yields null.
        /// </summary>
        public MrpGetLinkMtrlBomExpandServicePlugIn(IExtendServiceProvider serviceProvider)
        {
            this.ExtendServiceProvider = serviceProvider;
            // Created here as well as in InitializeContext, so the cache is never null before a
            // run is initialized.
            this.ExpandedBomCache = new Dictionary<long, DynamicObject>();
        }

        /// <summary>
        /// 通过KEY判断当前BOMID是否从该插件返回的
        /// 用处：在AfterCreateExpandResult替换BOMID的时候判断性能更快
        /// 可以在插件全流程的上下文中使用
        /// </summary>
        protected Dictionary<long, DynamicObject> ExpandedBomCache { get; private set; }

        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        /// <summary>
        /// 多因子需求全局类分装对象
        /// </summary>
        protected MrpGlobalDataContext MrpGlobalDataContext
        {
            get
            {
                if (this.ExtendServiceProvider != null)
                {
                    return this.ExtendServiceProvider.GetService<MrpGlobalDataContext>();
                }
                return null;
            }
        }

        /// <summary>
        /// 需求组织清单
        /// </summary>
        protected IEnumerable<long> DemandOrgIds { get; set; }

        /// <summary>
        /// 需求组织对应的供应组织清单(服务类初始化方案当前下清单)
        /// </summary>
        protected ILookup<long, PlanAreaOption> DemandOrgMapInfo { set; get; }
        /// <summary>
        /// 零层主制造BOM容器
        /// </summary>
        protected Dictionary<string, long> DicZeroBomIdbyUserOrg = new Dictionary<string, long>();

        /// <summary>
        /// Key for the zero-level BOM map, built from a BOM master id and an organization id;
        /// master 5 and org 1 give "5||1".
        /// </summary>
        private string keyFormat = "{0}||{1}";

        /// <summary>
        /// Maps a BOM id to its master id. Only GetZeroLevlBomIdByUse fills it, so GetBomMasterId
        /// returns 0 for any BOM that query did not return.
        /// </summary>
        protected Dictionary<long, long> DicBomIdAndMasterIsMap = new Dictionary<long, long>();

        /// <summary>
        /// 需求非零层自动取值的物料inv
        /// </summary>
        private HashSet<string> _HsNoAutoSeekBomMtrlErpCls { get; set; }

        protected HashSet<string> HsNoAutoSeekBomMtrlErpCls
        {
            get
            {
                // Loaded once per plug-in instance on first access; later changes to the parameter
                // are not seen by this instance.
                if(_HsNoAutoSeekBomMtrlErpCls == null)
                {
                    string erpClsMater = AppServiceContext.Utils.GetMfgCommonParamByMeta<string>(this.Context, "MFG_COMMONPARAMSET", "BomExpandOptionSet", "NoAutoSeekBomMtrlErpCls", string.Empty);
                    // The parameter is a comma-separated list of ERP class ids. A blank value
                    // gives an empty set, and an empty set turns off both the class filter and the
                    // IsMainPrd check in the callers.
                    _HsNoAutoSeekBomMtrlErpCls = ObjectUtils.IsNullOrEmptyOrWhiteSpace(erpClsMater) ? new HashSet<string>() : new HashSet<string>(erpClsMater.Split(','));
                }
                return _HsNoAutoSeekBomMtrlErpCls;
            }
        }

        /// <summary>
        /// 初始化上下文：一次展开处理过程初始化调用一次
        /// 可以在插件中上线文中共享使用
        /// </summary>
        /// <param name="e"></param>
        public override void InitializeContext(InitializeDataPolicyEventArgs e)
        {
            // Called once per expansion run; resetting the cache lets a new run add rows again for
            // BOMs used in an earlier run. Requires the provider to return a non-null
            // MrpGlobalDataContext with a SchemaDataView.
            this.ExpandedBomCache = new Dictionary<long, DynamicObject>();
            this.DemandOrgIds = this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => { return o.DemandOrgId_Id; })
                .Distinct().ToList();

            // Each demand org id maps to all of its plan area options in list order, and that
            // order decides which supply org wins in AfterCreateExpandResult.
            DemandOrgMapInfo = this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.ToLookup(o => { return o.DemandOrgId_Id; });
        }

        /// <summary>
        /// BOM展开前:按需求组织进行分组复制BOM行数据集合插入到待展开数据BomExpandRows集合中
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBomExpand(BeforeBomExpandEventArgs e)
        {
            // Clones are collected here and added after the loop because e.BomExpandRows cannot be
            // changed while it is being enumerated.
            List<DynamicObject> lstRows = new List<DynamicObject>();
            if (!ListUtils.IsEmpty(e.BomExpandRows))
            {
                // Rebuilds the master+org to BOM map from this batch's zero-level rows. With no
                // rows, the map from an earlier call stays as it was.
                this.DicZeroBomIdbyUserOrg = GetZeroLevlBomIdByUse(e.BomExpandRows.Select(d => { return new BomExpandResult((DynamicObject)d); }).ToList());
            }

            foreach (DynamicObject obj in e.BomExpandRows)
            {
                BomExpandResult bomExpandRowView = (BomExpandResult)obj;
                // Rows whose demand org has no plan area option get no extra rows and are left
                // unchanged.
                var groupData = this.DemandOrgMapInfo.FirstOrDefault(o => { return o.Key == bomExpandRowView.DemandOrgId_Id; });
                if (groupData == null)
                {
                    continue;
                }
                //依据需求组织Id，供应组织Id收集序列
                foreach (var item in groupData)
                {
                    List<DynamicObject> lstNewBomExpandRows;
                    // The call may also change bomExpandRowView itself, but it returns true only
                    // when it made a clone.
                    if (TryCreateBomExpandRow(bomExpandRowView, item.SupplyOrgId_Id, out lstNewBomExpandRows))
                    {
                        lstRows.AddRange(lstNewBomExpandRows);
                    }
                }
            }
            // Appending the clones makes the expansion treat them like input rows, so each one is
            // expanded with its own supply org's BOM.
            e.BomExpandRows.AddRange(lstRows);

            #region 随后将uow上下文中的库存视图的数据进行组件引用加载
            if (!ListUtils.IsEmpty(e.BomExpandRows))
            {
                // Loads referenced base data for every row, clones included. The first row's type
                // is used for all rows, and clones share it because they are copies of input rows.
                AppServiceContext.DBService.LoadReferenceObject(
                              this.Context,
                              e.BomExpandRows.ToArray(),
                              e.BomExpandRows.First().DynamicObjectType,
                              false);

            }
            #endregion

        }

        /// <summary>
        /// BOM展开后:1、按需求组织+原BOM重复则进行替换为期望供应组织和期望BOM 2、对没有取到BOM数据的进行取值
        /// 依然能保证按需求组织汇总跟汇总明细依然可对应上
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateExpandResult(BomExpandDataEventArgs e)
        {
            //因子计算管理的时候需要走到这个环节，所以需要加else判断，而需求计算时需要if判断，所以需要加判断
            if (e.IsSourceToResult)
            {
                return;
            }
            // Only result rows with no BOM but with a demand org are filled in; rows that already
            // have a BOM are not touched.
            foreach (BomExpandContext bomExpandContext in e.BomExpandRows)
            {
                BomExpandResult bomExpandRow = (BomExpandResult)bomExpandContext.ExpandResultDataEntity;
                //BOM表
                TreeEntity currentBom = (TreeEntity)bomExpandContext.BomEntryDataEntity;
                if (bomExpandRow.BomId_Id <= 0 && bomExpandRow.DemandOrgId_Id > 0)
                {
                    ////展开明细表 BOM获取【物料上存在指定的业务编码项且有生效状态的BOM】
                    var groupData = this.DemandOrgMapInfo.FirstOrDefault(o => { return o.Key == bomExpandRow.DemandOrgId_Id; });
                    if (groupData != null)
                    {
                        foreach (var item in groupData)
                        {
                            // A row whose child material is empty is skipped for every supply org.
                            if (!ObjectUtils.IsNullOrEmpty(currentBom.MATERIALIDCHILD))
                            {
                                // With an empty class list neither the class check nor the
                                // IsMainPrd check applies, so every supply org is tried.
                                if (!ListUtils.IsEmpty(this.HsNoAutoSeekBomMtrlErpCls))
                                {
                                    if (this.HsNoAutoSeekBomMtrlErpCls.Contains(currentBom.MATERIALIDCHILD.MaterialBaseList[0].ErpClsID))
                                    {
                                        continue;
                                    }

                                    // A missing IsMainPrd value counts as true.
                                    var isMrpPhy = currentBom.MATERIALIDCHILD.MaterialProduceList[0].DataEntity.GetDynamicValue<bool>("IsMainPrd", true);
                                    if (!isMrpPhy)
                                    {
                                        continue;
                                    }
                                }

                                // Looks up the default BOM of the child material's master for this
                                // supply org and aux property; a result of 0 or less means none
                                // was found.
                                long nowBomId = MFGBomHelperUtil.GetDefaultStandBomIdByOrgId(
                                   this.Context,
                                   currentBom.MATERIALIDCHILD.MsterID,
                                   item.SupplyOrgId_Id,
                                   currentBom.AuxPropId_Id);
                            

                                if (nowBomId > 0)
                                {

                                    bomExpandRow.BomId_Id = nowBomId;
                                    bomExpandRow.SupplyOrgId_Id = item.SupplyOrgId_Id;
                                    // The first supply org in lookup order that has a BOM wins.
                                    // With supply orgs 10 and 20 that both have BOMs, the row gets
                                    // org 10 and org 10's BOM.
                                    break;
                                }
                            }


                        }
                    }

                }

            }

        }


        /// <summary>
        /// 构造替换后的最高层的BOM展开记录，该记录是在原BOM展开内存上下文中插入一条的才是替代用的记录
        /// </summary>
        /// <param name="bomExpandRowView"></param>
        /// <returns></returns>
        private bool TryCreateBomExpandRow(BomExpandResult bomExpandRowView, long lSupplyOrgId, out List<DynamicObject> lstNewBomExpandRows)
        {

            // Always set, so the out list is usable even when the method returns false.
            lstNewBomExpandRows = new List<DynamicObject>();

            #region 取到可用的BOM
            long nowNewBomId = 0;
            // A row that already has a BOM is re-resolved only at level 0; rows at any other level
            // return false at once.
            if (bomExpandRowView.BomId_Id > 0)
            {
                //只有0层的可以进行替换
                if (bomExpandRowView.BomLevel == 0)
                {
                    //自动寻找新的生效单据的主制造BOM
                    string key = string.Format(this.keyFormat, this.GetBomMasterId(bomExpandRowView.BomId_Id),lSupplyOrgId);
                    //自动寻找新的生效单据的主制造BOM,当只获取到零层时在此取BOM ,DicZeroBomIdbyUserOrg字典只存放零层创建组织使用组织部分能取到BOM
                    if (!this.DicZeroBomIdbyUserOrg.TryGetValue(key, out nowNewBomId))
                    {
                        // The key misses when the row's BOM has no entry in
                        // DicBomIdAndMasterIsMap, which puts 0 in the key, or when the zero-level
                        // query found no BOM of that master for this supply org. The default BOM
                        // is then looked up directly.
                        nowNewBomId = MFGBomHelperUtil.GetDefaultStandBomIdByOrgId(
                            this.Context,
                            bomExpandRowView.MaterialId.MsterID,
                            lSupplyOrgId,
                            bomExpandRowView.AuxPropId_Id);

                    }


                }
                else
                {
                    return false;
                }
            }
            else
            {
                // A row without a BOM gets a lookup only if its class is not listed and IsMainPrd
                // is true; with an empty list, every such row gets a lookup.
                if (!ListUtils.IsEmpty(this.HsNoAutoSeekBomMtrlErpCls))
                {
                    if (!this.HsNoAutoSeekBomMtrlErpCls.Contains(bomExpandRowView.MaterialId.MaterialBaseList[0].ErpClsID))
                    {
                        var isMrpPhy = bomExpandRowView.MaterialId.MaterialProduceList[0].DataEntity.GetDynamicValue<bool>("IsMainPrd", true);
                        if (isMrpPhy)
                        {
                            nowNewBomId = MFGBomHelperUtil.GetDefaultStandBomIdByOrgId(
                                this.Context,
                                bomExpandRowView.MaterialId.MsterID,
                                lSupplyOrgId,
                                bomExpandRowView.AuxPropId_Id);
                        }
                    }
                }
                else
                {
                    nowNewBomId = MFGBomHelperUtil.GetDefaultStandBomIdByOrgId(
                        this.Context,
                        bomExpandRowView.MaterialId.MsterID,
                        lSupplyOrgId,
                        bomExpandRowView.AuxPropId_Id);
                }
            }

            // No BOM for this supply org: nothing is added and the row is left unchanged.
            if (nowNewBomId <= 0)
            {
                return false;
            }

            DynamicObject expandedObject;

            //相同BOM且缓存中有了的数据，不需要重复添加
            if (this.ExpandedBomCache.TryGetValue(nowNewBomId, out expandedObject))
            {
                return false;
            }

            // Either the input row itself or a clone of it, chosen below; both get the new BOM and
            // supply org.
            BomExpandResult bomExpandRow = null;

            //如果当前记录是最高层的记录，则使用原文档+行 否则，使用原文档复制出来的副本 这样可以保证区分属于哪个需求组织的记录
            if (nowNewBomId == bomExpandRowView.BomId_Id || bomExpandRowView.BomId_Id == 0)
            {
                bomExpandRow = bomExpandRowView;
            }
            else
            {
                //复制BOM展开原始行，产生一行新的BOM记录 复制历史存在造成物料注册信息清单拆分的BOM对象信息不对应的现象，直接操作基础数据加上克隆对象状态

                bomExpandRow = (BomExpandResult)(OrmUtils.Clone(bomExpandRowView.DataEntity, bomExpandRowView.DataEntity.DynamicObjectType, false, true) as DynamicObject);

                ((IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView)this.BomExpandBillDataObject).BomExpandResultList.Add(bomExpandRow);
                lstNewBomExpandRows.Add(bomExpandRow);//userorg=supplyorg的情况下，将新增行返回,后续BeforeBomExpand把新增的明细再做一次BOM展开

            }

            // In the in-place case this overwrites the input row. A row with BOM 0 whose lookup
            // for supply org 10 returns BOM 55 becomes BOM 55 with org 10, and no clone is
            // returned.
            bomExpandRow.BomId_Id = nowNewBomId;
            bomExpandRow.SupplyOrgId_Id = lSupplyOrgId;
            // Recording the BOM id stops any later row, from any demand org, from getting a second
            // row for the same BOM during this run.
            this.ExpandedBomCache[nowNewBomId] = bomExpandRow.DataEntity;
            #endregion
            // True only when a clone was made; an in-place update returns false even though the
            // row changed.
            return lstNewBomExpandRows.Count > 0;
        }

        /// <summary>
        /// 获取一层bom对应物料ID+供应组织对应的可用于生产的BOM
        /// </summary>
        /// <param name="lstbomExpandRowView"></param>
        /// <returns></returns>
        private Dictionary<string, long> GetZeroLevlBomIdByUse(List<BomExpandResult> lstbomExpandRowView)
        {
            Dictionary<string, long> dic = new Dictionary<string, long>();
            if (ListUtils.IsEmpty(lstbomExpandRowView))
            {
                return dic;
            }

            // Only level-0 rows that have a BOM feed the query, and duplicates are removed so each
            // id is passed once.
            List<long> lstBomId = lstbomExpandRowView.Where(p => p.BomLevel == 0 && p.BomId_Id > 0).Select(d => { return d.BomId_Id; }).Distinct().ToList();

            if (ListUtils.IsEmpty(lstBomId))
            {
                return dic;
            }

            // Builds the table expression for the @FID table parameter, sized to the number of
            // ids.
            string bomSqlStr = StringUtils.GetSqlWithCardinality(lstBomId.Count(), "@FID", 1, true);

            // Joins each input BOM to every BOM with the same FMASTERID, keeps those with document
            // status 'C' and forbid status 'A', and sorts by id.
            string sqlStr = string.Format(@"select DISTINCT C.FID,C.FMASTERID,C.FUSEORGID from T_ENG_BOM a inner join  {0}  b  on  a.FID=b.FID  inner join T_ENG_BOM  c on a.FMASTERID=c.FMASTERID 
where c.FDocumentStatus='C' AND c.FForbidStatus='A' ORDER BY C.FID ", bomSqlStr);


            using (IDataReader dataReader = AppServiceContext.DBService.ExecuteReader(this.Context, sqlStr, new List<Kingdee.BOS.SqlParam>() { new Kingdee.BOS.SqlParam("@FID", Kingdee.BOS.KDDbType.udt_inttable, lstBomId.ToArray()) }))
            {
                //按物料和组织获取BOM资料的最新生效BOM数据                
                while (dataReader.Read())
                {
                    long fId = Convert.ToInt64(dataReader[0]);
                    long fMasterId = Convert.ToInt64(dataReader[1]);
                    long lOrgId = Convert.ToInt64(dataReader[2]);
                    string key = string.Format(this.keyFormat, fMasterId, lOrgId);
                    // Rows arrive in ascending FID order, so a later row overwrites an earlier one
                    // with the same key and each master+org keeps its highest BOM id. BOMs 101 and
                    // 108 for master 5 in org 1 leave "5||1" mapped to 108.
                    dic[key] = fId;
                    // Adds to the map without clearing it, so entries from earlier batches remain.
                    this.DicBomIdAndMasterIsMap[fId] = fMasterId;
                }

            }
            return dic;
        }

        /// <summary>
        /// 通过BOMID获取BOM标识物料ID
        /// </summary>
        /// <param name="bomId"></param>
        /// <returns></returns>
        private long GetBomMasterId(long bomId)
        {
            long masterId = 0;
            // Ids of 0 or less are never looked up and yield 0.
            if (bomId <= 0)
            {
                return masterId;
            }

            // An id not in the map leaves masterId at 0.
            this.DicBomIdAndMasterIsMap.TryGetValue(bomId, out masterId);
            return masterId;
        }

    }
}
