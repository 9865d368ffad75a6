/*
 * Fetches purchase-related data with SQL queries and turns selected source bill rows into
 * destination bills through a conversion rule. AutoCreateBillByConvertRule resolves the rule with
 * GetRule, pushes the rows, numbers and drafts the results, then saves, submits and audits them
 * depending on the requested status. Each failed step is turned into log records and an exception
 * by WriteLog. The other methods are independent lookups: they bind id lists to the fn_StrSplit
 * table function with a cardinality hint sized from the list, or bind scalar ids. GetOwnerID uses
 * IsSupplierShare to decide whether a supplier must be remapped to the copy used by another
 * organization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Validation;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.PUR;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    ///采购单服务实现
    /// </summary>
    public partial class PurchaseService: IPurchaseService
    {
        /// <summary>
        /// 根据采购订单内码，获取供应商预留的协同公司内码集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orderIds">采购单内码</param>
        /// <returns></returns>
        public List<long> GetSupplierCorrespondOrgId(Context ctx, params long[] orderIds)
        {
            // Each order id is joined to its order and that order's supplier, so one
            // FCORRESPONDORGID row comes back per matched order; the cardinality hint is set to
            // orderIds.Length so the optimizer expects that many split rows.
            string sqlOrder = string.Format(
                    @" select b.FCORRESPONDORGID
from t_PUR_POOrder a inner join t_BD_Supplier b on a.fsupplierid=b.fsupplierid inner join (select /*+ cardinality(tmp {0}) */ fid from TABLE(fn_StrSplit(@FID,',',1)) tmp)c on a.fid=c.fid ; ", orderIds.Length);
            List<SqlParam> argOrder = new List<SqlParam>();
            argOrder.Add(new SqlParam("@FID", KDDbType.udt_inttable, orderIds));

            List<long> corrIDLists = new List<long>();

            // Orders that share a supplier add the same org id again, because nothing here removes
            // repeats; ids that match no order add nothing.
            using (var rd = DBUtils.ExecuteReader(ctx, sqlOrder, argOrder))
            {
                while (rd.Read())
                {
                    long corrid = Convert.ToInt64(rd["FCORRESPONDORGID"]);
                    corrIDLists.Add(corrid);
                }
            }


            // Empty when none of the ids match an order.
            return corrIDLists;
        }

        /// <summary>
        /// 根据转换规则生成下游单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="args">转换参数</param>
        /// <param name="selectRows">源单选中行</param>
        /// <returns></returns>
        public DynamicObject[] AutoCreateBillByConvertRule(Context ctx, ConvertArgs args, ListSelectedRowCollection selectRows)
        {
            //获取数据
            string ruleKey = args.RuleName;
            string srcFormId = args.SrcFormId;
            string destFormId = args.DestFormId;
            string destDocumentStatus = args.DestDocumentStatus;
            //元数据服务
            IMetaDataService metaService = ServiceHelper.GetService<IMetaDataService>();
            IConvertService convertService = ServiceHelper.GetService<IConvertService>();
            ISaveService saveService = ServiceHelper.GetService<ISaveService>();
            IBusinessDataService dataService = ServiceHelper.GetService<IBusinessDataService>();
            ISetStatusService statusService = ServiceHelper.GetService<ISetStatusService>();
            ISubmitService submitService = ServiceHelper.GetService<ISubmitService>();
            //获取传入规则
            ConvertRuleElement rule = GetRule(ctx, srcFormId, destFormId, ruleKey);
            try
            {
                FormMetadata destMeta = (FormMetadata)metaService.Load(ctx, destFormId, true);
                //获取目标数据
                BusinessInfo destInfo = destMeta.BusinessInfo;
                DynamicObject[] destObjs = null;
                // The push builds destination entities from the selected source rows using the
                // rule; TargetBillTypeId selects the bill type the new bills get.
                var pushArgs = new PushArgs(rule, selectRows.ToArray());
                pushArgs.TargetBillTypeId = args.DestBillTypeId;   
                var option = OperateOption.Create();
                // This flag makes the push check the current user's permissions.
                option.SetVariableValue("ValidatePermission", true);
                ConvertOperationResult r = convertService.Push(ctx, pushArgs, option, true);
                // Only the data entity of each converted bill is kept; these same objects are
                // numbered, drafted, saved, submitted and audited below.
                destObjs = r.TargetDataEntities.Select(p => p.DataEntity).ToArray();
                //生成编码
                Dictionary<string, object> extParams = new Dictionary<string, object>();
                // Bill numbers are assigned before the draft so the stored bills already carry
                // them; these two keys and values are passed to GetBillNo as they are.
                extParams["CodeTime"] = 0;
                extParams["UpdateMaxNum"] = 1;
                dataService.GetBillNo(ctx, destInfo, destObjs, extParams, "");

                // billName is used only in the failure messages below, taken from the destination
                // form's name in the user's locale.
                string billName = "";
                destMeta.BusinessInfo.GetForm().Name.TryGetValue(ctx.UserLocale.LCID, out billName);

                //保存目标单据
                OperateOption saveOption = OperateOption.Create();

                //暂存处理
                IDraftService draftService = ServiceHelper.GetService<IDraftService>();
                //暂存业务操作
                IOperationResult saveResult = draftService.Draft(ctx, destInfo, destObjs, saveOption, "");
                // The draft runs for every requested status. On failure each validation error is
                // logged, and the joined messages become the exception text.
                if (!saveResult.IsSuccess)
                {
                    string saveMsg = WriteLog(ctx, saveResult, ResManager.LoadKDString("暂存", "004090030006499", SubSystemType.SCM), destFormId);
                    throw new KDException("", string.Format(ResManager.LoadKDString("生成{0}失败: {1} ", "004090030006500", SubSystemType.SCM), billName, saveMsg));
                }

                // Status "Z" stops after the draft and returns the drafted objects without saving
                // them.
                if (StringUtils.EqualsIgnoreCase(destDocumentStatus, "Z"))
                {
                    return destObjs;
                }


                //保存业务操作
                saveResult = saveService.Save(ctx, destInfo, destObjs, saveOption, "");
                // With status "P", a failed save is not raised; execution falls through and the
                // drafted objects are returned anyway. Any other status throws on a failed save.
                if ((!saveResult.IsSuccess) && (!StringUtils.EqualsIgnoreCase(destDocumentStatus, "P")))
                {
                    string saveMsg = WriteLog(ctx, saveResult, ResManager.LoadKDString("保存", "005116030001405", SubSystemType.SCM), destFormId);
                    throw new KDException("", string.Format(ResManager.LoadKDString("生成{0}失败: {1} ", "004090030006500", SubSystemType.SCM), billName, saveMsg));
                }
                //生成开立单据成功 且 生成指定为已审核时，提交并审核单据
                if (StringUtils.EqualsIgnoreCase(destDocumentStatus, "C"))
                {
                    // Submit and audit work on primary keys, which the draft and save steps have
                    // filled into each object's "Id".
                    object[] ids = GetDynamicObjectIds(destObjs);
                    saveResult = submitService.Submit(ctx, destInfo, ids, "Submit", saveOption);
                    if (saveResult.IsSuccess)
                    {
                        IAuditService auditService = ServiceHelper.GetService<IAuditService>();
                        // Audit runs only after a successful submit and gets no option object. A
                        // failure in either step is logged and thrown, so a "C" call returns only
                        // when both succeed. Any status other than "Z" or "C" ends after the save.
                        saveResult = auditService.Audit(ctx, destInfo, ids, null);
                        if (!saveResult.IsSuccess)
                        {
                            string saveMsg = WriteLog(ctx, saveResult, ResManager.LoadKDString("审核", "005116030001411", SubSystemType.SCM), destFormId);
                            throw new KDException("", string.Format(ResManager.LoadKDString("生成{0}失败: {1} ", "004090030006500", SubSystemType.SCM), billName, saveMsg));
                        }
                    }
                    else
                    {
                        string saveMsg = WriteLog(ctx, saveResult, ResManager.LoadKDString("提交", "005116030001414", SubSystemType.SCM), destFormId);
                        throw new KDException("", string.Format(ResManager.LoadKDString("生成{0}失败: {1} ", "004090030006500", SubSystemType.SCM), billName, saveMsg));
                    }
                }
                return destObjs;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above, including the KDExceptions built here,
                // leaves the method through this rethrow.
                throw ex;
            }
        }

        /// <summary>
        /// Writes one log record per validation error, tagged with the operation name, the form id
        /// and the background-service environment. Returns the messages joined, each followed by
        /// CRLF, or an empty string when the result holds no validation errors.
        /// </summary>
        private string WriteLog(Context ctx, IOperationResult result, string operation, string formId)
        {
            StringBuilder stb = new StringBuilder();
            //获取日志服务
            ILogService svc = ServiceFactory.GetService<ILogService>(ctx);
            // Only ValidationErrors are read, so failure details held elsewhere in the result
            // appear neither in the log nor in the returned text.
            foreach (ValidationErrorInfo v in result.ValidationErrors)
            {
                var info = new LogObject()
                {
                    Description = v.Message,
                    Environment = Kingdee.BOS.Core.Log.OperatingEnvironment.BackgroundService,
                    OperateName = operation,
                    ObjectTypeId = formId
                };
                stb.Append(v.Message);
                stb.Append("\r\n");
                svc.WriteLog(ctx, info);
            }
            return stb.ToString();
        }

        /// <summary>
        /// 获取某个数据包中所有对象的FID
        /// </summary>
        /// <param name="dylist"></param>
        /// <returns></returns>
        private object[] GetDynamicObjectIds(DynamicObject[] dylist)
        {
            // Output matches the input in length and order. Each "Id" is converted to long and
            // boxed, because the submit and audit services take object[] keys.
            object[] o = new object[dylist.Length];
            for (int t = 0; t < o.Length; t++)
            {
                o[t] = Convert.ToInt64(dylist[t]["Id"]);
            }
            return o;
        }

        /// <summary>
        /// 获取元数据中的转换单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceBill"></param>
        /// <param name="targetBill"></param>
        /// <param name="ruleName"></param>
        /// <returns></returns>
        public ConvertRuleElement GetRule(Context ctx, string sourceBill, string targetBill, string ruleName)
        {
            // The service is closed in the finally block whether the lookup returns or throws.
            IMetaDataService svc = ServiceHelper.GetService<IMetaDataService>();
            try
            {
                var rules = svc.GetConvertRules(ctx, sourceBill, targetBill);
                // A null, empty or blank rule name selects the first rule defined for the
                // source/target pair, or null when none exist.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ruleName))
                {
                    return rules.FirstOrDefault();
                }
                else
                {
                    // Keys are compared after upper-casing both sides with the invariant culture,
                    // so a name "abc" matches a rule key "ABC". Null is returned when nothing
                    // matches.
                    return rules.FirstOrDefault(t => t.Key.ToUpperInvariant() == ruleName.ToUpperInvariant());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 采购组织下相关采购发票(记录价格暂估业务),记录物料最新价格；
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstMaterialIds">物料ID</param>
        /// <param name="lstCrrencyIds">币种</param>
        /// <param name="lstOrgIds">采购组织ID</param>
        /// <returns></returns>
        public DynamicObjectCollection GetPurInvoicePriceLists(Context ctx, List<long> lstMaterialIds, List<long> lstCrrencyIds, List<long> lstOrgIds)
        {
            // Keeps only invoice entries whose material, currency and purchase organization all
            // appear in the given lists, with document status 'C' and cancel status 'A'. Sorting
            // by date, bill number and entry sequence, all descending, puts the newest entry for
            // each material first. Aliases such as FPrice, FTaxPrice, FUnitId and FIsIncludedTax
            // are the column names callers read.
            var sqlsb = string.Format(
                @" select a.FID,b.FMaterialId,a.FSupplierId,a.FPurchaseOrgId,a.FBILLNO,a.FDate,b.FPricecoefficient,c.FAuxPropId,a.FISTAX FIsIncludedTax
,b.FPRICEUNITID FUnitId,a.FCURRENCYID FSettleCurrId,b.FAUXPRICE FPrice,b.FAUXTAXPRICE FTaxPrice,b.FTAXRATE FEntryTaxRate
from T_IV_PURCHASEIC a inner join T_IV_PURCHASEICENTRY b on a.fid=b.fid
inner join T_IV_PURCHASEICENTRY_O c on b.fentryid=c.fentryid
inner join (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FMaterialId, ',', 1)) tmp)d on d.FID = b.FMaterialId
inner join (select /*+ cardinality(tmp1 {1})*/fid from  TABLE(fn_StrSplit(@FCURRENCYID, ',', 1)) tmp1)e on e.FID = a.FCURRENCYID
inner join (select /*+ cardinality(tmp2 {2})*/fid from  TABLE(fn_StrSplit(@FPurchaseOrgId, ',', 1)) tmp2) f on f.FID = a.FPurchaseOrgId
where a.FDOCUMENTSTATUS='C'AND a.FCANCELSTATUS='A'
order by FDate desc, a.FBILLNO desc, b.FSEQ desc; ", lstMaterialIds.Distinct().Count(),
 lstCrrencyIds.Distinct().Count(), lstOrgIds.Distinct().Count());

            // Each list is deduplicated both here and in the hint counts above, so every hint
            // equals the size of the array it describes. An empty list makes its inner join drop
            // every row.
            List<SqlParam> param = new List<SqlParam>();
            param.Add(new SqlParam("@FMaterialId", KDDbType.udt_inttable, lstMaterialIds.Distinct().ToArray()));
            param.Add(new SqlParam("@FCURRENCYID", KDDbType.udt_inttable, lstCrrencyIds.Distinct().ToArray()));
            param.Add(new SqlParam("@FPurchaseOrgId", KDDbType.udt_inttable, lstOrgIds.Distinct().ToArray()));

            return DBUtils.ExecuteDynamicObject(ctx, sqlsb, null, null, CommandType.Text, param.ToArray());
        }


        /// <summary>
        /// 当供应商为空时所有的用到了枚举值SupplyType为空的pur_materialsource
        /// </summary>
        /// <param name="ctx">当前用户</param>
        /// <param name="entryIds">分录ids</param>
        /// <returns></returns>
        public PurReqAllocateSupplierParam GetPurReqAllocateSupplierParam(Context ctx,string entryIds)
        {

            var param = new PurReqAllocateSupplierParam();

            // entryIds is a comma-separated string of requisition entry ids; the piece count after
            // splitting sizes the hint.
            string[] idlist = entryIds.Split(',');
            // Returns the distinct materials on those requisition entries whose purchase settings
            // have fissourcecontrol = '1'.
            string materialsoursql = string.Format(@"select distinct tm.fmaterialid from t_pur_reqentry t
                            inner join t_bd_materialpurchase tm on tm.fmaterialid=t.fmaterialid
                            inner join (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp ) b on t.fentryid=b.fid 
                            where tm.fissourcecontrol='1' ", idlist.Length);
            var param1 = new SqlParam("@FID", DbType.String, idlist); 
            var materialsourobjs = DBUtils.ExecuteDynamicObject(ctx, materialsoursql, null, null, CommandType.Text, param1);

            // If no such material exists, SourceControl is false and SuppliersList is left
            // untouched.
            if (materialsourobjs == null || materialsourobjs.Count == 0)
            {
                param.SourceControl = false;
            }
            else
            {
                param.SourceControl = true;//需要限制
                // Material ids are kept as strings and bound as a string parameter, just as the
                // entry ids were.
                IEnumerable<string> validIdlist = materialsourobjs.Select(p => Convert.ToString(p["fmaterialid"]));//获取物料id集
                string[] materialIds = validIdlist.ToArray();//拿到物料完全
                // Collects the distinct suppliers on catalog entries for those materials, reading
                // only catalogs with document status 'A' and forbid status 'A'.
                string materialCatalog1sql = string.Format(@"SELECT distinct tr.FETYSUPPLIERID FROM T_PUR_CATALOG t
                                        inner join t_pur_catalogentry tr on tr.fid=t.fid
                                        inner join (select /*+ cardinality(tmp {0})*/fid from  TABLE(fn_StrSplit(@FID, ',', 1)) tmp )b on tr.fmaterialid=b.fid 
                                        where t.fdocumentstatus='A' AND t.fforbidstatus='A'", materialIds.Length);
                var param2 = new SqlParam("@FID", DbType.String, materialIds); 
                var materialCatalogObjs = DBUtils.ExecuteDynamicObject(ctx, materialCatalog1sql, null, null, CommandType.Text, param2);
                // Whenever source control applies, 0 is added to SuppliersList ahead of the
                // catalog suppliers, so that list is never empty in this branch even when no
                // catalog matches.
                param.SuppliersList.Add(Convert.ToInt64(0));
                if (materialCatalogObjs != null && materialCatalogObjs.Count > 0)
                {
                    foreach (var item in materialCatalogObjs)
                    {
                        param.SuppliersList.Add(Convert.ToInt64(item["FETYSUPPLIERID"]));
                    }
                }
            }
            return param;

        }

        /// <summary>
        /// 根据供应商共享配置，获取业务操作所使用的供应商主键
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="supplierId">供应商主键</param>
        /// <param name="stockOrgId">当前组织</param>
        public long GetOwnerID(Context ctx, long supplierId, long stockOrgId)
        {
            //判断当前配置
            if (IsSupplierShare(ctx)) { return supplierId; }
            //查询当前组织下对应的供应商
            string sSql = string.Format(@"Select T1.FSUPPLIERID
                                            From T_BD_SUPPLIER T1
                                            Where T1.FMASTERID = (Select T2.FMASTERID From T_BD_SUPPLIER T2 Where T2.FSUPPLIERID = @SUPPLIERID)
                                            And T1.FUSEORGID = @USEORGID ");
            // The query finds the supplier that shares a master id with supplierId and is used by
            // stockOrgId. For example, supplier 100 with master 50, where org 7 uses supplier 120
            // with master 50, gives 120 for org 7. When no row matches, ExecuteScalar returns the
            // 0 default. When IsSupplierShare is true, the id is returned unchanged before this
            // query runs.
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@SUPPLIERID", KDDbType.Int64, supplierId));
            parameters.Add(new SqlParam("@USEORGID", KDDbType.Int64, stockOrgId));
            return DBUtils.ExecuteScalar<long>(ctx, sSql, 0L, parameters.ToArray());
        }

        /// <summary>
        /// 判断是否供应商共享
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        private bool IsSupplierShare(Context ctx)
        {
            // True only when the metadata row for "BD_Supplier" has strategy type 1. A missing row
            // makes ExecuteScalar return its 0 default, which gives false.
            string sSql = @"SELECT 1 FROM T_META_BASEDATATYPE BT WHERE BT.FBASEDATATYPEID = @BaseDataTypeID AND BT.FSTRATEGYTYPE= @StrategyType ";
            List<SqlParam> lstArgs = new List<SqlParam>();
            lstArgs.Add(new SqlParam("@BaseDataTypeID", KDDbType.String, "BD_Supplier"));
            lstArgs.Add(new SqlParam("@StrategyType", KDDbType.Int64, 1L));
            long rsult = DBUtils.ExecuteScalar<long>(ctx, sSql, 0L, lstArgs.ToArray());
            return rsult == 1;
        }

        /// <summary>
        /// Returns the supplier material code, name and supplier from purchase catalogs of purOrgId
        /// for one material. Catalog, catalog status and entry must all pass their status checks,
        /// and the entry must be effective at the current system time. When supId &gt; 0 only that
        /// supplier's entries are returned; 0 or a negative value returns every supplier's entries.
        /// </summary>
        public DynamicObjectCollection GetCatalogSupplierMaterialInfo(Context ctx, long matId, long supId, long purOrgId)
        {
            // The comparison time comes from the time service rather than the local clock, so
            // effective and expiry dates are checked against system time.
            DateTime nowdate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            string str = string.Empty;
            var param = new List<SqlParam>()
            {
                new SqlParam("@matId",KDDbType.Int64,matId)
            };
            if (supId>0)
            {
                str = @"  select b.FSUPMATID,b.FSUPMATNAME,b.FETYSUPPLIERID from t_pur_catalog a
                            inner join t_pur_catalogentry b on a.fid=b.fid
                            where b.fmaterialid=@matId and b.FETYSUPPLIERID=@supId and a.FPURCHASEORGID=@purOrgId 
                            and a.FDOCUMENTSTATUS='A' and a.FFORBIDSTATUS='A' and b.FFORBIDSTATUS='A'
                            and b.FEFFECTIVEDATE<=@nowDate and b.FEXPIRYDATE>=@nowDate  ";
                param.Add(new SqlParam("@supId", KDDbType.Int64, supId));
            }
            else
            {
                str = @"  select b.FSUPMATID,b.FSUPMATNAME,b.FETYSUPPLIERID from t_pur_catalog a
                            inner join t_pur_catalogentry b on a.fid=b.fid
                            where b.fmaterialid=@matId and a.FPURCHASEORGID=@purOrgId 
                            and a.FDOCUMENTSTATUS='A' and a.FFORBIDSTATUS='A' and b.FFORBIDSTATUS='A'
                            and b.FEFFECTIVEDATE<=@nowDate and b.FEXPIRYDATE>=@nowDate  ";
            }
            // Both SQL texts use @purOrgId and @nowDate, so these are added after the branch; only
            // the supplier branch also needs @supId.
            param.Add(new SqlParam("@purOrgId", KDDbType.Int64, purOrgId));
            param.Add(new SqlParam("@nowDate", KDDbType.DateTime, nowdate));
            return DBUtils.ExecuteDynamicObject(ctx, str, null, null, CommandType.Text, param.ToArray());
        }

        /// <summary>
        /// 通过供应商物料编码获取指定供应商 采购组织 物料信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supMat"></param>
        /// <param name="supId"></param>       
        /// <param name="purOrgId"></param>
        /// <param name="matId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetCatalogMaterialInfoBySupMatNumber(Context ctx,
            string supMat, long supId, long purOrgId, long matId)
        {
            // Reverse lookup: from a supplier's own material code, finds the material entries of
            // that supplier in purOrgId's catalogs that are effective now, newest effective date
            // first.
            DateTime nowdate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            string str = @"  select b.FMaterialId,b.FETYSUPPLIERID,b.FSUPMATNAME from t_pur_catalog a
                            inner join t_pur_catalogentry b on a.fid=b.fid
                            where b.FSUPMATID=@supmatnumber and b.FETYSUPPLIERID=@supId and a.FPURCHASEORGID=@purOrgId {0}
                            and a.FDOCUMENTSTATUS='A' and a.FFORBIDSTATUS='A'  and b.FFORBIDSTATUS='A'
                            and b.FEFFECTIVEDATE<=@nowDate and b.FEXPIRYDATE>=@nowDate ORDER BY b.FEFFECTIVEDATE DESC ";
            var param = new List<SqlParam>()
            {
                new SqlParam("@supmatnumber",KDDbType.String,supMat),
                new SqlParam("@supId",KDDbType.Int64,supId),
                new SqlParam("@purOrgId",KDDbType.Int64,purOrgId)
            };
            string materialFilter = string.Empty;
            // A positive matId adds a material filter through the {0} placeholder; otherwise the
            // placeholder is replaced with an empty string and every material with that supplier
            // code is returned.
            if (matId > 0)
            {
                materialFilter = " and b.FMaterialId=@matid ";
                param.Add(new SqlParam("@matid", KDDbType.Int64, matId));
            }

            str = string.Format(str, materialFilter);
            param.Add(new SqlParam("@nowDate", KDDbType.DateTime, nowdate));
            return DBUtils.ExecuteDynamicObject(ctx, str, null, null, CommandType.Text, param.ToArray());
        }


        /// <summary>
        /// 获取物料供应商价目表中能用的数据(Add：t_pur_catalogentry_r.Fminpackagingqty 最小包装数量   t_pur_catalogentry_r.FminbasePackagingQty 最小包装数量基本 )
        /// </summary>
        /// <param name="ctx">当前用户</param>
        /// <param name="purchaseOrgid">采购组织</param>
        /// <param name="lstMaterialIds">物料</param>
        /// <returns></returns>
        public DynamicObjectCollection GetCatalogObjectDataInQuota(Context ctx, long purchaseOrgid, List<long> lstMaterialIds)
        {
            // Maps each given material, through its master id, to the copy used by the purchase
            // organization, then returns that copy's catalog entries that are effective now. The
            // supplier must have forbid status 'A' and document status 'C', and the catalog and
            // entry must pass their status checks. FMaterialId is the id passed in and
            // fcatalogmaterialid is the organization's copy. Rows are sorted by material, quota
            // order ascending and primary-supplier flag descending.
            DateTime nowdate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            // Unlike the invoice query, the list is not deduplicated, so the hint and the bound
            // array both use the raw count.
            var sqlsb = string.Format(
 @"select 

tm.FMaterialId,
tm2.FMATERIALID as fcatalogmaterialid,
ta.FPurchaseOrgId,
te.FEtySupplierId,
te.FPrimarySupPro,
te.FSUPPLYTYPE,
te.FMinOrderQty,
te.FMinBaseOrderQty,
te.FMaxOrderQty,
te.FMaxBaseOrderQty,
tr.FMinpackagingQty,
tr.FMinbasePackagingQty,
te.FQuotaOrder,
te.FUnitID,
te.FAUXPROPID,
te.FQuotaRatio,
te.FSUPMATID,
te.FSUPMATNAME,
tr.FPayCondition,
tr.FSettleTypeId,
TMCD.FPurURNum as FMaterialId_FPurURNum,
TMCD.FPurURNom as FMaterialId_FPurURNom,
TMCD.FQuotaType as FMaterialId_FQuotaType

from T_BD_MATERIAL  tm 
inner join T_BD_MATERIAL tm2 on tm.fmasterid=tm2.fmasterid and tm2.fuseorgid=@purchaseOrgid
inner join T_PUR_CATALOGENTRY te on tm2.FMATERIALID=te.Fmaterialid  and te.FFORBIDSTATUS='A'
inner join T_BD_SUPPLIER TSU on TSU.FSUPPLIERID=te.FEtySupplierId  and TSU.FFORBIDSTATUS='A' and TSU.FDOCUMENTSTATUS='C'
inner join T_PUR_CATALOG ta on ta.fid=te.fid and ta.FPurchaseOrgId=@purchaseOrgid2 and ta.FDOCUMENTSTATUS='A' AND ta.FFORBIDSTATUS='A' 
inner join T_PUR_CATALOGENTRY_R tr on te.fentryid=tr.fentryid
inner join T_BD_MATERIALPURCHASE  TMCD ON TMCD.FMATERIALID=te.FMATERIALID
inner join (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp)b on tm.fmaterialid=b.fid 
where te.FEFFECTIVEDATE<=@nowDate and te.FEXPIRYDATE>=@nowDate 
order by  te.FMaterialId ASC,te.FQuotaOrder ASC, te.FPRIMARYSUPPRO DESC
", lstMaterialIds.Count());

            // The organization id is bound twice because the SQL refers to it under two parameter
            // names.
            var sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@purchaseOrgid", KDDbType.Int64, purchaseOrgid));
            sqlParam.Add(new SqlParam("@purchaseOrgid2", KDDbType.Int64, purchaseOrgid));
            sqlParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstMaterialIds.ToArray()));
            sqlParam.Add(new SqlParam("@nowDate", KDDbType.DateTime, nowdate));

            return DBUtils.ExecuteDynamicObject(ctx, sqlsb, null, null, CommandType.Text, sqlParam.ToArray());
        }

        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId">用户id</param>
        /// <returns></returns>
        public DynamicObjectCollection GetUserById(Context ctx, List<long> userId)
        {
            // Ids are joined with commas straight into the IN list, so [3, 7] becomes "IN(3,7)".
            // No parameters are bound, and every column of the matching user rows is returned.
            string conditions = string.Join(",", userId);
            var sql = string.Format(@"SELECT *  FROM T_SEC_USER WHERE FUSERID IN({0})", conditions);
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text);
        }
    }
}
