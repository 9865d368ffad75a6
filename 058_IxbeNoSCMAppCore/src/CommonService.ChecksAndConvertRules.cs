/*
 * Runs pre-checks against the database for a set of stock organizations and builds the arguments
 * for pushing or drawing one bill type into another. Each check joins the organization ids into a
 * comma-separated SQL IN list, runs one query through DBUtils, and returns rows or an id-to-name
 * map. Some checks drop the organization filter when the list is empty, and others return null
 * instead. For push, BuildPushArgs first resolves a conversion rule through GetDefaultConvertRule,
 * then asks GetConvertTargetBillTypeID for the target bill type. That method delegates to one of
 * two private pickers, depending on whether the rule carries a bill type map policy. No state is
 * kept between calls; everything comes from the Context and the arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 公共服务接口
    /// </summary>
    public partial class CommonService : ICommonService
    {
        #region 检查组织是否变更
        /// <summary>
        /// Returns stock documents of the given organizations that are dated after that
        /// organization's latest stock close date. The ids are joined with no emptiness check, so
        /// an empty list leaves the SQL with an empty IN list.
        /// </summary>
        public DynamicObjectCollection CheckOrgChange(Context ctx, List<long> lstOrgIds)
        {
            // Each union branch projects object type, organization, date and bill number, and the
            // column names come from the first branch, so FPRDORGID in the simple pick-material
            // branch lands under FStockOrgId. Transfer-out and transfer-in tables are read twice,
            // once per side's organization, so one transfer can be reported for both
            // organizations. Purchase receipts count only when at least one entry has fstockflag
            // '1'. The final WHERE compares TCD.Fdate with BC.FCLOSEDATE, so organizations with no
            // STK close profile return nothing. For example, with close date D, a bill dated after
            // D is returned and one dated on D is not.
            string sqlChk = string.Format(@"
                                     select FOBJECTTYPEID,FStockOrgId,FDate,fbillno ,FCLOSEDATE,Orgl.Fname as FOrgName from 
                                     (
                                     select FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_STK_ASSEMBLY where FStockOrgId IN ({0})  --#组装拆卸单
                                     union all
                                     select FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_STK_STKTRANSFEROUT where FStockOrgId IN ({0}) --#分布式调出单 出
                                     union all
                                     select FOBJECTTYPEID,FSTOCKINORGID as FStockOrgId,FDate,fbillno from T_STK_STKTRANSFEROUT where FSTOCKINORGID IN ({0}) --#分布式调出单  入
                                     union all
                                      select FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_STK_MISDELIVERY where FStockOrgId IN ({0})   --#其它 出库单  
                                     union all
                                     select FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_STK_MISCELLANEOUS where FStockOrgId IN ({0})   --# 其他入库单
                                      union all
                                      select FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_STK_OEMINSTOCK where FStockOrgId IN ({0})   --# 受托加工材料入库单
                                     union all 
                                      select FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_STK_OEMINSTOCKRTN where FStockOrgId IN ({0})   --# 受托加工退料单
                                     union all 
                                     select FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_STK_STKTRANSFERIN where FStockOrgId IN ({0})   --# 分布式调入
                                      union all 
                                     select FOBJECTTYPEID,FSTOCKOUTORGID as FStockOrgId,FDate,fbillno from T_STK_STKTRANSFERIN where FSTOCKOUTORGID IN ({0})   --# 调入 出
                                       union all 
                                     select FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_STK_STKCOUNTGAIN where FStockOrgId IN ({0})   --# 盘盈单
                                        union all 
                                     select FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_STK_STKCOUNTLOSS where FStockOrgId IN ({0})   --# 盘亏单
                                       union all 
                                     select 'STK_StockConvert' as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_STK_StockConvert where FStockOrgId IN ({0})   --# 库存状态转换单
                                          union all 
                                     select FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_STK_StatusConvert where FStockOrgId IN ({0})   --# 形态转换单
                                          union all 
                                     select FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_STK_LOTADJUST where FStockOrgId IN ({0})   --# 批号调整单
                                       union all 
                                     select FFORMID as  FOBJECTTYPEID,FPRDORGID,FDate,fbillno from T_SP_PICKMTRL where FPRDORGID IN ({0})   --# 简单生产领料单
                                          union all 
                                     select FFORMID as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_SP_RETURNMTRL where FStockOrgId IN ({0})   --# 简单生产退料单
                                          union all 
                                     select FFORMID as  FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_SP_INSTOCK where FStockOrgId IN ({0})   --# 简单生产入库单
                                          union all
                                     select FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_PUR_Receive where FStockOrgId IN ({0}) 
                                             and exists (select 1 from T_PUR_Receiveentry t2 where t2.fid = T_PUR_Receive.fid and t2.fstockflag = '1') 
                                          union all 
                                     select  FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_stk_INSTOCK where FStockOrgId IN ({0})   --# 入库单
                                          union all 
                                     select  FOBJECTTYPEID,FStockOrgId,FDate,fbillno from t_PUR_MRB where FStockOrgId IN ({0})   --# 退料单
                                          union all 
                                     select  FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_SAL_OUTSTOCK where FStockOrgId IN ({0})   --# 销售出库单
                                          union all 
                                     select  FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_SAL_RETURNSTOCK  where FStockOrgId IN ({0})  --# 销售退货单
                                         union all 
                                     select   FFORMID asFOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_PRD_PICKMTRL where FStockOrgId IN ({0})   --# 生产领料单
                                          union all 
                                     select  FFORMID as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_PRD_RETURNMTRL where FStockOrgId IN ({0})   --# 生产退料单
                                         union all 
                                     select   FFORMID as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_PRD_INSTOCK where FStockOrgId IN ({0})   --# 产品入库单
                                          union all 
                                     select FFORMID as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_PRD_FEEDMTRL where FStockOrgId IN ({0})   --# 生产补料单
                                         union all 
                                     select  FFORMID as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_SUB_PICKMTRL where FStockOrgId IN ({0})   --# 委外领料单
                                          union all 
                                     select  FFORMID as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_SUB_RETURNMTRL where FStockOrgId IN ({0})   --# 委外退料单
                                          union all 
                                     select  FFORMID as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_SUB_FEEDMTRL where FStockOrgId IN ({0})   --# 委外补料单
                                          union all
                                     select  FFORMID as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_REM_INSTOCK where FStockOrgId IN ({0})    --#产线库存单据
                                          union all
                                     select  FFORMID as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_REM_OUTSTOCK where FStockOrgId IN ({0})
                                          union all
                                     select  FFORMID as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_REM_PICKMTRL where FStockOrgId IN ({0})
                                          union all
                                     select  FFORMID as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_REM_RETURNMTRL where FStockOrgId IN ({0})
                                          union all
                                     select  FFORMID as FOBJECTTYPEID,FStockOrgId,FDate,fbillno from T_REM_STKTRANSFERIN  where FStockOrgId IN ({0})                                         
                                    )  TCD 
                                    left join
                                    (
                                     SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE from T_STK_CLOSEPROFILE
                                     WHERE FCATEGORY = 'STK'  AND FORGID IN ({0}) group by FORGID)  BC
                                     ON BC.FORGID=TCD.FSTOCKORGID
                                     left join t_Org_Organizations_l Orgl ON Orgl.Forgid=TCD.Fstockorgid and Orgl.Flocaleid={1}
                                    where  TCD.FStockOrgId IN ({0})  and TCD.Fdate>BC.FCLOSEDATE  
                                    ", String.Join<long>(",", lstOrgIds.ToArray()),ctx.UserLocale.LCID);

            // The rows carry FOBJECTTYPEID, FStockOrgId, FDate, fbillno, FCLOSEDATE and FOrgName,
            // where the name is localized by the user's LCID.
            return DBUtils.ExecuteDynamicObject(ctx, sqlChk);
        }
        #endregion


        #region  期初有库存未初始化状态
        /// <summary>
        /// 期初有库存未初始化状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOrgIds"></param>
        /// <returns></returns>
        public Dictionary<long, string> GetOrgInvbal(Context ctx, List<long> lstOrgIds)
        {
            Dictionary<long, string> dicResult = new Dictionary<long, string>(); //<库存组织ID，库存组织名称>
            // An empty list gives an empty string here, and the query below then checks every
            // organization.
            string strOrgIDs = String.Join<long>(",", lstOrgIds.ToArray());
            StringBuilder sbSQL = new StringBuilder();

            // The format arguments are {0} the locale, {1} an optional WHERE inside the
            // per-organization MAX(FBALDATE) subquery, and {2} an optional prefix on the outer
            // WHERE. Only balance rows on an organization's latest balance date are looked at. An
            // organization qualifies if any of those rows has a nonzero base or secondary end
            // quantity. For example, if org 100's latest-date rows have FBASEENDQTY 0 and 5, org
            // 100 is returned; if all are 0 in both quantities, it is not.
            sbSQL.AppendFormat(@" SELECT    Org.FORGID ,
                                            Orgl.FNAME
                                    FROM    T_ORG_ORGANIZATIONS Org
                                            LEFT JOIN T_ORG_ORGANIZATIONS_L Orgl ON Orgl.FORGID = Org.FORGID
                                                                                    AND Orgl.FLOCALEID = {0}
                                    WHERE  {2} Org.FORGID IN (
                                            SELECT DISTINCT
                                                    TV.FSTOCKORGID
                                            FROM    T_STK_INVBAL TV
                                                    INNER JOIN ( SELECT FSTOCKORGID ,
                                                                        MAX(FBALDATE) AS FBALDATE
                                                                    FROM   T_STK_INVBAL {1}
                                                                    GROUP BY FSTOCKORGID
                                                                ) INV ON INV.FSTOCKORGID = TV.FSTOCKORGID
                                                                        AND INV.FBALDATE = TV.FBALDATE
                                            WHERE   TV.FBASEENDQTY <> 0
                                                    OR TV.FSECENDQTY <> 0 ) ", ctx.UserLocale.LCID, string.IsNullOrWhiteSpace(strOrgIDs) ? " " : string.Format(" WHERE FSTOCKORGID IN ({0})", strOrgIDs) ,string.IsNullOrWhiteSpace(strOrgIDs) ? " ":string.Format(" Org.FORGID IN ({0}) AND ",strOrgIDs));

            // The using block disposes the reader even if a conversion below throws.
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sbSQL.ToString()))
            {
                while (dr.Read())
                {
                    long lOrgId = Convert.ToInt64(dr["FORGID"]);
                    // Keeps only the first name per organization id, so duplicate rows cannot make
                    // Add throw.
                    if (!dicResult.ContainsKey(lOrgId))
                    {
                        dicResult.Add(lOrgId, Convert.ToString(dr["FNAME"]));
                    }

                }
            }
            // An empty dictionary means no organization has nonzero quantities on its latest
            // balance date.
            return dicResult;
        }

        #endregion

        #region 检查关联类调出库存状态与入库库存状态不一致
        /// <summary>
        /// 检查关联类调出库存状态与入库库存状态不一致
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOrgIds"></param>
        /// <returns></returns>
        public DynamicObjectCollection CheckTranferOutQty(Context ctx, List<long> lstOrgIds)
        {
            // With an empty list no organization filter is appended, so audited transfer-outs of
            // all organizations are checked.
            string strOrgIDs = String.Join<long>(",", lstOrgIds.ToArray());
            StringBuilder sbSQL = new StringBuilder();
            // Selects audited (FDOCUMENTSTATUS 'C') transfer-outs with FISGENFORIOS '0' where an
            // entry's base quantity is not fully covered by joined quantity plus joined loss
            // quantity. For example, base 10, joined 7 and loss 2 gives 10 != 9, so the bill is
            // listed. There is no DISTINCT, so a bill with several mismatched entries appears once
            // per entry.
            sbSQL.AppendFormat(@"                                         
                                    select V.FSTOCKORGID,V.FBILLNO,V.FOBJECTTYPEID,Orgl.FName AS FORGNAME  from T_STK_STKTRANSFEROUTENTRY U
                                    inner join T_STK_STKTRANSFEROUT V ON V.FID=U.FID 
                                    inner join T_STK_STKTRANSFEROUTENTRY_R  R ON R.FENTRYID=U.FENTRYID
                                    inner join T_STK_STKTRANSFEROUTENTRY_T T ON T.FENTRYID=U.FENTRYID
                                    left join t_Org_Organizations_l Orgl ON Orgl.Forgid=V.Fstockorgid and Orgl.Flocaleid={0}
                                    where  U.FBaseQty!=R.FBASEJOINQTY+T.FBASEJOINLOSSQTY and V.FDOCUMENTSTATUS='C' and V.FISGENFORIOS = '0' ",ctx.UserLocale.LCID);

            if (!string.IsNullOrWhiteSpace(strOrgIDs))
            {
                // The filter is appended after the fixed WHERE clause, so it narrows the result
                // with AND.
                sbSQL.AppendFormat("  AND   FStockOrgId IN ({0}) ", strOrgIDs);
            }
            return DBUtils.ExecuteDynamicObject(ctx, sbSQL.ToString());
        } 
        #endregion

        #region 检查无效的委外BOM

        /// <summary>
        /// 检查无效的委外BOM
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOrgIds"></param>
        /// <returns></returns>
        public DynamicObjectCollection CheckOutSourceBom(Context ctx, List<long> lstOrgIds)
        {
            // Unlike the transfer check, an empty list makes this method return null rather than
            // run an unfiltered query, so callers must handle null.
            string strOrgIDs = String.Join<long>(",", lstOrgIds.ToArray());
            StringBuilder sbSQL = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(strOrgIDs))
            {
                // Lists subcontract request orders whose entry status is '1' to '5' and whose
                // cancel status is 'A', when one of their entries has a subcontract PPBOM
                // component supplied by one of the given organizations. FSEQ is the request entry
                // sequence taken from the PPBOM. DISTINCT collapses several matching components of
                // the same entry into one row. The organization name is left joined, so rows
                // without a name in the user's locale are still returned.
                sbSQL.AppendFormat(@"                                            
                                    select distinct VM.Fbillno,VM.Fformid AS FOBJECTTYPEID,PB.FSUBREQENTRYSEQ FSEQ,Orgl.Fname AS FOrgName from T_SUB_REQORDERENTRY UA
                                    inner join T_SUB_REQORDER  VM ON VM.Fid=UA.Fid
                                    inner join (
                                    select V.FSUBREQENTRYID,PC.Fsupplyorg,V.FSUBREQENTRYSEQ from T_SUB_PPBOMENTRY_C PC
                                    left join T_SUB_PPBOM V ON V.Fid=PC.Fid where PC.Fsupplyorg  IN ({0})
                                    ) PB ON PB.FSUBREQENTRYID=UA.Fentryid
                                    left join  t_Org_Organizations_l Orgl ON Orgl.Forgid=PB.Fsupplyorg  and Orgl.Flocaleid={1}
                                    where UA.Fstatus IN('1','2','3','4','5') and VM.Fcancelstatus='A'", strOrgIDs, ctx.UserLocale.LCID);

                return DBUtils.ExecuteDynamicObject(ctx, sbSQL.ToString());
            }
            return null;
        }
        #endregion

        #region 检查无效的生产BOM
        /// <summary>
        /// 检查无效的生产BOM
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOrgIds"></param>
        /// <returns></returns>
        public DynamicObjectCollection CheckProduceBOM(Context ctx, List<long> lstOrgIds)
        {
            // An empty organization list returns null here as well, without querying.
            string strOrgIDs = String.Join<long>(",", lstOrgIds.ToArray());
            StringBuilder sbSQL = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(strOrgIDs))
            {
                // Same shape as the subcontract check, run against production orders and
                // production PPBOMs. The organization name is inner joined here, so a supplying
                // organization with no name in the user's locale drops the row.
                sbSQL.AppendFormat(@"                                            
                                select distinct VM.Fbillno,VM.Fformid AS FOBJECTTYPEID,PB.FMOENTRYSEQ AS FSEQ,Orgl.Fname AS FOrgName from T_PRD_MOENTRY_A UA
                                inner join T_PRD_MO  VM ON VM.Fid=UA.Fid
                                inner join (
                                select V.FMOENTRYID,PC.Fsupplyorg,V.FMOENTRYSEQ from T_PRD_PPBOMENTRY_C PC
                                left join T_PRD_PPBOM V ON V.Fid=PC.Fid where PC.Fsupplyorg  IN ({0})
                                ) PB ON PB.Fmoentryid=UA.Fentryid
                                inner join  t_Org_Organizations_l Orgl ON Orgl.Forgid=PB.Fsupplyorg   and Orgl.Flocaleid={1}
                                where UA.Fstatus IN('1','2','3','4','5') and VM.Fcancelstatus='A'", strOrgIDs, ctx.UserLocale.LCID);

                return DBUtils.ExecuteDynamicObject(ctx, sbSQL.ToString());
            }
            return null;
        }
        #endregion

        #region 查找默认规则

        /// <summary>
        /// 查找默认规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceBill"></param>
        /// <param name="targetBill"></param>
        /// <param name="ruleKey"></param>
        /// <returns></returns>
        public ConvertRuleElement GetDefaultConvertRule(Context ctx, string sourceBill, string targetBill, string ruleKey = "")
        {
            // The service is released in the finally block below, on every path out of this
            // method.
            IMetaDataService serviceIMetaDataService = ServiceHelper.GetService<IMetaDataService>();
            try
            {
                // Loads all conversion rules defined from sourceBill to targetBill.
                var convertRules = serviceIMetaDataService.GetConvertRules(ctx, sourceBill, targetBill);
                if (convertRules.Count == 0)
                {
                    // No rule exists for this pair; BuildPushArgs and BulidDrawArgs then pass a
                    // null rule on.
                    return null;
                }

                // With no key, this picks the rule flagged IsDefault, or the first rule if none is
                // flagged. With a key, it picks the first rule whose Key or Id matches ignoring
                // case, and gives null if none matches. For example, with rules A and B(default)
                // and an empty key, B is returned; with key "a", A is returned.
                return ObjectUtils.IsNullOrEmptyOrWhiteSpace(ruleKey)
                    ? convertRules.FirstOrDefault(f => f.IsDefault == true) == null ? convertRules[0] : convertRules.FirstOrDefault(f => f.IsDefault == true)
                    : convertRules.FirstOrDefault(t => StringUtils.EqualsIgnoreCase(t.Key, ruleKey) || StringUtils.EqualsIgnoreCase(t.Id, ruleKey));
            }
            catch (Exception ex)
            {
                // Any failure from the metadata service goes back to the caller after the service
                // has been closed.
                throw ex;
            }
            finally
            {
                //关闭元数据服务
                ServiceFactory.CloseService(serviceIMetaDataService);
            }
        }

        #endregion

        #region 获取业务规则的单据类型
        /// <summary>
        /// 获取业务规则的单据类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceBill"></param>
        /// <param name="targetBill"></param>
        /// <param name="selectRows"></param>
        /// <param name="rule"></param>
        /// <returns></returns>
        public string GetConvertTargetBillTypeID(Context ctx, string sourceBill, string targetBill, ListSelectedRow[] selectRows, ConvertRuleElement rule)
        {
            string billTypeID = "";
            // Returns an empty string when rows, bill names or the rule are missing. BuildPushArgs
            // relies on this when GetDefaultConvertRule found no rule.
            if (selectRows == null || selectRows.Length < 1 || ObjectUtils.IsNullOrEmptyOrWhiteSpace(sourceBill) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(targetBill) || rule == null)
            {
                return "";
            }
            var firstRow = selectRows.FirstOrDefault();

            // Only the first selected row's bill type is used, so all rows are treated as having
            // that source bill type.
            string srcBillTypeId = firstRow.BillTypeID;

            IMetaDataService serviceIMetaDataService = ServiceHelper.GetService<IMetaDataService>();

            // Loads the target form's metadata to reach its bill type field and that field's list
            // of bill types.
            FormMetadata targetFormMeta = serviceIMetaDataService.Load(ctx, targetBill, true) as FormMetadata;

            var formFields = targetFormMeta.BusinessInfo.GetFieldList();

            // The first BillTypeField on the target form decides the choice. A form without one
            // yields an empty bill type.
            Field field = formFields.FirstOrDefault(item => item is BillTypeField);

            if (field == null)
            {
                return "";
            }

            BillTypeField billTypeField = field as BillTypeField;

            // Only the first BillTypeMapPolicyElement in the rule's policies is consulted.
            var billTypeMapPolicy = rule.Policies.FirstOrDefault(item => item is BillTypeMapPolicyElement) as BillTypeMapPolicyElement;//这其实是一个元素

            if (billTypeMapPolicy == null)
            {
                // With no mapping policy, any of the target's bill types may be chosen, so no
                // exclusion list is passed.
                billTypeID = GetBillTypeEnumListWithOutPolicy(billTypeField, null);
            }
            else
            {
                billTypeID = GetBillTypeEnumListWithPolicy(rule, billTypeField, billTypeMapPolicy, srcBillTypeId);
            }



            return billTypeID;

        }
        #endregion

        /// <summary>
        /// Builds push arguments from the resolved rule and the selected rows. The target bill type
        /// is set only for push, and is an empty string when it cannot be determined.
        /// </summary>
        public PushArgs BuildPushArgs(Context ctx, IxbeNo.SCM.Core.SAL.AutoPushDrawArgs autoPushDrawArgs)
        {
            ConvertRuleElement rule = GetDefaultConvertRule(ctx, autoPushDrawArgs.SourceBill, autoPushDrawArgs.TargetBill, autoPushDrawArgs.RuleKey);

            PushArgs pushArgs = new PushArgs(rule, autoPushDrawArgs.SelectRows);

            pushArgs.TargetBillTypeId = GetConvertTargetBillTypeID(ctx, autoPushDrawArgs.SourceBill,
              autoPushDrawArgs.TargetBill, autoPushDrawArgs.SelectRows, rule);
            return pushArgs;
        }

        /// <summary>
        /// Builds draw arguments from the same rule lookup, the target bill's data object and the
        /// selected source rows. No target bill type is resolved here.
        /// </summary>
        public DrawArgs BulidDrawArgs(Context ctx, IxbeNo.SCM.Core.SAL.AutoPushDrawArgs autoPushDrawArgs)
        {
            ConvertRuleElement rule = GetDefaultConvertRule(ctx, autoPushDrawArgs.SourceBill, autoPushDrawArgs.TargetBill, autoPushDrawArgs.RuleKey);

            return new DrawArgs(rule, autoPushDrawArgs.DyTargetDataObject, autoPushDrawArgs.SelectRows);
        }

        /// <summary>
        /// 从单据类型字段中，取出可选单据类型（按顺序规则取）
        /// </summary>
        /// <param name="billTypeField">目标单单据头上单据类型属性元素，包含需要取值的单据类型附加属性的元素</param>
        /// <param name="cannotSelectedTypes">不能选择的目标单据类型集合</param>
        /// <returns></returns>
        private string GetBillTypeEnumListWithOutPolicy(BillTypeField billTypeField, List<string> cannotSelectedTypes)
        {
            // Walks the field's non-null bill types in sorted order, skipping excluded ids. It
            // keeps the first allowed id as a fallback and stops at the first allowed one flagged
            // IsDefault. For example, with types A, B(default) and C and nothing excluded, it
            // returns B; with no default, it returns A; if all are excluded, it returns an empty
            // string.
            string billTypeID = string.Empty;
            if (cannotSelectedTypes == null)
            {
                // Treats a null exclusion list as excluding nothing, so Contains below needs no
                // null check.
                cannotSelectedTypes = new List<string>();
            }

            foreach (DynamicObject item in billTypeField.BillTypeInfo.Where(bov => bov != null).OrderBy((bov) => { return bov; }).ToArray())
            {
                if (item != null)
                {
                    //当前的单据类型
                    string ID = item["Id"] as string;
                    if (!cannotSelectedTypes.Contains(ID))
                    {
                        // Set only once, so the fallback stays the first allowed type even when
                        // later types are not default.
                        if (string.IsNullOrWhiteSpace(billTypeID))
                        {
                            billTypeID = item["Id"] as string;
                        }
                        bool IsDefault = Convert.ToBoolean(item["IsDefault"]);
                        if (IsDefault)
                        {
                            billTypeID = item["Id"] as string;
                            break;
                        }
                    }
                }
            }


            return billTypeID;
        }

        /// <summary>
        /// 基于单据类型映射策略的选择单据类型，源单单据类型确定的前提下，返回目标单可选的单据类型
        /// </summary>
        /// <param name="rule">业务规则</param>
        /// <param name="billTypeField">业务规则目标单据的单据类型字段，决定了要返回的目标单</param>
        /// <param name="billTypeMapPolicy">业务规则的单据映射策略元素</param>
        /// <param name="srcBillTypeId">源单单据类型</param>
        /// <returns>返回的可选目标单的单据类型</returns>
        private string GetBillTypeEnumListWithPolicy(ConvertRuleElement rule, BillTypeField billTypeField, BillTypeMapPolicyElement billTypeMapPolicy, string srcBillTypeId)
        {
            //获取的目标单的ID
            string billTypeID = string.Empty;

            #region 取出满足条件的目标单单据类型映射
            List<BillTypeMapElement> billTypeMapList = new List<BillTypeMapElement>();
            bool cannotConvert = false;
            bool isNotConvert = false;

            List<string> cannotSelectedTypes = null;

            // The policy returns the mappings allowed for this source bill type, plus flags and
            // the target types that must not be chosen.
            billTypeMapList = billTypeMapPolicy.GetCanPushBillTypeMap(srcBillTypeId, out cannotConvert, out isNotConvert, out cannotSelectedTypes);

            // The policy forbids conversion for this source type, so no target bill type is
            // returned.
            if (isNotConvert)
            {
                return billTypeID;
            }

            // If the source type cannot be converted by mapping, or nothing is mapped, this falls
            // back to the unmapped choice, still skipping the types the policy forbade.
            if (cannotConvert || billTypeMapList.Count == 0)
            {
                #region 检查责任将该源单单据类型映射到目标单单据类型
                //取单据头上，不在cannotSelectedTyeps的顺序值结合
                billTypeID = GetBillTypeEnumListWithOutPolicy(billTypeField, cannotSelectedTypes);
                #endregion

                return billTypeID;
            }

            // Target bill type ids that the policy maps this source type to; only these are
            // candidates below.
            var srcMappings = billTypeMapList.Select(item => item.BillTypeKey).ToList<string>();
            #endregion

            //取目标单单据类型字段中的所有单据类型，然后根据策略的映射关系过滤可选的目标单据类型
            foreach (DynamicObject bov in billTypeField.BillTypeInfo.Where(bov => bov != null).OrderBy((bov) => { return bov; }).ToArray())
            {
                if (bov != null)
                {
                    //单据类型 ID
                    string ID = bov["Id"] as string;
                    // Uses the same first-or-default rule as the unmapped picker, limited to
                    // mapped, non-forbidden ids. For example, with mappings X and Y and field
                    // types W(default), X and Y(default), W is skipped, X is kept as the fallback,
                    // and Y is returned.
                    if (srcMappings.Contains(ID) && !cannotSelectedTypes.Contains(ID))
                    {
                        #region  去顺序值最小的，一般情况下，列表里的单据类型是按照顺序值进行排序的，省略了一次循环查找顺序值最小
                        if (string.IsNullOrWhiteSpace(billTypeID))
                        {
                            billTypeID = bov["Id"] as string;
                        }
                        #endregion
                        //取默认
                        bool IsDefault = Convert.ToBoolean(bov["IsDefault"]);
                        if (IsDefault)
                        {
                            billTypeID = bov["Id"] as string;
                            break;
                        }
                    }
                }
            }

            return billTypeID;
        }

        /// <summary>
        /// 检查无效的档案的客户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOrgIds"></param>
        /// <returns></returns>
        public DynamicObjectCollection CheckArchivesOrg(Context ctx, List<long> lstOrgIds)
        {
            
            // An empty list is not handled here, so the SQL then contains an empty IN list.
            string strOrgIDs = String.Join<long>(",", lstOrgIds.ToArray());
            // Returns customer archive rows of the given organizations. The condition on
            // TORGOL.FLOCALEID sits in the WHERE clause, so archives of an organization with no
            // name in the user's locale are not returned, even though the join is a left join.
            string sqlChk = string.Format(@"SELECT TCREC.FORGID,TCREC.FNUMBER,TORGOL.FNAME FROM T_CRE_CUSTARCHIVES TCREC
                                          left JOIN T_ORG_ORGANIZATIONS_L TORGOL ON TORGOL.FORGID = TCREC.FORGID
                                          WHERE TCREC.FORGID IN ({0}) AND TORGOL.FLOCALEID = {1}",strOrgIDs, ctx.UserLocale.LCID);
            // Each row carries FORGID, the archive FNUMBER and the localized organization FNAME.
            return DBUtils.ExecuteDynamicObject(ctx, sqlChk);
        }
    }
}
