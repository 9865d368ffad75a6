/*
 * Holds the working state and helpers of a stock classification report built on
 * `SysReportBaseService`. `GetOrgDate` works out, for each stock organization in
 * `_stkOrgIdCollect`, the date its figures start from. That date is the day after its latest stock
 * close before the filter's `BeginDate`, or else the date returned by `GetStkBeginDate`.
 * `AddColChilds` and `AddSumColChilds` build the dynamic header. Each adds one captioned group
 * column and then base, stock and secondary quantity child columns. The children follow the key
 * order of `_dQtySort`, are switched on or off by the `isShowF…Qty` flags, and each is registered
 * in `ReportProperty.DecimalControlFieldList`. `GetTitleScrope`, `GetTitleNumScrope` and
 * `ReturnOwnerType` turn filter values into display text, and they read fields through
 * `GetDataByKey`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.App.Core;
using IxbeNo.SCM.App.Stock.Report.ClassStockDetail;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class StockClassStaRpt : SysReportBaseService
    {
        #region 变量

        /// <summary>
        /// 物料类别分类统计表：新增列分类参数
        /// </summary>
        private class IntervalTypeInfo
        {
            /// <summary>
            /// In `AddColChilds`, `IntervalTxt` becomes the group caption, and `BaseKey`,
            /// `StockKey` and `AuxKey` become the field keys of its base, stock and secondary
            /// quantity child columns.
            /// </summary>
            public string IntervalTxt { get; set; }
            public string IntervalName { get; set; }
            public string BillSouce { get; set; }
            public string StockKey { get; set; }
            public string BaseKey { get; set; }
            public string AuxKey { get; set; }
            public string CreateColKey { get; set; }
            public string SelectColKey { get; set; }
            public List<string> BillTypeSouce { get; set; }
            public bool IsInFlag { get; set; }
        }

        /// <summary>
        /// 表名集合
        /// </summary>
        // 按货主类型分页
        // 按库存组织分页
        // 禁用物料
        private bool isShowForbidMaterial = true;
        /// <summary>
        /// 物料类别分类统计表：单据类型动态列
        /// </summary>
        private List<IntervalTypeInfo> _intervalInfoList = new List<IntervalTypeInfo>();
        /// <summary>
        /// The RK and CK suffixes here match the type codes that `AddSumColChilds` captions as
        /// inbound total and outbound total.
        /// </summary>
        private List<IntervalTypeInfo> _intervalInfoListCK = new List<IntervalTypeInfo>();
        private List<IntervalTypeInfo> _intervalInfoListRK = new List<IntervalTypeInfo>();
        private List<string> _intervalStr = new List<string>();
        private List<string> _intervalSumStrRK = new List<string>();
        private List<string> _intervalSumStrCK = new List<string>();

        private List<string> _intervalBaseStrRK = new List<string>();
        private List<string> _intervalStockStrRK = new List<string>();
        private List<string> _intervalAuxStrRK = new List<string>();

        private List<string> _intervalBaseStrCK = new List<string>();
        private List<string> _intervalStockStrCK = new List<string>();
        private List<string> _intervalAuxStrCK = new List<string>();

        private List<string> _intervalSelColStrRK = new List<string>();
        private List<string> _intervalSelColStrCK = new List<string>();
        /// <summary>
        /// 增加全部的单据
        /// </summary>
        protected Dictionary<string, AbstractClassStockDetailGetData> rptBills = new Dictionary<string, AbstractClassStockDetailGetData>();

        protected Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>();

        protected string tempAuxTableName = string.Empty;

        /// <summary>
        /// 库位提取
        /// </summary>
        protected Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();

        protected string tempStockLocTableName = string.Empty;

        /// <summary>
        /// 物料类别分类统计表:数量序号
        /// </summary>
        protected Dictionary<int, string> _dQtySort = new Dictionary<int, string>();
        #endregion

        #region 关账相关方法
        /// <summary>
        /// 组织关账日期字典（组织ID，期初关账截止日期）
        /// </summary>
        protected Dictionary<long, DateTime> dctOrgDate = new Dictionary<long, DateTime>();
        /// <summary>
        /// Gets a true entry only for an organization whose start date came from a non-empty close
        /// date. Organizations that fall back to the stock start date get no entry at all.
        /// </summary>
        protected Dictionary<long, bool> dctOrgClosed = new Dictionary<long, bool>();
        /// <summary>
        /// Rebuilds both organization dictionaries from scratch. Call it only after
        /// `_stkOrgIdCollect` is filled, because it is used both as the SQL IN list and as the list
        /// of organizations that must end up with a date. For example, closes on Jan 31 and Feb 28
        /// with `BeginDate` Mar 15 give Mar 1 for that organization, while an organization with no
        /// close row gets its stock start date.
        /// </summary>
        protected void GetOrgDate(DynamicObject dyFilter)
        {
            StringBuilder strSql = new StringBuilder();
            // 取每个库存组织，最大一次 期初关账的 组织关账日期
            strSql.AppendLine(" SELECT FORGID,MAX(FCLOSEDATE) AS FCLOSEDATE ");
            strSql.AppendLine(" FROM T_STK_CLOSEPROFILE ");
            // `_stkOrgIdCollect` is pasted straight into the IN list, so it must be
            // comma-separated numeric ids. The strict `FCLOSEDATE` < `BeginDate` test means a
            // close on the begin date itself is ignored, and MAX keeps only the latest earlier
            // close per organization.
            strSql.AppendLine(string.Format(" WHERE FORGID IN ({0}) AND FCATEGORY = 'STK' AND FCLOSEDATE<{1} ", _stkOrgIdCollect, GetKsqlDatetime(Convert.ToDateTime(dyFilter["BeginDate"]), false)));
            strSql.AppendLine(" GROUP BY FORGID ");
            // New instances rather than reuse, so a second call starts empty and the Add calls
            // below cannot hit duplicate keys left from an earlier run.
            dctOrgDate = new Dictionary<long, DateTime>();
            dctOrgClosed = new Dictionary<long, bool>();
            var dySets = DBUtils.ExecuteDynamicObject(this.Context, strSql.ToString());
            // A null or empty result skips straight to the fallback loop, so every organization
            // then gets its stock start date.
            if (dySets != null && dySets.Count() > 0)
            {
                // 将已关账组织的关账序时簿截至日期也加上
                foreach (DynamicObject objDy in dySets)
                {
                    long lOrgId = Convert.ToInt64(objDy["FORGID"]);
                    // GROUP BY already yields one row per organization; this check still keeps
                    // `Add` from throwing if an id repeats.
                    if (!dctOrgDate.ContainsKey(lOrgId))
                    {
                        DateTime closeTime = KDTimeZone.MinSystemDateTime;
                        // A null or blank close date is treated like no close at all: the start
                        // date is used and the organization is not marked closed.
                        if (objDy["FCLOSEDATE"] == null || string.IsNullOrWhiteSpace(objDy["FCLOSEDATE"].ToString()))
                        {
                            // 没有已关账序时簿，则取启用日期
                            closeTime = GetStkBeginDate(lOrgId);
                        }
                        else
                        {
                            // 开始日期为关账序时簿日期
                            closeTime = Convert.ToDateTime(objDy["FCLOSEDATE"]).AddDays(1);
                            // The start date above is the close date plus one day, because data up
                            // to and including the close date is covered by that close.
                            dctOrgClosed.Add(lOrgId, true);
                        }
                        dctOrgDate.Add(lOrgId, closeTime);
                    }
                }
            }
            // 未找到已关账组织的关账日期，用库存启用日期
            List<string> lstOrgIds = _stkOrgIdCollect.Split(',').ToList();
            foreach (var item in lstOrgIds)
            {
                // Fills the gaps left by the query. Every id in the collection must parse as a
                // number, because `Convert.ToInt64` throws `FormatException` on a blank or
                // non-numeric element, for instance the single empty element that `Split` gives
                // for an empty string.
                if (!dctOrgDate.ContainsKey(Convert.ToInt64(item)))
                {
                    var NEW_start = GetStkBeginDate(Convert.ToInt64(item));
                    dctOrgDate.Add(Convert.ToInt64(item), NEW_start);
                }
            }
        }

        /// <summary>
        /// 获取库存组织库存启用日期
        /// </summary>
        /// <param name="stockOrgId"></param>
        /// <returns></returns>
        protected DateTime GetStkBeginDate(long stockOrgId)
        {
            // Stays at `KDTimeZone.MinSystemDateTime` when the service returns null, so callers
            // get the minimum system date rather than an exception for an organization with no
            // stock start date.
            DateTime dtBeginDate = KDTimeZone.MinSystemDateTime;
            IStartStockService startStockService = IxbeNo.SCM.Contracts.ServiceFactory.GetService<IStartStockService>(this.Context);
            // The service hands back an untyped object, which is converted only when it is not
            // null.
            object obj = startStockService.GetUpdateStockDate(this.Context, stockOrgId);
            if (obj != null)
            {
                dtBeginDate = Convert.ToDateTime(obj);
            }
            return dtBeginDate;
        }
        #endregion

        #region 工具
        private Dictionary<string, KeyValuePair<string, bool>> classBillDatas = new Dictionary<string, KeyValuePair<string, bool>>();

        /// <summary>
        /// Matching ignores case through `ToUpperInvariant`, so "bd_supplier" gives the supplier
        /// label too. Any value other than the supplier and customer codes, empty text included,
        /// gets the business-organization label, and a null type throws `NullReferenceException`.
        /// </summary>
        private string ReturnOwnerType(string type)
        {
            switch (type.ToUpperInvariant())
            {
                case "BD_SUPPLIER":
                    return ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM);
                case "BD_CUSTOMER":
                    return ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM);
                default:
                    return ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM);
            }
        }

        /// <summary>
        /// 设置抬头显示值
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        protected string GetTitleScrope(DynamicObject from, DynamicObject to)
        {
            string title = string.Empty;
            // Only the Number fields decide the branch, so a filled Number with an empty Name
            // still prints, e.g. "01()". From "01"/"Raw" and to "09"/"Pack" give
            // "01(Raw)--09(Pack)", and both empty give the localized "all" text.
            if (GetDataByKey(from, "Number").Length > 0 && GetDataByKey(to, "Number").Length > 0)
            {
                title = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                title += "--";
                title += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                // An open upper bound leaves a trailing "--", e.g. "01(Raw)--".
                title = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                title += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
                // An open lower bound puts the "--" first, e.g. "--09(Pack)".
                title = "--";
                title += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else
            {
                title = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }
            return title;
        }

        /// <summary>
        /// 设置抬头显示值
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        protected string GetTitleNumScrope(DynamicObject from, DynamicObject to)
        {
            // Same branch rules as `GetTitleScrope` but without names: from "01" to "09" gives
            // "01--09", and a single bound gives "01--" or "--09".
            string title = string.Empty;
            if (GetDataByKey(from, "Number").Length > 0 && GetDataByKey(to, "Number").Length > 0)
            {
                title = string.Format("{0}", GetDataByKey(from, "Number"));
                title += "--";
                title += string.Format("{0}", GetDataByKey(to, "Number"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                title = string.Format("{0}", GetDataByKey(from, "Number"));
                title += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
                title = "--";
                title += string.Format("{0}", GetDataByKey(to, "Number"));
            }
            else
            {
                title = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }
            return title;
        }

        /// <summary>
        /// 获取字段的值(安全取值）
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected string GetDataByKey(DynamicObject dy, string key)
        {
            // A null object, a null value or whitespace-only text all come back as `string.Empty`,
            // which lets the title builders test `Length` without null checks.
            if (dy != null && dy[key] != null && !string.IsNullOrWhiteSpace(dy[key].ToString()))
            {
                return dy[key].ToString();
            }
            return string.Empty;
        }
        #endregion

        #region 动态列
        /// <summary>
        /// 增加分类所属列
        /// </summary>
        /// <param name="header"></param>
        /// <param name="obj"></param>
        /// <param name="childCount"></param>
        /// <param name="filter"></param>
        /// <param name="curColIndex"></param>
        private void AddColChilds(ref ReportHeader header, IntervalTypeInfo obj, ref int childCount, IRptParams filter, int curColIndex)
        {
            // Adds one group column captioned with the interval text under `header`, then its
            // quantity children. The children are ordered by ascending `_dQtySort` key, not by
            // insertion, so {2:"BASE",1:"STOCK"} puts the stock column before the base column.
            // Each shown child is also paired, in `DecimalControlFieldList`, with the unit
            // precision field that matches its quantity kind.
            var intervalHeight = header.AddChild();
            intervalHeight.Caption = new LocaleValue(obj.IntervalTxt, _localeID);
            // Post-increment: the group column takes the index passed in, and only the local copy
            // moves on.
            intervalHeight.ColIndex = curColIndex++;
            List<string> listDQtySort = new List<string>();
            // Sorting by key fixes the left-to-right order of the child columns, and a value other
            // than BASE, STOCK or SEC adds nothing through the default branch.
            listDQtySort = _dQtySort.OrderBy(objDic => objDic.Key).Select(objDic => objDic.Value).ToList();
            foreach (var item in listDQtySort)
            {
                switch (item)
                {
                    case "BASE":
                        // 如果不展示基本数量，则不往下执行了
                        if (!isShowFBaseQty)
                        {
                            // Inside the foreach, `continue` jumps to the next quantity kind, so a
                            // hidden base quantity gets neither a column nor a decimal control
                            // entry.
                            continue;
                        }
                        // 基本数量
                        intervalHeight.AddChild(obj.BaseKey, new LocaleValue(ResManager.LoadKDString("数量（基本）", "004021030000865", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, true);
                        // Ties the new base column key to FBASEUNITPRE; stock and secondary
                        // columns are tied to FSTOCKUNITPRE and FSECUNITPRE in the same way.
                        this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField()
                        {
                            ByDecimalControlFieldName = obj.BaseKey,
                            DecimalControlFieldName = "FBASEUNITPRE"
                        });
                        break;
                    case "STOCK":
                        if (!isShowFStockQty)
                        {
                            continue;
                        }
                        // 库存数量
                        intervalHeight.AddChild(obj.StockKey, new LocaleValue(ResManager.LoadKDString("数量（库存）", "004021030000871", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, true);
                        this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField()
                        {
                            ByDecimalControlFieldName = obj.StockKey,
                            DecimalControlFieldName = "FSTOCKUNITPRE"
                        });
                        break;
                    case "SEC":
                        // Secondary quantity is gated by an if block instead of `continue`, with
                        // the same effect: no column and no decimal control entry when hidden.
                        if (isShowFSecQty)
                        {
                            // 辅助数量
                            intervalHeight.AddChild(obj.AuxKey, new LocaleValue(ResManager.LoadKDString("数量（辅助）", "004021030000877", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, true);
                            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField()
                            {
                                ByDecimalControlFieldName = obj.AuxKey,
                                DecimalControlFieldName = "FSECUNITPRE"
                            });
                        }
                        break;
                    default:
                        break;
                }
            }

            curColIndex += listDQtySort.Count + 3;
        }

        /// <summary>
        /// 增加分类加和列
        /// </summary>
        /// <param name="header"></param>
        /// <param name="childCount"></param>
        /// <param name="filter"></param>
        /// <param name="type"></param>
        /// <param name="curColIndex"></param>
        private void AddSumColChilds(ref ReportHeader header, ref int childCount, IRptParams filter, string type, int curColIndex)
        {
            // Adds a total group column whose caption comes from the type code. QC is the opening
            // quantity, RK the inbound total, CK the outbound total and JC the closing balance,
            // and any other code leaves the group without a caption. The child columns are built
            // like those of `AddColChilds`, but their keys are formed from the type code.
            var inHeight = header.AddChild();
            inHeight.ColIndex = curColIndex++;
            // Only the caption lookup upper-cases the code; the child keys below use `type`
            // exactly as passed, so "rk" captions as the inbound total but produces keys like
            // `FBaseQty_rk`.
            switch (type.ToUpper())
            {
                case "QC":
                    inHeight.Caption = new LocaleValue(ResManager.LoadKDString("起始数量", "004021000024552", SubSystemType.SCM), _localeID);
                    break;
                case "RK":
                    inHeight.Caption = new LocaleValue(ResManager.LoadKDString("入库合计", "004021000018462", SubSystemType.SCM), _localeID);
                    break;
                case "CK":
                    inHeight.Caption = new LocaleValue(ResManager.LoadKDString("出库合计", "004021000018463", SubSystemType.SCM), _localeID);
                    break;
                case "JC":
                    inHeight.Caption = new LocaleValue(ResManager.LoadKDString("结余数量", "004021000024553", SubSystemType.SCM), _localeID);
                    break;
            }

            List<string> listDQtySort = new List<string>();
            listDQtySort = _dQtySort.OrderBy(objDic => objDic.Key).Select(objDic => objDic.Value).ToList();
            foreach (var item in listDQtySort)
            {
                switch (item)
                {
                    case "BASE":
                        // 如果不展示基本数量，则不往下执行了
                        if (!isShowFBaseQty)
                        {
                            continue;
                        }
                        // 基本数量
                        inHeight.AddChild("FBaseQty_" + type, new LocaleValue(ResManager.LoadKDString("数量（基本）", "004021030000865", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, true);
                        // With type "RK" the three possible child keys are `FBaseQty_RK`,
                        // `FStockQty_RK` and `FAuxQty_RK`, and the decimal control entry must
                        // carry the same key as the column it controls.
                        this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField()
                        {
                            ByDecimalControlFieldName = "FBaseQty_" + type,
                            DecimalControlFieldName = "FBASEUNITPRE"
                        });
                        break;
                    case "STOCK":
                        if (!isShowFStockQty)
                        {
                            continue;
                        }
                        // 库存数量
                        inHeight.AddChild("FStockQty_" + type, new LocaleValue(ResManager.LoadKDString("数量（库存）", "004021030000871", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, true);
                        this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField()
                        {
                            ByDecimalControlFieldName = "FStockQty_" + type,
                            DecimalControlFieldName = "FSTOCKUNITPRE"
                        });
                        break;
                    case "SEC":
                        // The secondary quantity column and its FSECUNITPRE pairing are added only
                        // when `isShowFSecQty` is set.
                        if (isShowFSecQty)
                        {
                            // 辅助数量
                            inHeight.AddChild("FAuxQty_" + type, new LocaleValue(ResManager.LoadKDString("数量（辅助）", "004021030000877", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, true);
                            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField()
                            {
                                ByDecimalControlFieldName = "FAuxQty_" + type,
                                DecimalControlFieldName = "FSECUNITPRE"
                            });
                        }
                        break;
                    default:
                        break;
                }
            }

            curColIndex += listDQtySort.Count + 3;
        }
        #endregion
    }
}
