/*
 * Partial CreditService members that keep credit track rows in step with downstream bills, read
 * and record credit permission and exception data, and hand bill credit checks and release or
 * close actions to the UpdateCreditAmount business service. UpdateDealSrcTrack first refreshes,
 * per source entry, the track quantity not yet taken downstream. It then calls
 * GetSingleCreditRelation to work out how much of each relation row that quantity covers, and
 * finally assigns, splits or creates track rows and saves them in one batch.
 * GetCreditExcessiveObj, CloseDeliveryNoticeCreditUse and CallBillCreditService each load form
 * metadata, build a service argument and call InitializeContext before asking the service to act.
 * Most remaining methods run a single SQL read or write against the credit tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.DataEntity;

using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App;

using IxbeNo.SCM.Core.CRE;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM;
using IxbeNo.SCM.App;
using IxbeNo.SCM.Common.BusinessEntity.Credit.Update;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.Core.SCM.CRE;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.BusinessEntity;

namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// 更新追溯表中的下游来源
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcset">来源单关系配置</param>
        /// <param name="set">下游单关系配置</param>
        /// <param name="tempTable">下游提交的临时表</param>
        /// <param name="creTrackObjectType">信用追溯表对象类型</param>
        private void UpdateDealSrcTrack(Context ctx, DynamicObject srcset, DynamicObject set, string tempTable, DynamicObjectType creTrackObjectType)
        {
            #region 变量

            // Every column name used below comes from the two configuration rows rather than being
            // fixed. The d-prefixed names come from the downstream configuration and the
            // s-prefixed ones from the source configuration. Each is either inserted into SQL text
            // or used as a DynamicObject property key, so a wrong configuration value surfaces as
            // a SQL or property error.
            string dencid = Convert.ToString(set["FENTRYIDFIELD"]);
            string dPriceField = Convert.ToString(set["FPRICEFIELD"]);
            string dFSRCFORMIDFIELD = Convert.ToString(set["FSRCFORMIDFIELD"]);
            string dFormId = Convert.ToString(set["FBillFormId"]);
            string sencidfield = Convert.ToString(srcset["FENTRYIDFIELD"]);
            string sFormIdfield = Convert.ToString(srcset["FSRCFORMIDFIELD"]);
            // The push field does two jobs: in SQL it filters rows not yet taken (a single blank),
            // and below it is written with the downstream form id to mark a row as taken.
            string sispushfield = Convert.ToString(srcset["FISPUSHFIELD"]);
            //源头单据编码
            string sourceBillFormId = Convert.ToString(srcset["FBillFormId"]);

            #endregion

            #region 第一步，更新信用提交的单据的关系被下游单据引用后对应的基本单位已分配的数量 

            // For every relation row, FSRCBASEUNITQTY becomes the total FBASEUNITQTY of track rows
            // that share its source entry and whose push field is still a single blank, that is,
            // quantity not yet claimed by a downstream bill.
            string strSql = string.Format("UPDATE T_CRE_SRCRELATION SET (FSRCBASEUNITQTY) = (SELECT FBASEUNITQTY FROM \r\n"
                + "(SELECT {0} AS FSRCENTRYID,sum(FBASEUNITQTY) AS FBASEUNITQTY FROM T_CRE_TRACK WHERE {1}= ' ' GROUP BY {0}) T\r\n"
                + "WHERE T_CRE_SRCRELATION.FSRCENTRYID = T.FSRCENTRYID )", sencidfield, sispushfield);
            // Must run before GetSingleCreditRelation, which reads the refreshed FSRCBASEUNITQTY
            // to compute each relation's allocatable quantity.
            DBUtils.Execute(ctx, strSql);
            // Relation rows of the source form, ordered by source entry, each with
            // AllocBaseUnitQty already computed.
            CreditRelation[] singleCerdits = GetSingleCreditRelation(ctx, sourceBillFormId);
            #endregion

            #region 第二步，下游单据提交后需要追溯到的信用数据拿出来进行分配，更新追溯表
            //获取下游单据信用提交的数据
            strSql = string.Format("SELECT FID FROM {0} WHERE {1} <> 0 and {2} = ' ' "
                , tempTable, sencidfield, sispushfield);

            // Only FID is selected; the platform then loads full track objects of
            // creTrackObjectType for those IDs. Rows are limited to those that point to a source
            // entry and are not yet pushed.
            IEnumerable<DynamicObject> resultobjs = DBUtils.ExecuteObjectsById(ctx, strSql, creTrackObjectType);

            // Copied into a List so clones and new rows can be appended and everything saved
            // together at the end.
            List<DynamicObject> results = new List<DynamicObject>();
            foreach (var dy in resultobjs)
            {
                results.Add(dy as DynamicObject);
            }

            foreach (var single in singleCerdits)
            {
                // balance only decides which branch runs; the quantity actually handed out to
                // track rows is thisBalance, the relation's full BaseUnitQty.
                decimal balance = single.AllocBaseUnitQty;
                decimal thisBalance = single.BaseUnitQty;
                long sourceid = single.SrcEntryId;
                long entryid = single.EntryId;
                decimal price = single.Price;

                if (balance > 0)//说明还有可分配余额
                {
                    // Candidates are unpushed track rows of the same source entry. This check
                    // accepts null, empty or whitespace, so clones created below with an empty
                    // push field still qualify for later relations of the same source entry.
                    // ToList fixes the candidate set, so a clone made in this pass is not
                    // revisited in it.
                    List<DynamicObject> currentResults0 = results.Where(p => Convert.ToInt64(p[sencidfield]) == sourceid && ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(p[sispushfield]))).ToList();
                    // lastBalance is the part of this relation's quantity still waiting to be
                    // matched to track rows.
                    decimal lastBalance = thisBalance;
                    if (currentResults0 != null && currentResults0.Count > 0)
                    {
                        foreach (var current0 in currentResults0)
                        {
                            // Stops once the relation's quantity is used up; the subtraction below
                            // can drive lastBalance negative, which also ends the loop on the next
                            // row.
                            if (lastBalance <= 0)
                            {
                                break;
                            }
                            // Read before the row is modified, since a split below overwrites
                            // FBaseUnitQty and the clone needs the original amount.
                            decimal currentBalance0 = Convert.ToDecimal(current0["FBaseUnitQty"]);

                            // Marks the row as taken by this downstream form and links it to the
                            // relation's entry and price. The source form field appends the source
                            // form id and a '|' to its trimmed existing value, while the LAST
                            // field keeps only the latest source form.
                            current0[sispushfield] = dFormId;
                            current0[dFSRCFORMIDFIELD] = current0[sFormIdfield].ToString().Trim() + sourceBillFormId + "|" + "";
                            current0[dencid] = entryid;
                            current0[dPriceField] = price;
                            current0[dFSRCFORMIDFIELD + "LAST"] = sourceBillFormId;

                            // Split case. With lastBalance 6 and a row of 8, the row keeps 6. A
                            // clone carrying the other 2 gets a new FID so it saves as a separate
                            // row, and its push, source form, entry, price and LAST fields are
                            // reset, putting it back into the unpushed pool.
                            if (currentBalance0 > lastBalance)
                            {
                                current0["FBaseUnitQty"] = lastBalance;
                                //生成一条新的数据表所表示的下游记录还是来源单据
                                DynamicObject clone = OrmUtils.Clone(current0, true, true) as DynamicObject;
                                if (clone != null)
                                {
                                    clone["FID"] = SequentialGuid.NewGuid().ToString();
                                    clone["FBaseUnitQty"] = currentBalance0 - lastBalance;
                                    clone[sispushfield] = ""; //其实也不需要赋值上空，最初默认生成的时候就是空
                                    clone[dFSRCFORMIDFIELD] = ""; //同上
                                    clone[dencid] = 0;//下游单据 0
                                    clone[dPriceField] = 0;//下游单据 0
                                    clone[dFSRCFORMIDFIELD + "LAST"] = "";//同上

                                    results.Add(clone);
                                }
                            }

                            // With relation qty 10 and rows of 4 and 8: after the 4-row
                            // lastBalance is 6, the 8-row is split into 6 plus a clone of 2, and
                            // lastBalance becomes -2, so nothing more is assigned.
                            lastBalance = lastBalance - currentBalance0;
                        }
                    }

                    #region 此时已经更新和克隆完 已有的数据行了，然根据新下单的数据
                    // Whatever existing rows could not cover becomes a fresh track row tied to the
                    // relation entry and price; its push and source form fields stay at the type's
                    // defaults. With relation qty 10 and rows of 4 and 3, lastBalance is 3, so a
                    // new row of 3 is added.
                    if (lastBalance > 0)
                    {
                        DynamicObject newRow = new DynamicObject(creTrackObjectType);
                        // New rows need their own sequential GUID key because they are saved
                        // alongside the existing loaded rows.
                        newRow["FID"] = SequentialGuid.NewGuid().ToString();
                        newRow["FBaseUnitQty"] = lastBalance;
                        newRow[dencid] = entryid;
                        newRow[dPriceField] = price;
                        results.Add(newRow);
                    }
                    #endregion

                }
                else//说明没有下游
                {
                    // With nothing allocatable, the whole BaseUnitQty becomes one new track row,
                    // whether or not unpushed rows exist for that source entry.
                    DynamicObject newRow = new DynamicObject(creTrackObjectType);
                    newRow["FID"] = SequentialGuid.NewGuid().ToString();
                    newRow["FBaseUnitQty"] = thisBalance;
                    newRow[dencid] = entryid;
                    newRow[dPriceField] = price;
                    results.Add(newRow);
                }
            }

            //最后，批量提交
            IBusinessDataService service = Kingdee.BOS.App.ServiceHelper.GetService<IBusinessDataService>();
            // A single save writes the modified loaded rows, the clones and the new rows together;
            // null is passed for the save option.
            service.Save(ctx, results.ToArray(), null);

            #endregion
        }

        /// <summary>
        /// 基于单据类型获取其信用关系集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcformId"></param>
        /// <returns></returns>
        private CreditRelation[] GetSingleCreditRelation(Context ctx, string srcformId)
        {
            // Ordering by source entry keeps rows of the same source entry adjacent, which the
            // running total below depends on.
            string strSql = "select * from T_CRE_SRCRELATION where FSrcFormId=@FSrcFormId order by fsrcentryid ";

            // AllocBaseUnitQty starts at 0 and is filled in by the loop below; SumBaseUnitQty is
            // just a copy of FBaseUnitQty.
            var lists = DBUtils.ExecuteEnumerable(ctx, strSql, CommandType.Text, new SqlParam("@FSrcFormId", KDDbType.String, srcformId)).Select(p => new CreditRelation()
            {
                EntryId = DBReaderUtils.GetValue<long>(p, "FEntryId"),
                SrcEntryId = DBReaderUtils.GetValue<long>(p, "FSrcEntryId"),
                SrcFormId = DBReaderUtils.GetValue<string>(p, "FSrcFormId"),
                BaseUnitQty = DBReaderUtils.GetValue<decimal>(p, "FBaseUnitQty"),
                SrcBaseUnitQty = DBReaderUtils.GetValue<decimal>(p, "FSrcBaseUnitQty"),
                AllocBaseUnitQty = 0,
                SumBaseUnitQty = DBReaderUtils.GetValue<decimal>(p, "FBaseUnitQty"),
                Price = DBReaderUtils.GetValue<decimal>(p, "FPrice")
            }).ToArray();
            // srcentryid0 and balance0 carry the previous row's source entry and the running total
            // across iterations.
            long srcentryid0 = 0;
            decimal balance0 = 0;
            for (int i = 0; i < lists.Count(); i++)
            {
                CreditRelation single = lists[i];
                long sourceid = single.SrcEntryId;
                decimal thisBalance = single.BaseUnitQty;
                decimal sumBalance = single.SrcBaseUnitQty;
                // balance0 is the running total of BaseUnitQty within the current source entry; it
                // restarts at this row's quantity when the source entry changes.
                if (sourceid == srcentryid0)
                {
                    balance0 = balance0 + thisBalance;
                }
                else
                {
                    balance0 = thisBalance;
                }
                // Each row gets the part of its quantity that still fits under SrcBaseUnitQty, the
                // unpushed track total refreshed by UpdateDealSrcTrack. With SrcBaseUnitQty 10 and
                // rows of 6, 6, 5, the totals 6, 12, 17 give allocations 6, 6-2=4, and 5-7 clamped
                // to 0.
                if (sumBalance >= balance0)
                {
                    single.AllocBaseUnitQty = thisBalance;
                }
                else
                {
                    // The overshoot of the running total beyond SrcBaseUnitQty is taken off this
                    // row's quantity; a result of zero or below yields 0.
                    decimal allocbalace = thisBalance - (balance0 - sumBalance);
                    if (allocbalace > 0)
                    {
                        single.AllocBaseUnitQty = allocbalace;
                    }
                    else
                    {
                        single.AllocBaseUnitQty = 0;
                    }
                }

                srcentryid0 = sourceid;
            }

            return lists;
        }

        /// <summary>
        ///  根据类型名称，创建类型对象
        /// </summary>
        /// <param name="typeName">DLL.Schema.Type,程序集版本,Cultrue-Neutral... </param>
        /// <returns></returns>
        private object CreateObject(string typeName)
        {
            // A null type from the container raises a localized business exception that names the
            // requested type.
            var type = TypesContainer.GetOrRegister(typeName);
            if (type == null)
            {
                throw new KDBusinessException("", string.Format(ResManager.LoadKDString("对象'{0}'创建失败", "004001030001822", SubSystemType.SCM), typeName));
            }
            // Activator.CreateInstance(Type) needs a public parameterless constructor on the
            // resolved type.
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// 获取信用授权对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DynamicObject GetCrediSpecPermissionObj(Context ctx, long orgId, long userId)
        {
            // Looks up the permission row for an organization and user pair. There is no ORDER BY,
            // so when several rows match, which one comes first is left to the database.
            string strSQL = @"
SELECT fid,FCREATEORGID,fuserid,foveramount,foverdays,fcurrencyid,foverdueamount FROM T_CRE_PRIPERMISSION 
WHERE FCREATEORGID = @orgId
and fuserid=@userId   ";

            List<SqlParam> lstParams = new List<SqlParam>();
            lstParams.Add(new SqlParam("@orgId", KDDbType.Int64, orgId));
            lstParams.Add(new SqlParam("@userId", KDDbType.Int64, userId));

            DynamicObjectCollection dyObj = DBUtils.ExecuteDynamicObject(ctx, strSQL, null, null, CommandType.Text, lstParams.ToArray());
            // No matching row raises a localized business exception rather than returning null.
            if (dyObj != null && dyObj.Count > 0)
            {
                return dyObj[0];
            }
            else
            {
                throw new KDBusinessException("", ResManager.LoadKDString("找不到相应的信用授权对象", "004001030001825", SubSystemType.SCM));
            }
        }

        /// <summary>
        /// 获取信用授权对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lPkId">信用授权ID</param>
        /// <returns>信用授权对象</returns>
        public CreditSpecPermissionObj GetCrediSpecPermissionObj(Context ctx, long lPkId)
        {
            // Unlike the organization and user overload, this one does not throw. An ID with no
            // row yields a CreditSpecPermissionObj with default property values, and if several
            // rows were read, the last one would win.
            string strSql = " SELECT FCREATEORGID,FUSERID,FPASSWORD,FMEMO,FDOCUMENTSTATUS FROM T_CRE_PRIPERMISSION WHERE FID = @FId";

            List<SqlParam> lstParams = new List<SqlParam>();
            lstParams.Add(new SqlParam("@FId", KDDbType.Int64, lPkId));
            CreditSpecPermissionObj dynamicObj = new CreditSpecPermissionObj();
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql, lstParams))
            {
                while (dataReader.Read())
                {
                    dynamicObj.CreateOrgId = Convert.ToInt64(dataReader["FCREATEORGID"]);
                    dynamicObj.UserId = Convert.ToInt64(dataReader["FUSERID"]);
                    dynamicObj.EncryptedPW = Convert.ToString(dataReader["FPASSWORD"]);
                    dynamicObj.Salt = Convert.ToString(dataReader["FMEMO"]);
                    dynamicObj.DocumentStatus = Convert.ToString(dataReader["FDOCUMENTSTATUS"]);

                }
                // Closed explicitly inside the using block; disposal at the end of the block
                // follows anyway.
                dataReader.Close();
            }

            return dynamicObj;
        }

        /// <summary>
        /// 新增信用例外记录
        /// </summary>
        /// <param name="creditExceptionInfo">创建信用例外信息</param>
        /// <param name="operatorId">操作人</param>
        /// <param name="operatDate">操作时间</param>
        /// <param name="operatNote">备注</param>
        public void InsertCreditExceptionInfo(Context context, CreditExceptionInfo creditExceptionInfo, long operatorId,
            DateTime operatDate, string operatNote)
        {
            string strSql = @"
INSERT INTO T_CRE_EXCEPTIONINFO
(
FID,
FORGID,
FDEPTID,
FOBJECTTYPE,
FOBJECTID,
FCONTROLLEVEL,
FBILLFORMID,
FBILLTYPEID,
FBILLNO,
FDATE,
FCURRENCYID,
FOVERAMOUNT,
FOVERDAYS,
FNOTE,
FOPERATOR,
FOPERATDATE,
FOPERATNOTE,
FBILLAMOUNT,
FCREDITAMOUNT,
FPROCESSOR,
FCREDITOVERAMOUNT,
FCREDITOVERDUEAMOUNT,
FCREDITOVERDAYS,
FTMPCREDITAMOUNT
)
VALUES
(
@FID,
@FORGID,
@FDEPTID,
@FOBJECTTYPE,
@FOBJECTID,
@FCONTROLLEVEL,
@FBILLFORMID,
@FBILLTYPEID,
@FBILLNO,
@FDATE,
@FCURRENCYID,
@FOVERAMOUNT,
@FOVERDAYS,
@FNOTE,
@FOPERATOR,
@FOPERATDATE,
@FOPERATNOTE,
@FBILLAMOUNT,
@FCREDITAMOUNT,
@FPROCESSOR,
@FCREDITOVERAMOUNT,
@FCREDITOVERDUEAMOUNT,
@FCREDITOVERDAYS,
@FTMPCREDITAMOUNT
)
";
            // When the processor is 0, the three processor-side over values are recorded as 0
            // whatever the info object holds.
            long lProcessorId = creditExceptionInfo.Processor;
            decimal decOverCreditAmount = lProcessorId == 0 ? 0 : creditExceptionInfo.CreditOverAmount;
            decimal decOverCreditDueAmount = lProcessorId == 0 ? 0 : creditExceptionInfo.CreditOverDueAmount;
            decimal decOverCreditDays = lProcessorId == 0 ? 0 : creditExceptionInfo.CreditOverDays;

            //登记来源
            List<SqlParam> parmas = new List<SqlParam>();
            // Each call inserts a new record keyed by a fresh sequential GUID, so calling twice
            // with the same info stores two records.
            parmas.Add(new SqlParam("@FID", KDDbType.String, SequentialGuid.NewGuid().ToString()));
            parmas.Add(new SqlParam("@FORGID", KDDbType.Int64, creditExceptionInfo.OrgId));
            parmas.Add(new SqlParam("@FDEPTID", KDDbType.Int64, creditExceptionInfo.DeptId));
            parmas.Add(new SqlParam("@FOBJECTTYPE", KDDbType.String, creditExceptionInfo.ObjectType));
            parmas.Add(new SqlParam("@FOBJECTID", KDDbType.Int64, creditExceptionInfo.ObjectId));
            parmas.Add(new SqlParam("@FCONTROLLEVEL", KDDbType.String,creditExceptionInfo.ControlLevel));
            parmas.Add(new SqlParam("@FBILLFORMID", KDDbType.String, creditExceptionInfo.BillFormId));
            parmas.Add(new SqlParam("@FBILLTYPEID", KDDbType.String, creditExceptionInfo.BillTypeId));
            parmas.Add(new SqlParam("@FBILLNO", KDDbType.String, creditExceptionInfo.BillNo));
            parmas.Add(new SqlParam("@FDATE", KDDbType.DateTime, creditExceptionInfo.BillDate));
            parmas.Add(new SqlParam("@FCURRENCYID", KDDbType.Int64, creditExceptionInfo.CurrencyId));
            // Negative over amounts and days are stored as 0; for example, an OverCreditAmount of
            // -50 is written as 0, while 120 is kept.
            parmas.Add(new SqlParam("@FOVERAMOUNT", KDDbType.Decimal, creditExceptionInfo.OverCreditAmount > 0 ? creditExceptionInfo.OverCreditAmount : 0));
            parmas.Add(new SqlParam("@FOVERDAYS", KDDbType.Decimal, creditExceptionInfo.OverDays > 0 ? creditExceptionInfo.OverDays : 0));
            parmas.Add(new SqlParam("@FNOTE", KDDbType.String, creditExceptionInfo.Note));
            parmas.Add(new SqlParam("@FOPERATOR", KDDbType.Int64, operatorId));
            parmas.Add(new SqlParam("@FOPERATDATE", KDDbType.DateTime, operatDate));
            parmas.Add(new SqlParam("@FOPERATNOTE", KDDbType.String, operatNote));
            parmas.Add(new SqlParam("@FBILLAMOUNT", KDDbType.Decimal, creditExceptionInfo.BillAmount));
            parmas.Add(new SqlParam("@FCREDITAMOUNT", KDDbType.Decimal, creditExceptionInfo.CreditAmount));
            parmas.Add(new SqlParam("@FPROCESSOR", KDDbType.Decimal, lProcessorId));
            // The same clamp to 0 applies to the processor-side values, on top of the zeroing when
            // there is no processor.
            parmas.Add(new SqlParam("@FCREDITOVERAMOUNT", KDDbType.Decimal, decOverCreditAmount > 0 ? decOverCreditAmount : 0));
            parmas.Add(new SqlParam("@FCREDITOVERDUEAMOUNT", KDDbType.Decimal, decOverCreditDueAmount > 0 ? decOverCreditDueAmount : 0));
            parmas.Add(new SqlParam("@FCREDITOVERDAYS", KDDbType.Decimal, decOverCreditDays > 0 ? decOverCreditDays : 0));
            parmas.Add(new SqlParam("@FTMPCREDITAMOUNT", KDDbType.Decimal, creditExceptionInfo.TmpCreditAmount));
            DBUtils.Execute(context, strSql, parmas);
        }

        /// <summary>
        /// 服务器端方法，查询是否存在在审批提示额度中使用对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lBillId">单据ID</param>
        /// <returns> True 存在 False不存在</returns>
        public bool PromptUpdateAmount(Context ctx, long lBillId)
        {
            string strSql = "SELECT 1 FROM T_CRE_CUSTARCHIVESENTRY WHERE FCHECKRULEID = @lBillId";

            List<SqlParam> lstParams = new List<SqlParam>();
            lstParams.Add(new SqlParam("@lBillId", KDDbType.Int64, lBillId));
            // ExecuteScalar falls back to 0 when no row exists and each match yields 1, so any
            // archive entry that uses this bill as its check rule gives true.
            int count = DBUtils.ExecuteScalar(ctx, strSql, 0, lstParams.ToArray());
            if (count <= 0)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// 更新用信状态
        /// </summary>
        /// <param name="context"></param>
        /// <param name="creditStatus"></param>
        /// <param name="entryid"></param>
        internal void FreezeObject(Context context, string creditStatus, long entryid)
        {
            // Sets the credit status of a single archive entry; an entry ID with no row changes
            // nothing and raises no error.
            string sql = @"
update t_cre_custarchivesentry set fcreditstatus=@creditStatus
where fentryid=@fentryid";
            List<SqlParam> parmas = new List<SqlParam>();
            parmas.Add(new SqlParam("@creditStatus", KDDbType.String, creditStatus));
            parmas.Add(new SqlParam("@fentryid", KDDbType.Int64, entryid));
            DBUtils.Execute(context, sql, parmas);
        }

        /// <summary>
        /// 取得 信用仓控的标尺字段项
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetObjectTypeItem(Context ctx)
        {
            // Reads the items of one fixed enumeration with captions in the user's locale, ordered
            // by FSEQ, with the LCID formatted into the SQL as a number. Because the caption
            // table's locale condition sits in WHERE, items without a caption in that locale are
            // left out.
            string strSql = string.Format(@"SELECT T0.FENUMID,T0.FVALUE,T1.FCAPTION FROM T_META_FORMENUMITEM T0 LEFT JOIN 
                                        T_META_FORMENUMITEM_L T1 ON T0.FENUMID=T1.FENUMID
                                        WHERE T0.FID= '59f000bb-526c-4146-93a7-898da9fddad1'  AND T1.FLOCALEID={0}   ORDER BY FSEQ ", ctx.UserLocale.LCID);
            return DBUtils.ExecuteDynamicObject(ctx, strSql);
        }

        /// <summary>
        /// 获得信用检查结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据类型</param>
        /// <param name="dataObjs">单据对象集合</param>
        /// <param name="isListCall">是否是列表转下游调用</param>
        /// <returns>单据检查集合</returns>
        public CreditExcessive[] GetCreditExcessiveObj(Context ctx, string formId, DynamicObject[] dataObjs, bool isListCall)
        {
            // The form's credit setting row supplies field keys. They are copied into the service
            // metadata as strings, so the service reads bill values by these keys.
            DynamicObject singleSetting = GetSingleCreditSetting(ctx, formId);

            UpdateCreditBusinessServiceMeta settingObj = new UpdateCreditBusinessServiceMeta();

            settingObj.Amount = Convert.ToString(singleSetting["FAMOUNT"]);
            settingObj.BaseUnitID = Convert.ToString(singleSetting["FBASEUNITID"]);
            settingObj.BaseUnitQty = Convert.ToString(singleSetting["FBASEUNITQTY"]);
            settingObj.BillNo = Convert.ToString(singleSetting["FBILLNO"]);
            settingObj.BillTypeId = Convert.ToString(singleSetting["FBILLTYPEID"]);
            settingObj.CreditCheckResult = "";
            settingObj.CreditDetailsTableName = Convert.ToString(singleSetting["FCREDETAILTABLENAME"]);
            settingObj.CustId = Convert.ToString(singleSetting["FCUSTID"]);
            settingObj.CustItemType = Convert.ToString(singleSetting["FCUSTITEMTYPE"]);
            settingObj.CustItemId = Convert.ToString(singleSetting["FCUSTITEMID"]);
            settingObj.Date = Convert.ToString(singleSetting["FDATE"]);
            settingObj.IsForFilter = Convert.ToString(singleSetting["FFORFILTER"]);
            settingObj.IsForFilterDescription = new LocaleValue("", ctx.UserLocale.LCID);
            // Update and filter flags are true only when the stored value is exactly "1"; anything
            // else, including null, gives false.
            settingObj.IsForUpdate = Convert.ToString(singleSetting["FISFORUPDATE"]) == "1" ? true : false;
            settingObj.IsOppFilter = Convert.ToString(singleSetting["FOPPFILTER"]);
            settingObj.IsOppFilterDescription = new LocaleValue("", ctx.UserLocale.LCID);
            settingObj.IsOppUpdate = Convert.ToString(singleSetting["FISOPPUPDATE"]) == "1" ? true : false;
            settingObj.SaleDeptId = Convert.ToString(singleSetting["FDEPTID"]);
            settingObj.SaleGroupId = Convert.ToString(singleSetting["FSALEGROUPID"]);
            settingObj.SaleOrgId = Convert.ToString(singleSetting["FORGID"]);
            settingObj.SalerId = Convert.ToString(singleSetting["FSALERID"]);
            settingObj.SettleCurrId = Convert.ToString(singleSetting["FCURRENCYID"]);
            settingObj.SrcType = Convert.ToString(singleSetting["FSRCTYPE"]);
            // The update type is fixed to "0" and the check result starts empty on every call,
            // regardless of the setting row.
            settingObj.UpdateType = "0";
            settingObj.Entry = Convert.ToString(singleSetting["FENTRYKEY"]);
            settingObj.BizType = Convert.ToString(singleSetting["FBIZTYPE"]);

            settingObj.UpdatePlugins = Convert.ToString(singleSetting["FSERVICECLASSNAME"]);
            settingObj.RecalPlugins = Convert.ToString(singleSetting["FRECALCLASSNAME"]);
            settingObj.TrackRulePlugins = Convert.ToString(singleSetting["FTRACKRULECLASSNAME"]);

            // Form metadata is loaded by the same formId so the service works against the bill's
            // own BusinessInfo.
            FormMetadata meta = (FormMetadata)ServiceHelper.GetService<IMetaDataService>().Load(ctx, formId);

            AppBusinessService.UpdateCreditAmount updateCTService = new AppBusinessService.UpdateCreditAmount();
            // The same BusinessInfo fills both business info arguments, together with a fresh
            // operate option; InitializeContext must run before the service is asked for results.
            InitializeContextEventArgs e = new InitializeContextEventArgs(ctx,
                meta.BusinessInfo,
                meta.BusinessInfo,
                settingObj,
                OperateOption.Create());
            updateCTService.InitializeContext(e);

            // isListCall is passed through unchanged to the service.
            return updateCTService.GetBillInfoExcessiveObjList(ctx,formId, dataObjs, settingObj, isListCall);
        }

        /// <summary>
        /// 关闭发货通知单的信用占用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="action"></param>
        /// <param name="objId"></param>
        /// <param name="entryId"></param>
        public void CloseDeliveryNoticeCreditUse(Context ctx, string action, object[] objId, List<long> entryId)
        {
            #region 关闭
            //执行之前检查释放还是关闭
            IViewService viewService = ServiceHelper.GetService<IViewService>();
            // Bills are always loaded as delivery notices, whatever form the caller holds, using
            // objId as their primary keys.
            IMetaDataService metaService = ServiceHelper.GetService<IMetaDataService>();
            //source
            FormMetadata source_Meta = (FormMetadata)metaService.Load(ctx, "SAL_DELIVERYNOTICE");
            BusinessInfo source_bInfo = source_Meta.BusinessInfo;
            DynamicObject[] sourceObj = viewService.Load(ctx, objId, source_bInfo.GetDynamicObjectType());
            // Builds the service argument from the loaded bills and the action; its BusinessInfo
            // and FormBusinessService then feed InitializeContext.
            AppBusinessServiceArgs args = GetAppBusinessServiceArgs(ctx, sourceObj, source_bInfo, action);

            AppBusinessService.UpdateCreditAmount updateCreditAmt = new AppBusinessService.UpdateCreditAmount();

            InitializeContextEventArgs eventArgs = new InitializeContextEventArgs(ctx,
                args.BusinessInfo,
                args.BusinessInfo,
                args.FormBusinessService,
                OperateOption.Create());
            updateCreditAmt.InitializeContext(eventArgs);

            // Rows are restricted only for a non-empty entry list, set directly on the service
            // after initialization; otherwise OperatingRow is left untouched.
            if(entryId !=null && entryId.Count>0)
            updateCreditAmt.OperatingRow = entryId;

            // The action runs only when at least one bill ID was given. Archive locking and
            // validation are turned off for this call, and DoActionBatch processes all loaded
            // bills in one pass.
            if (objId.Length > 0)
            {
                updateCreditAmt.IsNeedLockArchive = false;
                updateCreditAmt.IsNeedValidation = false;
                updateCreditAmt.DoActionBatch(args);
            }

            #endregion

        }

        /// <summary>
        /// 调用单据所对应的信用使用动态业务服务（释放、关闭）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据类型</param>
        /// <param name="action">单据动作</param>
        /// <param name="billid">单据Id</param>
        public void CallBillCreditService(Context ctx, string formId, string action, object[] billId, List<long> entryIds)
        {
            IViewService viewService = ServiceHelper.GetService<IViewService>();
            IMetaDataService metaService = ServiceHelper.GetService<IMetaDataService>();

            // Same flow as CloseDeliveryNoticeCreditUse but for any form ID, with entry rows
            // handed to the service differently.
            FormMetadata meta = (FormMetadata)metaService.Load(ctx, formId);
            BusinessInfo bInfo = meta.BusinessInfo;
            DynamicObject[] bills = viewService.Load(ctx, billId, bInfo.GetDynamicObjectType());
            AppBusinessServiceArgs args = GetAppBusinessServiceArgs(ctx, bills, bInfo, action);

            AppBusinessService.UpdateCreditAmount updateCreditAmt = new AppBusinessService.UpdateCreditAmount();

            InitializeContextEventArgs eventArgs = new InitializeContextEventArgs(ctx,
                args.BusinessInfo,
                args.BusinessInfo,
                args.FormBusinessService,
                OperateOption.Create());
            // Entry IDs go into the operate option as the OperationRows variable before
            // InitializeContext, instead of through OperatingRow. This happens only when the list
            // is non-empty and the option exists.
            if ((entryIds != null && entryIds.Count>0) && (!ObjectUtils.IsNullOrEmpty(eventArgs.Option)))
            {
                eventArgs.Option.SetVariableValue("OperationRows", entryIds);
            }
            
            updateCreditAmt.InitializeContext(eventArgs);
            
           
            if (billId.Length > 0)
            {
                updateCreditAmt.IsNeedLockArchive = false;
                updateCreditAmt.IsNeedValidation = false;
                // Besides turning off archive locking and validation, the service is flagged as
                // called from outside before the batch action runs.
                updateCreditAmt.IsCallByExternal = true;
                updateCreditAmt.DoActionBatch(args);
            }
        }       
    }
}
