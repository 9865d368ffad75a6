/*
 * Builds the session temp tables for the sales available-quantity check, merges duplicate rows by
 * summing their base quantities, and turns over-issue rows into a KDInteractionException for the
 * current operation. MergeAndSumBillQty rewrites quantities in place, and the table from
 * CreateTempTable is the only one built here with the columns it reads. CheckAndReturnErrorMsg
 * fills a result object with the error rows, then finds the strongest control level in the
 * sales-org parameters that match the instance fields billFormId and operateName. It then sets the
 * Forbid flag and message the interaction form reads. For change orders that method also
 * overwrites operateName, and the change stays on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata.QueryElement;
using System.Data;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Orm.Exceptions;
using Kingdee.BOS.Resource;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.CommonFilter;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    /// <summary>
    /// 保存时可发量检查
    /// </summary>
    public partial class CheckSalAvailableOutQtyService : AbstractAppBusinessService
    {
        /// <summary>
        /// 合并总计待发数量
        /// </summary>
        private void MergeAndSumBillQty(string tableName)
        {

            // T2 groups the table by thirteen dimension columns, leaving out FLOT, and each target
            // row in a group gets the group total. Rows are updated, not removed, so duplicates
            // stay and each holds the full sum: two rows of one material and stock with 3 and 5
            // both end up with 8. Rows with NULL in any join column, such as an empty
            // FPRODUCEDATE, fail the equality test and keep their own FBASEQTY.
            string strSql =
                    string.Format(@"
MERGE INTO {0} T1
USING (SELECT FMATERIALID,
              FOWNERID,
              FOWNERTYPEID,
              FBOMID,
              --FLOT,
              FLOTTEXT,
              FPRODUCEDATE,
              FEXPIRYDATE,
              FSTOCKID,
              FSTOCKLOCID,
              FSTOCKSTATUSID,
              FAUXPROPID,
              FSTOCKORGID,
              FMTONO,
              SUM(FBASEQTY) AS FSUMBASEQTY
         FROM {0}
        GROUP BY FMATERIALID,
                 FOWNERID,
                 FOWNERTYPEID,
                 FBOMID,
                 --FLOT,
                 FLOTTEXT,
                 FPRODUCEDATE,
                 FEXPIRYDATE,
                 FSTOCKID,
                 FSTOCKLOCID,
                 FSTOCKSTATUSID,
                 FAUXPROPID,
                 FSTOCKORGID,
                 FMTONO) T2
ON (T1.FMATERIALID = T2.FMATERIALID And T1.FOWNERID= T2.FOWNERID 
And T1.FOWNERTYPEID= T2.FOWNERTYPEID And T1.FBOMID= T2.FBOMID  And T1.FLOTTEXT= T2.FLOTTEXT --And T1.FLOT= T2.FLOT 
And T1.FPRODUCEDATE= T2.FPRODUCEDATE And T1.FEXPIRYDATE= T2.FEXPIRYDATE And T1.FSTOCKID= T2.FSTOCKID 
And T1.FSTOCKLOCID= T2.FSTOCKLOCID And T1.FSTOCKSTATUSID= T2.FSTOCKSTATUSID And T1.FAUXPROPID= T2.FAUXPROPID And T1.FSTOCKORGID= T2.FSTOCKORGID And T1.FMTONO= T2.FMTONO )
WHEN MATCHED THEN
  UPDATE SET T1.FBASEQTY = T2.FSUMBASEQTY ", tableName);

            DBUtils.Execute(Context, strSql);
        }

        /// <summary>
        /// 创建匹配数据临时表
        /// </summary>
        /// <returns>临时表</returns>
        private string CreteTempTableForMatcheData()
        {
            // Every column but the two DATETIME ones has a default, so rows inserted without a
            // value get '' or 0 there rather than NULL; only the dates can stay NULL.
            string strDDL = @" ( FCHECKBILLID NVARCHAR(60) DEFAULT '', --源单的单据编号
                                    FCHECKBILLSEQ INT DEFAULT 0, -- 源单的行号
                                    FSUMBILLID NVARCHAR(60) DEFAULT '', -- 待发量统计到的的单据编号
                                    FSUMBILLSEQ INT DEFAULT 0, -- 待发量统计到的的行号
                                    FMASTERID INT DEFAULT 0,
                                    FSTOCKORGID INT DEFAULT 0,
                                    FSTOCKID INT DEFAULT 0,
                                    FSTOCKLOCID INT DEFAULT 0,
                                    FBUSTOCKID INT DEFAULT 0,
                                    FAUXPROPID INT DEFAULT 0,
                                    FMTONO NVARCHAR (255) DEFAULT '',
                                    FBOMID INT DEFAULT 0,
                                    FLOT INT DEFAULT 0,
                                    FLOTTEXT NVARCHAR (255) DEFAULT '',                                    
                                    FPRODUCEDATE DATETIME,
                                    FEXPIRYDATE DATETIME,
                                    FSTOCKSTATUSID INT DEFAULT 0,
                                    FOWNERTYPEID VARCHAR (36) DEFAULT '',
                                    FOWNERID INT DEFAULT 0,
                                    FSUMBASEUNITQTY DECIMAL(23,10) DEFAULT 0
                                )";

            // The returned name, not the fixed prefix, is what later SQL must target, since the
            // table is created per session.
            return DBUtils.CreateSessionTemplateTable(uContex, "TM_SAL_AVBMATCHEDATA", strDDL);

        }

        /// <summary>
        /// 创建中间临时表
        /// </summary>
        /// <returns>临时表</returns>
        private string CreteTempTableForSummayDelivery()
        {
            // Carries the same dimension columns as the matching table plus stock, summed-out,
            // transfer and summed quantities, the document status and a bill id; FDOCUMENTSTATUS
            // defaults to '0' when an insert omits it.
            string strDDL = @" ( 
                                    FMASTERID INT DEFAULT 0,			
	                                FENTRYID INT DEFAULT 0,
                                    FBILLSEQ INT DEFAULT 0,
	                                FSTOCKBASEQTY DECIMAL(23,10) DEFAULT 0,
                                    FSTOCKBASESUMOUTQTY DECIMAL(23,10) DEFAULT 0,
	                                FBASETRANSFERQTY DECIMAL(23,10) DEFAULT 0,
	                                FSUMBASEUNITQTY DECIMAL(23,10) DEFAULT 0,
                                    FSTOCKORGID INT DEFAULT 0,
                                    FSTOCKID INT DEFAULT 0,
                                    FSTOCKLOCID INT DEFAULT 0,
                                    FBUSTOCKID INT DEFAULT 0,
                                    FAUXPROPID INT DEFAULT 0,
                                    FMTONO NVARCHAR (255) DEFAULT '',
                                    FBOMID INT DEFAULT 0,
                                    FLOT INT DEFAULT 0,
                                    FLOTTEXT NVARCHAR (255) DEFAULT '',                                    
                                    FPRODUCEDATE DATETIME,
                                    FEXPIRYDATE DATETIME,
                                    FSTOCKSTATUSID INT DEFAULT 0,
                                    FOWNERTYPEID VARCHAR (36) DEFAULT '',
                                    FOWNERID INT DEFAULT 0,
                                    FDOCUMENTSTATUS CHAR(1) DEFAULT '0',
                                    FID NVARCHAR(60) DEFAULT ''
                                )";

            return DBUtils.CreateSessionTemplateTable(uContex, "TM_SAL_AVBSUMDELIVERY", strDDL);

        }

        /// <summary>
        /// Creates the out-stock summary table, laid out like the delivery one but without its
        /// summed-out and transfer quantity columns.
        /// </summary>
        private string CreteTempTableForSummayOutStock()
        {
            string strDDL = @" ( 
                                    FMASTERID INT DEFAULT 0,			
	                                FENTRYID INT DEFAULT 0,
                                    FBILLSEQ INT DEFAULT 0,
	                                FSTOCKBASEQTY DECIMAL(23,10) DEFAULT 0,
	                                FSUMBASEUNITQTY DECIMAL(23,10) DEFAULT 0,
                                    FSTOCKORGID INT DEFAULT 0,
                                    FSTOCKID INT DEFAULT 0,
                                    FSTOCKLOCID INT DEFAULT 0,
                                    FBUSTOCKID INT DEFAULT 0,
                                    FAUXPROPID INT DEFAULT 0,
                                    FMTONO NVARCHAR (255) DEFAULT '',
                                    FBOMID INT DEFAULT 0,
                                    FLOT INT DEFAULT 0,
                                    FLOTTEXT NVARCHAR (255) DEFAULT '',                                    
                                    FPRODUCEDATE DATETIME,
                                    FEXPIRYDATE DATETIME,
                                    FSTOCKSTATUSID INT DEFAULT 0,
                                    FOWNERTYPEID VARCHAR (36) DEFAULT '',
                                    FOWNERID INT DEFAULT 0,
                                    FDOCUMENTSTATUS CHAR(1) DEFAULT '0',
                                    FID NVARCHAR(60) DEFAULT ''
                                )";

            return DBUtils.CreateSessionTemplateTable(uContex, "TM_SAL_AVBSUMOUTSTOCK", strDDL);

        }

        /// <summary>
        /// Creates the sale-order summary table, which drops FBUSTOCKID and adds return, out-stock,
        /// join and lock quantity columns to the shared dimension layout.
        /// </summary>
        private string CreteTempTableForSummaySaleOrder()
        {
            string strDDL = @" ( 
                                    FMASTERID INT DEFAULT 0,			
	                                FENTRYID INT DEFAULT 0,
                                    FBILLSEQ INT DEFAULT 0,
	                                FSTOCKBASEQTY DECIMAL(23,10) DEFAULT 0,
                                    FSTOCKBASEREBACKQTY DECIMAL(23,10) DEFAULT 0,
	                                FSTOCKBASESTOCKOUTQTY DECIMAL(23,10) DEFAULT 0,
	                                FBASETRANSJOINQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASELOCKQTY DECIMAL(23,10) DEFAULT 0,
                                    FSUMBASEUNITQTY DECIMAL(23,10) DEFAULT 0,
                                    FSTOCKORGID INT DEFAULT 0,
                                    FSTOCKID INT DEFAULT 0,
                                    FSTOCKLOCID INT DEFAULT 0,
                                    FAUXPROPID INT DEFAULT 0,
                                    FMTONO NVARCHAR (255) DEFAULT '',
                                    FBOMID INT DEFAULT 0,
                                    FLOT INT DEFAULT 0,
                                    FLOTTEXT NVARCHAR (255) DEFAULT '',                                    
                                    FPRODUCEDATE DATETIME,
                                    FEXPIRYDATE DATETIME,
                                    FSTOCKSTATUSID INT DEFAULT 0,
                                    FOWNERTYPEID VARCHAR (36) DEFAULT '',
                                    FOWNERID INT DEFAULT 0,
                                    FID NVARCHAR(60) DEFAULT '',
                                    FDOCUMENTSTATUS CHAR(1) DEFAULT '0'
                                )";

            return DBUtils.CreateSessionTemplateTable(uContex, "TM_SAL_AVBSUMSALEORDER", strDDL);

        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <returns>临时表</returns>
        private string CreateTempTable()
        {

            // Holds each quantity in three forms, plain, FSEC and FBASE, each with bill,
            // available, awaiting and available-to-issue columns. FID here is NVARCHAR(36),
            // narrower than the 60 used in the summary tables.
            string strDDL = @" ( 
                                    FID NVARCHAR(36) DEFAULT '',
                                    FMATERIALID INT DEFAULT 0,			
	                                FAUXPROPID INT DEFAULT 0,
	                                FBOMID INT DEFAULT 0,
                                    FMTONO NVARCHAR (255) DEFAULT '',
	                                FSTOCKID INT DEFAULT 0,
	                                FSTOCKLOCID INT DEFAULT 0,
	                                FLOTTEXT NVARCHAR (255) DEFAULT '',
                                    FLOT INT DEFAULT 0,
                                    FPRODUCEDATE DATETIME,
                                    FEXPIRYDATE DATETIME,
                                    FROWNO INT DEFAULT 0,
                                    FQTY DECIMAL(23,10) DEFAULT 0,
                                    FAVBQTY DECIMAL(23,10) DEFAULT 0,
                                    FAWAITQTY DECIMAL(23,10) DEFAULT 0,
                                    FAVAILABLEQTY DECIMAL(23,10) DEFAULT 0,
                                    FBILLSEQ INT DEFAULT 0,
                                    FSECQTY DECIMAL(23,10) DEFAULT 0,
                                    FSECAVBQTY DECIMAL(23,10) DEFAULT 0,
                                    FSECAWAITQTY DECIMAL(23,10) DEFAULT 0,
                                    FSECAVAILABLEQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASEUNITID INT DEFAULT 0,
                                    FBASEQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASEAVBQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASEAWAITQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASEAVAILABLEQTY DECIMAL(23,10) DEFAULT 0,
	                                FSTOCKSTATUSID INT DEFAULT 0,
                                    FSTOCKORGID INT DEFAULT 0,
	                                FOWNERTYPEID VARCHAR (36) DEFAULT '',
	                                FOWNERID INT DEFAULT 0,
                                    FKEEPERTYPEID VARCHAR (36) DEFAULT '',
                                    FKEEPERID INT DEFAULT 0,
                                    FLOCKQTY DECIMAL(23,10) DEFAULT 0
                                )";

            return DBUtils.CreateSessionTemplateTable(uContex, "TM_SAL_AVBQTYFORSUMMARY", strDDL);
        }

        /// <summary>
        /// 检查可发量是否超量，并且返回错误信息
        /// </summary>
        private KDInteractionException CheckAndReturnErrorMsg(string tmpTableName, Dictionary<long, List<DynamicObject>> salOrgParamDict, bool isOrderChange)
        {
            // Stays null unless error rows exist and a level above NONE is configured; every early
            // return hands back this null.
            KDInteractionException kDInteractionException = null;
            DynamicObjectCollection dyErrMsgs = this.GetErrorMsgDyObjs(tmpTableName);

            DynamicObjectType dyObjType = null;
            // Entries built below go into this object's "Entry" collection, and the object itself
            // is later stored in Option for the interaction form to show.
            DynamicObject invDyObj = GetInvCheckResultObject(uContex, out dyObjType);

            DynamicObject curEntry = null;
            // Keyed by stock id as text; rows without a stock share the empty-string key.
            Dictionary<string, bool> checkFlag = new Dictionary<string, bool>();

            int num = 1;
            foreach (DynamicObject item in dyErrMsgs)
            {
                var stockId = (!ObjectUtils.IsNullOrEmpty(item["FSTOCKID"])) ? item["FSTOCKID"].ToString() : string.Empty;
                // The value is parsed as an integer first, so "1" gives true and "0" gives false.
                // Empty or whitespace gives false, and non-numeric text makes Convert.ToInt32
                // throw.
                bool allowMinusQty = (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item["FALLOWMINUSQTY"])) && Convert.ToBoolean(Convert.ToInt32(item["FALLOWMINUSQTY"].ToString()));
                // Only the first row for a stock sets its flag. If stock "100" comes first with 1
                // and later with 0, it stays true.
                if (!checkFlag.Keys.Contains(stockId))
                {
                    checkFlag.Add(stockId, allowMinusQty);                    
                }
                

                // Seq numbers run 1, 2, 3 in the order GetErrorMsgDyObjs returns the rows, not in
                // bill line order.
                curEntry = BuildErrEntryObject(dyObjType, item, num);
                num = num + 1;
                ((DynamicObjectCollection)invDyObj["Entry"]).Add(curEntry);

            }

            // 控制类型通过单据类型+当前操作来确定
            string strControLevel = "NONE";
            string strControTime = "NONE";
						string strBillFormID = string.Empty;
            bool doubleCheck = false;
            string strCurControLevel = "NONE";
            bool allowMinusStock = false;

            // FORBID is the highest level, so once reached the remaining orgs cannot change the
            // result; the test runs only between orgs, so the current org's list is still read to
            // its end.
            foreach (var kvp in salOrgParamDict)
            {
                if (strControLevel.Equals("FORBID", StringComparison.CurrentCultureIgnoreCase))
                {
                    break;
                }
                if (kvp.Value != null)
                {
                    foreach (var item in kvp.Value)
                    {
                        // These locals are overwritten by every item, including items for other
                        // bill forms; only the matching branch below uses them.
                        strBillFormID = (item["FBILLFORMID"] != null) ? Convert.ToString(item["FBILLFORMID"]) : "";
                        strControTime = (item["FCONTROLTIME"] != null) ? Convert.ToString(item["FCONTROLTIME"]) : "";
                        doubleCheck = (item["FEnableDoubleCheck"] != null && Convert.ToString(item["FEnableDoubleCheck"]) == "1");
                        // 如果是变更单， 那么检查时机取决于操作
                        if (isOrderChange && strControTime != "NONE")
                        {
                            // This runs before the bill form test and changes the instance field,
                            // so for a change order the timing test below passes for any item
                            // whose time is not NONE. The last such item's time remains in
                            // operateName after return.
                            this.operateName = strControTime;
                        }
                        if (strBillFormID.Equals(billFormId, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // With double check on, an item counts for every operation, whatever
                            // its configured timing.
                            if (strControTime.Equals(operateName, StringComparison.CurrentCultureIgnoreCase) || doubleCheck) // 当前操作匹配
                            {
                                strCurControLevel = (item["FCONTROL"] != null) ? Convert.ToString(item["FCONTROL"]) : "NONE";

                                // 始终取控制力度高的
                                strControLevel = GetMaxControlLevel(strCurControLevel, strControLevel);
                                // Taken from the last matching item, not combined across items. If
                                // one matching item allows minus stock and a later one does not,
                                // the result is false.
                                allowMinusStock = (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item["FALLOWMINUSSTOCKFIELD"])) && Convert.ToBoolean(Convert.ToInt32(item["FALLOWMINUSSTOCKFIELD"].ToString()));                                
                            }
                        }
                    }
                }
            }

            // 未配置检查 ， 不提示
            if (strControLevel.Equals("NONE", StringComparison.CurrentCultureIgnoreCase))
            {
                // Reached when nothing matched, when salOrgParamDict is empty, or when every
                // matching item's level is NONE or unknown; error rows are then not reported at
                // all.
                return kDInteractionException;
            }
            string interactFormMark = "KD_SAL_CHECKQTY";
            // Here the level can only be NOTICE or FORBID, because unknown strings rank -1 and
            // never replace the starting NONE.
            bool blackList = strControLevel.Equals("FORBID", System.StringComparison.CurrentCultureIgnoreCase);

            if (dyErrMsgs.Count != 0)
            {
                // 已提示过，不再提示
                if (Option.HasInteractionFlag(interactFormMark))
                {
                    // When Option already carries this form's interaction flag, the user has
                    // already answered this prompt, so null is returned and the operation goes on.
                    return kDInteractionException;
                }

            }
            bool someStockDisallowsMinus;

            if (dyErrMsgs.Count > 0)
            {
                // True when at least one stock among the error rows has its allow-minus flag off.
                someStockDisallowsMinus = checkFlag.Values.Where(s => !s).Count() > 0;

                // The exception is only built when error rows exist; with none, null falls through
                // to the end.
                kDInteractionException = new KDInteractionException(Option, interactFormMark);
                kDInteractionException.InteractionContext.Context = uContex;
                kDInteractionException.InteractionContext.SupportMobile = true;
                // FORBID makes the exception non-interactive, so the user cannot choose to
                // continue through it.
                kDInteractionException.InteractionContext.IsInteractive = !blackList;
                kDInteractionException.InteractionContext.InteractionFormId = interactFormMark;
                kDInteractionException.InteractionContext.Option = Option;
                kDInteractionException.InteractionContext.Option.SetVariableValue(interactFormMark, invDyObj);
                // With allowMinusStock set, a FORBID level blocks only when some stock disallows
                // minus; otherwise Forbid is false and the message asks whether to continue.
                // Without it, Forbid simply follows the FORBID level. Example: FORBID,
                // allowMinusStock true and every stock allowing minus gives Forbid false.
                if (allowMinusStock)
                {
                    if (blackList && someStockDisallowsMinus == true)
                    {
                        kDInteractionException.InteractionContext.Option.SetVariableValue("Forbid", blackList);
                        kDInteractionException.InteractionContext.Option.SetVariableValue("FMessage", ResManager.LoadKDString("检查库存可发数量出现异常，操作终止!", "004001030028399", SubSystemType.SCM, new object[0]));
                    }
                    else
                    {
                        kDInteractionException.InteractionContext.Option.SetVariableValue("Forbid", false);
                        kDInteractionException.InteractionContext.Option.SetVariableValue("FMessage", ResManager.LoadKDString("检查库存可发数量出现异常，是否继续？", "004001030028400", SubSystemType.SCM, new object[0]));
                    }
                }
                else
                {
                    if (blackList)
                    {
                        kDInteractionException.InteractionContext.Option.SetVariableValue("Forbid", blackList);
                        kDInteractionException.InteractionContext.Option.SetVariableValue("FMessage", ResManager.LoadKDString("检查库存可发数量出现异常，操作终止!", "004001030028399", SubSystemType.SCM, new object[0]));
                    }
                    else
                    {
                        kDInteractionException.InteractionContext.Option.SetVariableValue("Forbid", blackList);
                        kDInteractionException.InteractionContext.Option.SetVariableValue("FMessage", ResManager.LoadKDString("检查库存可发数量出现异常，是否继续？", "004001030028400", SubSystemType.SCM, new object[0]));
                    }
                }
                // A short summary that goes with the detailed message set above.
                kDInteractionException.InteractionContext.SimpleMessage = ResManager.LoadKDString("检查单据数量与库存可发数量不符合要求", "004001030028401", SubSystemType.SCM, new object[0]);
            }
            // Null here means there were no error rows, even though a level was configured.
            return kDInteractionException;
        }

        /// <summary>
        /// 获得最大的控制级别
        /// </summary>
        private string GetMaxControlLevel(string level1, string level2)
        {
            // Ranks come from GetRelativeLevel: NONE 0, NOTICE 1, FORBID 2, anything else -1.
            int i = GetRelativeLevel(level1);
            int j = GetRelativeLevel(level2);

            // Ties return level1, so equal ranks give back the first argument. NOTICE against
            // FORBID returns FORBID.
            if (i >= j)
            {
                return level1;
            }
            return level2;
        }

        /// <summary>
        /// 获得控制级别的相对值
        /// </summary>
        private int GetRelativeLevel(string controlLevel)
        {
            int controlLevelValue = -1;
            // Matching is case-insensitive through ToUpperInvariant; a null argument would throw
            // here, which is why the caller passes "NONE" when FCONTROL is null.
            switch (controlLevel.ToUpperInvariant())
            {
                case "NONE":
                    controlLevelValue = 0;
                    break;

                case "NOTICE":
                    controlLevelValue = 1;
                    break;

                case "FORBID":
                    controlLevelValue = 2;
                    break;
            }

            return controlLevelValue;
        }

        /// <summary>
        /// 生成行错误信息
        /// </summary>
        /// <param name="dyObjType">结果行的类型</param>
        /// <param name="srcDyObj">错误数据行</param>
        /// <param name="seq">行号</param>
        /// <returns>结果行</returns>
        private DynamicObject BuildErrEntryObject(DynamicObjectType dyObjType, DynamicObject srcDyObj, int seq)
        {
            DynamicObject dyObj = new DynamicObject(dyObjType);

            // Dates at or before this cutoff count as unset. Convert.ToDateTime(null) gives
            // DateTime.MinValue, so a null date is also shown as empty.
            var defaultDateTime = Convert.ToDateTime("1970-01-01");
            // Serves only as a holder for each date read below; its initial value is replaced
            // before any comparison.
            var dateTimeNow = System.DateTime.Now;

            dyObj["Seq"] = seq; //行号
            dyObj["BillNo"] = srcDyObj["FBILLNO"]; //单据编号
            dyObj["BillSeq"] = srcDyObj["FBILLSEQ"]; //单据行号
            dyObj["MaterialNumber"] = srcDyObj["FMATERIALNUMBER"]; //物料编码
            dyObj["MaterialName"] = srcDyObj["FMATERIALNAME"]; //物料名称
            dyObj["MaterialModel"] = srcDyObj["FMATERIALMODEL"]; //物料型号
            dyObj["AuxProp"] = srcDyObj["FAUXPROP"];
            dyObj["LotNumber"] = srcDyObj["FLOTNUMBER"]; //批号
            dyObj["OwnerTypeName"] = srcDyObj["FOWNERTYPEID"]; // 货主类型
            dyObj["Owner"] = srcDyObj["FOwnerName"]; // 货主名称
            dyObj["BomNumber"] = srcDyObj["FBOMNUMBER"]; //配方

            dateTimeNow = Convert.ToDateTime(srcDyObj["FPRODUCEDATE"]);
            // A stored 1900-01-01 placeholder, for instance, falls at or before the cutoff and
            // shows as an empty production date.
            if (dateTimeNow <= defaultDateTime)
            {
                dyObj["ProduceDate"] = null;
            }
            else
            {
                dyObj["ProduceDate"] = Convert.ToDateTime(srcDyObj["FPRODUCEDATE"]); //生产日期
            }

            dateTimeNow = Convert.ToDateTime(srcDyObj["FEXPIRYDATE"]);
            if (dateTimeNow <= defaultDateTime)
            {
                dyObj["ExpiryDate"] = null;
            }
            else
            {
                dyObj["ExpiryDate"] = Convert.ToDateTime(srcDyObj["FEXPIRYDATE"]); //有效期至
            }

            dyObj["StockOrgName"] = srcDyObj["FSTOCKORGNAME"]; //库存组织名称
            dyObj["StockName"] = srcDyObj["FSTOCKNAME"]; //仓库名称
            // Unlike the other text fields, which pass null through unchanged, the bin name
            // becomes an empty string when missing.
            dyObj["StockLocName"] = (srcDyObj["FSTOCKLOCNAME"] == null) ? "" : Convert.ToString(srcDyObj["FSTOCKLOCNAME"]); //仓位名称
            dyObj["MtoNo"] = srcDyObj["FMTONO"]; //计划跟踪号

            dyObj["StockUnitName"] = srcDyObj["FStockUnitName"]; //计量单位名称
            dyObj["StockStatus"] = srcDyObj["FSTOCKSTATUS"]; //库存状态
            dyObj["StockQty"] = srcDyObj["FSTOCKQTY"]; //实际库存数量
            dyObj["AwaitQty"] = srcDyObj["FAwaitQty"]; //待发数量
            dyObj["BillQty"] = srcDyObj["FBILLQTY"]; //单据数量
            // Stock minus pending minus bill quantity; 100 on hand, 30 pending and 80 on this bill
            // gives -10, a shortfall of 10. Convert.ToDecimal(null) is 0, so a missing value
            // counts as zero.
            dyObj["DiffQty"] = Convert.ToDecimal(srcDyObj["FSTOCKQTY"]) - Convert.ToDecimal(srcDyObj["FAwaitQty"])
                                                                      - Convert.ToDecimal(srcDyObj["FBILLQTY"]); // 本次可发数量
            dyObj["UnitPrecision"] = srcDyObj["FUnitPrecision"]; // 数量精度，前端格式化数量字段显示	


            return dyObj;
        }
    }
}
