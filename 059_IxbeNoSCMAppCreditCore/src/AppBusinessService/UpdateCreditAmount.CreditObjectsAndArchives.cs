/*
 * Builds and reads the credit-control temporary tables for the bill currently being processed.
 * Helper methods turn system parameters and collected ID lists into SQL IN-list text. The insert
 * methods then copy approved customer credit archive entries, joined with their check rule
 * entries, into the archive temp table, narrowed to the bill form, bill types, customers,
 * salesmen, groups, departments or organizations in the instance lists.
 * GetCreditObjectAndCheckRule fills that table and reads it back. GetCreditCheckInfo then has
 * CreditService, or the optimized routines, fill in occupancy and overdue figures before reading
 * the archive tables again, so it expects the archive temp table to be filled first.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using IxbeNo.SCM.Core.CRE;
using IxbeNo.SCM.Contracts;
namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    public partial class UpdateCreditAmount : AbstractAppBusinessService
    {
        #region 重函数
        /// <summary>
        /// 获取物料ID
        /// </summary>
        /// <param name="lstBillInfo"></param>
        /// <returns></returns>
        private List<long> GetBillMaterialEntryIdList(List<UpdateCredit.BillCreditInfo> lstBillInfo)
        {
            // Collects the "Id" of every amount entry row from bills that have credit control
            // activated. The list may hold duplicates; InsertMaterialCreArchivesData applies
            // Distinct before using it.
            var billMaterialEntryId = new List<long>();
            DynamicObject dbRow;
            foreach (var itemInfo in lstBillInfo)
            {
                // A bill is skipped unless it is activated and its AmountDataEntry is neither null
                // nor empty, so an empty input list or all-inactive bills give an empty list.
                if (itemInfo.IsActivationCreditBill && !itemInfo.AmountDataEntry.IsNullOrEmpty() && itemInfo.AmountDataEntry.Count() > 0)
                {   //如果启用信控
                    foreach (var item in itemInfo.AmountDataEntry)
                    {
                        dbRow = item.DataEntity;
                        // Convert.ToInt64 returns 0 for a null Id and throws if the value cannot
                        // be converted to a number.
                        billMaterialEntryId.Add(Convert.ToInt64(dbRow["Id"]));
                    }
                }
            }
            return billMaterialEntryId;
        }
        /// <summary>
        /// 获取单据依据的信控对象
        /// </summary>
        /// <returns></returns>
        private string GetCtrlScopeConditionSql()
        {
            // Builds an IN-list of control scope codes from the creditSysParam flags. The
            // organization flag adds '3', the legal person flag adds '2' and the group flag adds
            // '1'.
            var strSql = new System.Text.StringBuilder();

            // The '-' placeholder keeps the list valid when no flag is set. With only the
            // organization and group flags on, the result is "( '-'  ,'3' ,'1' )".
            strSql.Append("( '-' ");
            if (creditSysParam.CtrlScopeOrg)
            {
                strSql.Append(string.Format(" ,'{0}'", "3"));
            }
            if (creditSysParam.CtrlScopeArtificialPerson)
            {
                strSql.Append(string.Format(" ,'{0}'", "2"));
            }
            if (creditSysParam.CtrlScopeGroup)
            {
                strSql.Append(string.Format(" ,'{0}'", "1"));
            }
            strSql.Append(" )");
            return strSql.ToString();

        }

        /// <summary>
        /// 获取信控对象
        /// </summary>
        /// <returns></returns>
        private string GetCreObjectConditionSql()
        {
            var strSql = new System.Text.StringBuilder();

            // Builds the same kind of list from the control object flags, using form IDs as
            // values. With only the customer and salesman flags on, the result is "( '-'
            // ,'BD_Customer' ,'BD_Saler' )".
            strSql.Append("( '-' ");
            if (creditSysParam.CtrlObjectCustomer)
            {
                strSql.Append(string.Format(" ,'{0}'", "BD_Customer"));
            }
            if (creditSysParam.CtrlObjectGroupCustomer)
            {
                strSql.Append(string.Format(" ,'{0}'", "BD_GroupCustomer"));
            }
            if (creditSysParam.CtrlObjectSaler)
            {
                strSql.Append(string.Format(" ,'{0}'", "BD_Saler"));
            }
            if (creditSysParam.CtrlObjectSaleGroup)
            {
                strSql.Append(string.Format(" ,'{0}'", "BD_SaleGroup"));
            }
            if (creditSysParam.CtrlObjectSaleDept)
            {
                strSql.Append(string.Format(" ,'{0}'", "BD_Department"));
            }
            if (creditSysParam.CtrlObjectSaleOrg)
            {
                strSql.Append(string.Format(" ,'{0}'", "ORG_Organizations"));
            }
            strSql.Append(" )");

            return strSql.ToString();
        }

        /// <summary>
        /// 重新加载数据实体包
        /// </summary>
        /// <returns></returns>
        private DynamicObject[] ReLoadData()
        {
            // Stays null when ExtendedDataEntitys is empty, so callers must handle a null result.
            DynamicObject[] billObjPackArr = null;
            //把根据程序逻辑变化的数据再加载一次
            IViewService viewService = Kingdee.BOS.App.ServiceHelper.GetService<IViewService>();
            List<object> lstBillIds = new List<object>();
            // Collects the primary key of each extended data entity in the order given.
            for (int i = 0; i < ExtendedDataEntitys.Count(); i++)
            {
                var extPair = ExtendedDataEntitys[i];
                lstBillIds.Add(extPair["Id"]);
            }
            if (lstBillIds.Count > 0)
            {
                object[] billIdArr = lstBillIds.ToArray();
                // Reloads the bills from the database using the full business info type. This
                // returns their stored state after earlier steps have changed data, instead of the
                // in-memory packages.
                billObjPackArr = viewService.Load(this.Context, billIdArr,
                    this.FullBusinessInfo.GetDynamicObjectType());
            }
            return billObjPackArr;
        }

        /// <summary>
        /// 获取信控对象对应的检查规则
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billFormId">单据Id</param>
        /// <param name="byOper">是否优化模式</param>
        /// <returns></returns>
        private DynamicObjectCollection GetCreditObjectAndCheckRule(Context ctx,
            string billFormId, bool byOper)
        {
            //插入信控档案记录
            this.InsertCreditArchivesDataToTmpTable(ctx, creditArcheiveTmpTable, billFormId, byOper);
            // Ordering by FOBJECTTYPE groups the rows by credit object type, and callers can walk
            // them in that grouping.
            string querySql = "select * from " + creditArcheiveTmpTable + " order by FOBJECTTYPE";
            return DBUtils.ExecuteDynamicObject(ctx, querySql, null, null, CommandType.Text);
        }

        /// <summary>
        /// 获取检查结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        private DynamicObjectCollection GetCreditCheckInfo(Context ctx)
        {
            // GetCreditCheckInfo needs creditArcheiveTmpTable to be filled already, because the
            // dimension insert and every update below read from it.
            CreditService creSrv = new CreditService();
            //插入维度本国币和外币
            creSrv.InsertDistinctDimension(ctx, this.tempDimensionTable, this.creditArcheiveTmpTable, false);

            UpdateCreditArgs creArgs = new UpdateCreditArgs();

     
            // The args carry this instance's temp table names, so CreditService reads and writes
            // the same tables this class filled.
            creArgs.creditARTmpTable = this.creditARTmpTable;
            creArgs.creditArcheiveTmpTable = this.creditArcheiveTmpTable;
            creArgs.dimensionTmpTable = this.tempDimensionTable;
            IxbeNo.SCM.Contracts.ICommonService comSrv = ServiceHelper.GetService<IxbeNo.SCM.Contracts.ICommonService>();
            // The default account system ID comes from the common service and is passed on in the
            // args for the update routines.
            long defaultAccountSystemId = comSrv.GetDefaultAccountSystemID(ctx);
            creArgs.defaultAccountSystemId = defaultAccountSystemId;

            // SetUpdateCreditArgs is called after the dimension table is filled and before any
            // update routine that consumes creArgs.
            creSrv.SetUpdateCreditArgs(ctx, this.tempDimensionTable,creArgs);

            // The optimized path is taken only when ShowNoCheck is off and optimization mode is
            // on. Within it, updates run only for UpdateType "0" or "3", or for an UnAudit that is
            // opposite-updating while RecUnAuditChkCredit is set. In any other optimized case the
            // tables are read back without these updates.
            if (!this.creditSysParam.ShowNoCheck && this.IsOptimizationMode)
            {
                // 录单 || 录单后审核

                if (this.ServerConfig.UpdateType == "0" ||
                        this.ServerConfig.UpdateType == "3" ||
                        (this.creditSysParam.RecUnAuditChkCredit &&
                            StringUtils.EqualsIgnoreCase(this.FormOperationNumber, "UnAudit") &&
                            this.ServerConfig.IsOppUpdate))
                {
                    // The optimized routines run in a fixed order: occupied credit first, then
                    // overdue days, then overdue data. They do not include the total AR update.
                    this.OptimUpdateCreditOccupyAmount(ctx, creArgs);
                    this.OptimUpdateCreditOverDays(ctx, creArgs);
                    this.OptimUpdateCreditOverData(ctx, creArgs);
                }
            }
            else
            {
                // The standard path updates occupied amount, overdue days and overdue amount. It
                // then also updates the total receivable amount, which the optimized path does not
                // do.
                creSrv.UpdateCreditOccupyAmount(ctx, creArgs);
                creSrv.UpdateCreditOverDays(ctx, creArgs);
                creSrv.UpdateCreditOverAmount(ctx, creArgs);

                creSrv.UpdateCreditTotalArAmount(ctx, creArgs);
            }
            // Re-reads the archive temp table after the updates, so the returned rows carry the
            // computed figures.
            string querySql = "select * from " + creditArcheiveTmpTable + " order by FOBJECTTYPE";
            DynamicObjectCollection thegetCreditInfo = DBUtils.ExecuteDynamicObject(ctx, querySql, null, null, CommandType.Text);

            querySql = "select * from " + this.TmpcreditArcheiveTmpTable + " order by FOBJECTTYPE";
            // As a side effect, the second temp table is stored in checkTmpRuleDycol. Code that
            // uses that field depends on this method having run first.
            this.checkTmpRuleDycol = DBUtils.ExecuteDynamicObject(ctx, querySql, null, null, CommandType.Text);
            return thegetCreditInfo;
        }

        /// <summary>
        /// 检查是否勾选此检查项
        /// </summary>
        /// <param name="creditArcheiveTmpTable">临时表对象</param>
        /// <param name="item">检查项</param>
        /// <param name="value">检查项对应的值</param>
        /// <returns></returns>
        private bool GetHaveCheckingItem(string creditArcheiveTmpTable, string item, string value)
        {
            // The table and column names are inserted as written, so item must be a real column
            // name. Single quotes in value are doubled, and a null value is compared as an empty
            // string. For example, item FOBJECTTYPE and value BD_Customer produce "select 1 dbval
            // from <table> where FOBJECTTYPE='BD_Customer'".
            string existsSql = string.Format("select 1 dbval from {0} where {1}='{2}' ", creditArcheiveTmpTable, item, (value ?? string.Empty).Replace("'", "''"));
            DynamicObjectCollection existsCol = DBUtils.ExecuteDynamicObject(this.Context, existsSql, null, null, CommandType.Text);
            // Returns true if at least one row matches.
            return (existsCol.Count > 0);
        }

        /// <summary>
        /// long切分出来生成字符串条件
        /// </summary>
        /// <param name="lstId"></param>
        /// <returns></returns>
        private string GetLongTypeConditionSql(List<long> lstId)
        {
            StringBuilder longValue = new System.Text.StringBuilder();

            // The leading 0 keeps the list valid when lstId is empty, and it also means the value
            // 0 is always part of the IN-list. For [5, 7] the result is " 0 ,5,7"; for an empty
            // list it is " 0 ".
            longValue.Append(" 0 ");
            foreach (var item in lstId)
            {
                longValue.Append(",");
                longValue.Append(item);
            }
            return longValue.ToString();
        }
        /// <summary>
        /// 字符串切分出来生成字符串条件
        /// </summary>
        /// <param name="lstBillTypeId"></param>
        /// <returns></returns>
        private string GetStringTypeConditionSql(List<string> lstBillTypeId)
        {
            StringBuilder longValue = new System.Text.StringBuilder();
            // The leading empty string keeps the IN-list valid for an empty input. Items are
            // quoted, quotes inside them are doubled, and null items become ''. For ["A", "O'B"]
            // the result is " '' ,'A','O''B'".
            longValue.Append(" '' ");
            foreach (var item in lstBillTypeId)
            {
                longValue.Append(",");
                longValue.Append("'" + (item ?? string.Empty).Replace("'", "''") + "'");
            }
            return longValue.ToString();
        }
        /// <summary>
        /// 插入物料类型的档案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="creditArcheiveTmpTable"></param>
        /// <param name="billFormId"></param>
        /// <param name="byOper"></param>
        /// <returns></returns>
        private int InsertMaterialCreArchivesData(Context ctx, string creditArcheiveTmpTable,
            string billFormId, bool byOper)
        {
            // Returns 0 rows without touching the database when there are no material entry IDs or
            // no customer IDs, because both are required filters below.
            if (this.lstBillMaterialEntryId.IsNullOrEmpty() || this.lstBillMaterialEntryId.Count == 0)
            {
                return 0;
            }
            if (lstCustId.Count == 0)
            {
                return 0;
            }
            string custCondition = this.GetLongTypeConditionSql(lstCustId);
            string billTypeCondition = this.GetStringTypeConditionSql(lstBillTypeId);

            // BillCreditSet["FMATERIALID"] holds the key of the bill's material field. If it is
            // blank, there is no entry table to join, so no material archives are inserted.
            string materialFieldKey = Convert.ToString(this.BillCreditSet["FMATERIALID"]);

            if (materialFieldKey.IsNullOrEmptyOrWhiteSpace())
            {
                return 0;
            }
            Field materialFieldEntity = this.BusinessInfo.GetField(materialFieldKey);
            if (materialFieldEntity.IsNullOrEmptyOrWhiteSpace())
            {
                return 0;
            }
            // The material field's entity table is joined as tbe. This maps each bill entry ID to
            // the material whose master ID or group is matched against the archive object.
            Entity curEntity = this.BusinessInfo.GetEntity(materialFieldEntity.EntityKey);
            string tableName = curEntity.TableName;
            // The distinct entry count is used only as the cardinality hint for fn_StrSplit. For
            // example, IDs [11, 11, 12] give a hint of 2.
            int theMaxCount = this.lstBillMaterialEntryId.Distinct().Count();
            string strSqlIn = string.Format(@"(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@EntryId,',',1)) ss)", theMaxCount.ToString());
            // Inserts BD_MATERIAL archive entries whose object matches the master ID of a material
            // on the selected bill entries. Only entries with row audit status 'A' and header
            // status 'C' are used, and only with check rules for this bill form. The bill type
            // must be in the list or equal the fixed type ID, and the customer must be in
            // lstCustId. Credit amount is raised by the adjust factor percentage, so 1000 with
            // factor 10 gives 1000 + 1000*10/100 = 1100. The eight occupancy and amount columns
            // start at 0 for the later update steps.
            string dynamicSql1 = string.Format(@"
INSERT INTO {0}
(
FARCHIVEENTRYID,
FCHECKRULEID,
forgid,
fdeptid,
fcustomerid,
fctrlscope ,
fobjecttype ,
fobjectid ,
fcreditstatus ,
fcurrencyid ,
FEffectiveDate ,
FCheckPeriod ,
FUpdateDate ,
fbillformid ,
fbilltypeid ,
fcheckpoint,
fcheckcreditamount ,
fupdatecreditamount ,
fcreditamount ,
fcheckcreditrate ,
fcreditrate ,
fchecklimitamount ,
flimitamount ,
fcheckoverdays ,
foverdays ,
fcheckoveramount ,
foveramount ,
fcheckoverrate ,
foverarrate ,
fcontrollevel ,
fjudgeterm  ,
fadjustfactor,
FOCCUPYCREDIT  ,
foccupyoverdays ,
foccupyovercredit ,
faramount ,
frfamount ,
frbamount ,
fbillamount ,
fexchangerate ,
FIsCheckDate
)
SELECT DISTINCT 
a.FARCHIVEENTRYID,
a.FCHECKRULEID,
a.forgid,a.fdeptid,a.FCustomerId,
a.fctrlscope,a.fobjecttype,a.fobjectid,a.fcreditstatus,a.fcurrencyid,
a.FEffectiveDate ,
a.FCheckPeriod ,
a.FUpdateDate ,
a.fbillformid,fbilltypeid,
a.fcheckpoint,
a.fcheckcreditamount ,a.fupdatecreditamount,
a.fcreditamount+a.fcreditamount*a.fadjustfactor/100 ,
a.fcheckcreditrate ,a.fcreditrate ,
a.fchecklimitamount ,a.flimitamount ,
a.fcheckoverdays,a.foverdays ,
a.fcheckoveramount ,a.foveramount ,
a.fcheckoverrate ,a.foverarrate ,
a.fcontrollevel ,a.fjudgeterm  ,a.fadjustfactor,
0,
0,
0,
0,
0,
0,
0,
0, a.FIsCheckDate
from (SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FDEPTID,a.FCustomerId,
        a.FOBJECTTYPE,
		b.fobjectid as fobjectid,
        b.FCREDITSTATUS,
		tcl.FBILLTYPEID ,tcl.FCHECKPOINT,
       tcl.FCHECKAMOUNT FCHECKCREDITAMOUNT,
       tcl.FUPDATEAMOUNT FUPDATECREDITAMOUNT,
       b.FCREDITAMOUNT FCREDITAMOUNT,
       tcl.FCREDITRATE FCHECKCREDITRATE,
       b.FCREDITRATE FCREDITRATE,
       tcl.FLIMITAMOUNT FCHECKLIMITAMOUNT,
       b.FLIMITAMOUNT FLIMITAMOUNT,
       tcl.FOVERDAYS FCHECKOVERDAYS,
       b.FOVERDAYS FOVERDAYS,
       tcl.FOVERAMOUNT FCHECKOVERAMOUNT,
       b.FOVERAMOUNT FOVERAMOUNT,
       tcl.FOVERARRATE FCHECKOVERRATE,
       b.FOVERARRATE FOVERARRATE,
       tcl.FCONTROLLEVEL,
       tcl.FJUDGETERM,
       b.FCURRENCYID,
       tcl.FADJUSTFACTOR,
       b.FEFFECTIVEDATE,
       b.FCHECKPERIOD,
       b.FUpdateDate,
       b.FCheckRuleId,
       a.FIsCheckDate
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID and tcl.FBILLFORMID='{1}'
        join ( select tm.fmasterid from {2} tbe 
            join T_BD_MATERIAL tm on tbe.fmaterialid = tm.fmaterialid
            join {3} ETY ON tbe.fentryid = ETY.FID
            )  te on b.fobjectid = te.fmasterid
    where a.fobjecttype='BD_MATERIAL' and b.frowauditstatus='A' and a.FDOCUMENTSTATUS='C' ) a
WHERE   ( a.fbilltypeid in ( {4} ) or a.fbilltypeid='{5}' )   and a.FCustomerId in ({6})
", creditArcheiveTmpTable, billFormId,
                 tableName,strSqlIn, billTypeCondition, "8F7BFAF1AB0A4DCFBCE09A540F19C5C3",
                 custCondition);
            // In per-operation mode, only rules for the current check point are kept.
            // CurrentCheckPoint is appended to the SQL text as a raw value.
            if (byOper)
            {
                dynamicSql1 += " and a.fcheckpoint = " + this.CurrentCheckPoint;
            }
            // The distinct entry IDs are passed as an integer table parameter. The same parameter
            // object is reused for both insert statements.
            SqlParam sqlParam = new SqlParam("@EntryId", KDDbType.udt_inttable, this.lstBillMaterialEntryId.Distinct().ToArray());


            // Holds the number of rows inserted for material-level archives.
            int execNumber = DBUtils.Execute(ctx, dynamicSql1, sqlParam);

            // The second insert has the same shape, but matches BD_MATERIALGROUP archives against
            // each material's group instead of its master ID.
            dynamicSql1 = string.Format(@"
INSERT INTO {0}
(
FARCHIVEENTRYID,
FCHECKRULEID,
forgid,
fdeptid,
fcustomerid,
fctrlscope ,
fobjecttype ,
fobjectid ,
fcreditstatus ,
fcurrencyid ,
FEffectiveDate ,
FCheckPeriod ,
FUpdateDate ,
fbillformid ,
fbilltypeid ,
fcheckpoint,
fcheckcreditamount ,
fupdatecreditamount ,
fcreditamount ,
fcheckcreditrate ,
fcreditrate ,
fchecklimitamount ,
flimitamount ,
fcheckoverdays ,
foverdays ,
fcheckoveramount ,
foveramount ,
fcheckoverrate ,
foverarrate ,
fcontrollevel ,
fjudgeterm  ,
fadjustfactor,
FOCCUPYCREDIT  ,
foccupyoverdays ,
foccupyovercredit ,
faramount ,
frfamount ,
frbamount ,
fbillamount ,
fexchangerate ,
FIsCheckDate
)
SELECT DISTINCT 
a.FARCHIVEENTRYID,
a.FCHECKRULEID,
a.forgid,a.fdeptid,a.FCustomerId,
a.fctrlscope,a.fobjecttype,a.fobjectid,a.fcreditstatus,a.fcurrencyid,
a.FEffectiveDate ,
a.FCheckPeriod ,
a.FUpdateDate ,
a.fbillformid,fbilltypeid,
a.fcheckpoint,
a.fcheckcreditamount ,a.fupdatecreditamount,
a.fcreditamount+a.fcreditamount*a.fadjustfactor/100 ,
a.fcheckcreditrate ,a.fcreditrate ,
a.fchecklimitamount ,a.flimitamount ,
a.fcheckoverdays,a.foverdays ,
a.fcheckoveramount ,a.foveramount ,
a.fcheckoverrate ,a.foverarrate ,
a.fcontrollevel ,a.fjudgeterm  ,a.fadjustfactor,
0,
0,
0,
0,
0,
0,
0,
0, a.FIsCheckDate
from (SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FDEPTID,a.FCustomerId,
        a.FOBJECTTYPE,
		b.fobjectid as fobjectid,
        b.FCREDITSTATUS,
		tcl.FBILLTYPEID ,tcl.FCHECKPOINT,
       tcl.FCHECKAMOUNT FCHECKCREDITAMOUNT,
       tcl.FUPDATEAMOUNT FUPDATECREDITAMOUNT,
       b.FCREDITAMOUNT FCREDITAMOUNT,
       tcl.FCREDITRATE FCHECKCREDITRATE,
       b.FCREDITRATE FCREDITRATE,
       tcl.FLIMITAMOUNT FCHECKLIMITAMOUNT,
       b.FLIMITAMOUNT FLIMITAMOUNT,
       tcl.FOVERDAYS FCHECKOVERDAYS,
       b.FOVERDAYS FOVERDAYS,
       tcl.FOVERAMOUNT FCHECKOVERAMOUNT,
       b.FOVERAMOUNT FOVERAMOUNT,
       tcl.FOVERARRATE FCHECKOVERRATE,
       b.FOVERARRATE FOVERARRATE,
       tcl.FCONTROLLEVEL,
       tcl.FJUDGETERM,
       b.FCURRENCYID,
       tcl.FADJUSTFACTOR,
       b.FEFFECTIVEDATE,
       b.FCHECKPERIOD,
       b.FUpdateDate,
       b.FCheckRuleId,
       a.FIsCheckDate
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID and tcl.FBILLFORMID='{1}'
        join ( select tm.fmaterialgroup from {2} tbe 
            join T_BD_MATERIAL tm on tbe.fmaterialid = tm.fmaterialid
            join {3} ETY ON tbe.fentryid = ETY.FID
            )  te on b.fobjectid = te.fmaterialgroup
    where a.fobjecttype='BD_MATERIALGROUP' and b.frowauditstatus='A'  and a.FDOCUMENTSTATUS='C' ) a
WHERE   ( a.fbilltypeid in ( {4} ) or a.fbilltypeid='{5}' )  and a.FCustomerId in ({6})
", creditArcheiveTmpTable, billFormId,
                 tableName, strSqlIn, billTypeCondition, "8F7BFAF1AB0A4DCFBCE09A540F19C5C3",
                 custCondition);
            if (byOper)
            {
                dynamicSql1 += " and a.fcheckpoint = " + this.CurrentCheckPoint;
            }
            int execNumber1 = DBUtils.Execute(ctx, dynamicSql1, sqlParam);
            // The result is the total rows inserted by both statements.
            return execNumber + execNumber1;
        }
        /// <summary>
        /// 插入单体类型的档案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="creditArcheiveTmpTable"></param>
        /// <param name="billFormId"></param>
        /// <param name="byOper"></param>
        /// <returns></returns>
        private int InsertSingleCreArchivesData(Context ctx, string creditArcheiveTmpTable,
            string billFormId, bool byOper,string objectType)
        {
            // Inserts archive entries for one non-material object type. The switch sets the object
            // filter and, for salesmen, the extra joins; each case returns 0 when its ID list is
            // empty.
            string billTypeCondition = this.GetStringTypeConditionSql(lstBillTypeId);
            // The department list is built once. It is used both by the BD_Department object
            // filter and by the department restriction that applies to every object type.
            string saleDeptCource = this.GetLongTypeConditionSql(lstSaleDeptId);
            string objectTypeSql = "";
            // By default the stored object ID is the archive entry's own object ID.
            string objectIdSql = "b.FOBJECTID";
            string joinTable = "";
            switch (objectType)
            {
                case "BD_Customer":
                    if (lstCustId.Count == 0)
                    {
                        return 0;
                    }
                    //客户
                    string custCondition = this.GetLongTypeConditionSql(lstCustId);
                    // Customer archives are kept only for customers in lstCustId.
                    objectTypeSql = $"a.fobjecttype='BD_Customer' AND a.fobjectid in ( {custCondition} ) ";
                    break;
                case "BD_Saler":
                    if (lstSalerId.Count == 0)
                    {
                        return 0;
                    }
                    //销售员
                    string salerCondition = this.GetLongTypeConditionSql(lstSalerId);
                    // Salesman archives are filtered on the operator entry ID in lstSalerId, but
                    // the stored fobjectid becomes the staff member's person ID.
                    objectTypeSql = $"a.fobjecttype='BD_Saler' AND a.fobjectid in ( {salerCondition} )  ";
                    objectIdSql = "TSTAFF.FPERSONID ";
                    // These joins go from the operator entry to staff to reach FPERSONID. An
                    // operator entry with no matching staff row drops the archive entry.
                    joinTable = " JOIN T_BD_OPERATORENTRY TXSY ON b.FOBJECTID = TXSY.FENTRYID\r\nJOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID ";

                    break;
                case "BD_SaleGroup":
                    if (lstSaleGroupId.Count == 0)
                    {
                        return 0;
                    }
                    //销售组
                    string saleGroupCondition = this.GetLongTypeConditionSql(lstSaleGroupId);
                    // Sales group archives are kept only for IDs in lstSaleGroupId.
                    objectTypeSql = $"a.fobjecttype='BD_SaleGroup' AND a.fobjectid in ( {saleGroupCondition} ) ";
                    break; 
                case "BD_Department":
                    if (lstSaleDeptId.Count == 0)
                    {
                        return 0;
                    }
                    //销售部门
                    objectTypeSql = $"a.fobjecttype='BD_Department' AND a.fobjectid in ( {saleDeptCource} )  ";
                    break;
                case "ORG_Organizations":
                    if (lstSaleOrgId.Count == 0)
                    {
                        return 0;
                    }
                    //销售组织
                    string saleOrgCondition = this.GetLongTypeConditionSql(lstSaleOrgId);
                    // Sales organization archives are kept only for IDs in lstSaleOrgId.
                    objectTypeSql = $"a.fobjecttype='ORG_Organizations' AND a.fobjectid in ( {saleOrgCondition} )  ";
                    break;

                case "BD_GroupCustomer":
                    if (lstGroupCustId.Count == 0)
                    {
                        return 0;
                    }
                    string strGroupCustCondition = this.GetLongTypeConditionSql(lstGroupCustId);
                    // Group customer archives are kept only for IDs in lstGroupCustId.
                    objectTypeSql = $"a.fobjecttype='BD_GroupCustomer' AND a.fobjectid in ( {strGroupCustCondition} )  ";
                    break;
                default:
                    break;
            }

            // The detail table is left-joined. When FISCHECKDATE is '0', the limits come from the
            // entry, with a fixed effective date literal and a check period of 0. Otherwise they
            // come from the detail row's sub-values, so an entry with several detail rows yields
            // several rows. A row qualifies in two ways: its rule is for this bill form with a
            // listed or fixed bill type, or its check rule ID equals the fixed rule ID whatever
            // its bill form. Its department must also be 0 or in the sale department list.
            string dynamicSql1 = string.Format(@"
INSERT INTO {0}
(
FARCHIVEENTRYID,
FCHECKRULEID,
forgid,
fdeptid,
fcustomerid,FSALERID,FSALEPERSONID,FSALEGROUPID,
fctrlscope ,
fobjecttype ,
fobjectid ,
fcreditstatus ,
fcurrencyid ,
FEffectiveDate ,
FCheckPeriod ,
FUpdateDate ,
fbillformid ,
fbilltypeid ,
fcheckpoint,
fcheckcreditamount ,
fupdatecreditamount ,
fcreditamount ,
fcheckcreditrate ,
fcreditrate ,
fchecklimitamount ,
flimitamount ,
fcheckoverdays ,
foverdays ,
fcheckoveramount ,
foveramount ,
fcheckoverrate ,
foverarrate ,
fcontrollevel ,
fjudgeterm  ,
fadjustfactor,
FOCCUPYCREDIT  ,
foccupyoverdays ,
foccupyovercredit ,
faramount ,
frfamount ,
frbamount ,
fbillamount ,
fexchangerate ,
FIsCheckDate
)
SELECT DISTINCT 
a.FARCHIVEENTRYID,
a.FCHECKRULEID,
a.forgid,a.fdeptid,a.fcustomerid,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID,
a.fctrlscope,a.fobjecttype,a.fobjectid,a.fcreditstatus,a.fcurrencyid,
a.FEffectiveDate ,
a.FCheckPeriod ,
a.FUpdateDate ,
a.fbillformid,fbilltypeid,
a.fcheckpoint,
a.fcheckcreditamount ,a.fupdatecreditamount,
a.fcreditamount+a.fcreditamount*a.fadjustfactor/100 ,
a.fcheckcreditrate ,a.fcreditrate ,
a.fchecklimitamount ,a.flimitamount ,
a.fcheckoverdays,a.foverdays ,
a.fcheckoveramount ,a.foveramount ,
a.fcheckoverrate ,a.foverarrate ,
a.fcontrollevel ,a.fjudgeterm  ,a.fadjustfactor,
0,
0,
0,
0,
0,
0,
0,
0, a.FIsCheckDate
from (SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FDEPTID,
        a.FCUSTOMERID,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID,
        a.FOBJECTTYPE,
		{1} as fobjectid,
        b.FCREDITSTATUS,
		tcl.FBILLTYPEID ,tcl.FCHECKPOINT,
       tcl.FCHECKAMOUNT FCHECKCREDITAMOUNT,
       tcl.FUPDATEAMOUNT FUPDATECREDITAMOUNT,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITAMOUNT ELSE c.FSUBCREDITAMOUNT END FCREDITAMOUNT,
       tcl.FCREDITRATE FCHECKCREDITRATE,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITRATE ELSE c.FSUBCREDITRATE END FCREDITRATE,
       tcl.FLIMITAMOUNT FCHECKLIMITAMOUNT,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FLIMITAMOUNT ELSE c.FSUBLIMITAMOUNT END FLIMITAMOUNT,
       tcl.FOVERDAYS FCHECKOVERDAYS,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FOVERDAYS ELSE c.FSUBOVERDAYS END FOVERDAYS,
       tcl.FOVERAMOUNT FCHECKOVERAMOUNT,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FOVERAMOUNT ELSE c.FSUBOVERAMOUNT END FOVERAMOUNT,
       tcl.FOVERARRATE FCHECKOVERRATE,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FOVERARRATE ELSE c.FSUBOVERARRATE END FOVERARRATE,
       tcl.FCONTROLLEVEL,
       tcl.FJUDGETERM,
       b.FCURRENCYID,
       tcl.FADJUSTFACTOR,
       CASE WHEN a.FISCHECKDATE = '0' THEN {9} ELSE c.FSUBEFFECTIVEDATE END FEFFECTIVEDATE,
       CASE WHEN a.FISCHECKDATE = '0' THEN 0 ELSE c.FSUBCHECKPERIOD END FCHECKPERIOD,
       b.FUpdateDate,
       b.FCheckRuleId,
       a.FIsCheckDate
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
        left join T_CRE_CUSTARCHIVESDETAIL c on b.FENTRYID=c.FEntryID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID
        {2}
    where b.frowauditstatus='A'  and a.FDOCUMENTSTATUS='C' ) a
WHERE  ((a.FBILLFORMID='{3}' AND ( a.fbilltypeid in ( {4} ) or a.fbilltypeid='{5}' )) 
            or a.fcheckruleid={6} )
      AND {7}
      AND (a.fdeptid = 0 OR a.fdeptid in ({8}))
", creditArcheiveTmpTable, objectIdSql,joinTable, billFormId,
                 billTypeCondition, "8F7BFAF1AB0A4DCFBCE09A540F19C5C3",
                 "10147", objectTypeSql, saleDeptCource
                 , "{ts'2100-01-01'}");
            if (byOper)
            {
                // As with the material inserts, per-operation mode limits the rows to the current
                // check point.
                dynamicSql1 += " and a.fcheckpoint = " + this.CurrentCheckPoint;
            }
            // Returns the number of rows inserted. The statement is run with no parameters,
            // because every value is already embedded in the SQL text.
            return DBUtils.Execute(ctx, dynamicSql1);
        }
        #endregion
    }
}
