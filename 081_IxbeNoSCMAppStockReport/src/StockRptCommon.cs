using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// Common base of the stock movement reports (detail, book, summary, negative, bill list,
    /// transfer-out-not-in); the detail data sources read the calling report's kind from RptType.
    /// </summary>
    public class StockRptCommon : SysReportBaseService
    {
        /// <summary>
        /// Form id of the direct transfer bill.
        /// </summary>
        public const string STRFORMID_STK_TransferDirect = "STK_TransferDirect";

        /// <summary>
        /// Kind of stock report that asks a detail data source for rows.
        /// </summary>
        public enum RptType
        {
            Detail,
            Book,
            Negative,
            StockBillList
        }

        /// <summary> 报表类型（由子类构造时设定） </summary>
        protected RptType _rptType;

        /// <summary> 正在取数（取数期间不重入） </summary>
        protected bool _isBusy;

        /// <summary> 由汇总表联查进入 </summary>
        protected bool _isFromSummary;

        /// <summary> 二次过滤 </summary>
        protected bool _secondFilter;

        /// <summary> 全量统计数据临时表 </summary>
        protected string tmpFullTbl = string.Empty;

        /// <summary> 报表数据临时表 </summary>
        protected string tmpRptTbl = string.Empty;

        /// <summary> 明细数据临时表 </summary>
        protected string tmpDetailRptTbl = string.Empty;

        /// <summary> 本次取数创建的其它临时表，取数结束统一删除 </summary>
        protected List<string> tmpTableNames = new List<string>();

        /// <summary> 当前分页数据 </summary>
        protected DataTable pageDt;

        /// <summary> 当前分页参数（库存组织、货主） </summary>
        protected StockRptPager pagerParm;

        /// <summary> 按库存组织分页 </summary>
        protected bool IsSplitPageByOrg;

        /// <summary> 按货主分页 </summary>
        protected bool isSplitPageByOwner;

        /// <summary> 库存组织ID集合（逗号分隔） </summary>
        protected string stkOrgIdCollect = string.Empty;

        /// <summary> 当前库存组织ID </summary>
        protected string stockOrgId = string.Empty;

        /// <summary> 各库存组织取数起始日期（关账日期次日或启用日期） </summary>
        protected Dictionary<long, DateTime> dctOrgDate = new Dictionary<long, DateTime>();

        /// <summary> 报表开始日期 </summary>
        protected DateTime beginDate;

        /// <summary> 父报表联查带入的过滤条件 </summary>
        protected string parentFilter = string.Empty;

        /// <summary> 父报表的过滤字符串 </summary>
        protected string ParentReportFilterString = string.Empty;

        /// <summary>
        /// 父报表客户端传入进来的自定义过滤条件
        /// </summary>
        public DynamicObject ParentReportCustomerFilter { get; set; }

        /// <summary> 更多过滤条件（快捷过滤） </summary>
        protected string moreFilter = string.Empty;

        /// <summary> 更多过滤条件格式化后的SQL </summary>
        protected string moreFilterFormat = string.Empty;

        /// <summary> 无发生额不显示 </summary>
        protected bool isNoHappenNoShow;

        /// <summary> 无结存不显示 </summary>
        protected bool isNoBalanceNoShow;

        /// <summary> 数量为零不显示 </summary>
        protected bool isNoQtyNoShow;

        /// <summary> 无发生额且无期初不显示 </summary>
        protected bool isNoHappenNoQCNoShow;

        /// <summary> 数量为零时不显示结存金额 </summary>
        protected bool isNoRemainAmout;

        /// <summary> 有查看金额权限 </summary>
        protected bool canViewAmount;

        /// <summary> 期初单价来源 </summary>
        protected StockRptEnums.Enu_QcSrcPrice qcSrcPrice;

        /// <summary> 收发单价来源 </summary>
        protected StockRptEnums.Enu_IoSrcPrice ioSrcPrice;

        protected IViewService iserver;
        protected FormMetadata flexMetadata;
        protected FormMetadata flexStockLocMetadata;
        protected Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>();
        protected Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();
        protected Dictionary<string, KeyValuePair<string, string>> auxPropValues;
        protected Dictionary<string, KeyValuePair<string, string>> stockLocValues;

        /// <summary> 辅助属性临时表 </summary>
        protected string tempAuxTableName = string.Empty;

        /// <summary> 仓位临时表 </summary>
        protected string tempStockLocTableName = string.Empty;

        /// <summary>
        /// 拼接两个过滤条件：任一为空时返回另一个，否则以 AND 连接（第二个条件加括号）
        /// </summary>
        protected string JoinFilterString(string filter1, string filter2)
        {
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(filter1))
            {
                return filter2;
            }
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(filter2))
            {
                return filter1;
            }
            return string.Format("{0} \n AND ({1})", filter1, filter2);
        }

        /// <summary>
        /// KSQL 日期常量：短日期 'yyyy-MM-dd'，否则 {ts 'yyyy-MM-dd HH:mm:ss'}
        /// </summary>
        protected string GetKsqlDatetime(DateTime dateTime, bool isShortDate = false)
        {
            if (isShortDate)
            {
                return "'" + dateTime.ToString("yyyy-MM-dd") + "'";
            }
            return "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }

        /// <summary>
        /// 取过滤对象中某键的值；对象为空、键值为空或空白时返回空串
        /// </summary>
        protected string GetDataByKey(DynamicObject dy, string key)
        {
            if (dy != null && dy[key] != null && !string.IsNullOrWhiteSpace(dy[key].ToString()))
                return dy[key].ToString();
            return string.Empty;
        }

        /// <summary>
        /// 报表表头的范围文字："A(名称)--B(名称)"、"A(名称)--"、"--B(名称)"，两端都未设时为“全部”
        /// </summary>
        protected string GetTitleScrope(DynamicObject from, DynamicObject to)
        {
            string title = string.Empty;
            if (GetDataByKey(from, "Number").Length > 0 && GetDataByKey(to, "Number").Length > 0)
            {
                title = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                title += "--";
                title += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                title = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                title += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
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
        /// 写取数过程的调试日志
        /// </summary>
        protected void WriteDebugInfo(string message)
        {
            Logger.Info("STK_StockRpt", string.Format("{0} {1}", this.GetType().Name, message));
        }

        /// <summary>
        /// 删除本报表占用的临时表
        /// </summary>
        /// <param name="onlyCurPageTable">只删除当前页的临时表（保留全量数据表）</param>
        protected void DropTmpTbl(bool onlyCurPageTable = false)
        {
            var delTbList = new List<string>();
            if (!onlyCurPageTable && !string.IsNullOrWhiteSpace(tmpFullTbl))
            {
                delTbList.Add(tmpFullTbl);
                tmpFullTbl = "";
            }
            if (!string.IsNullOrWhiteSpace(tmpRptTbl))
            {
                delTbList.Add(tmpRptTbl);
                tmpRptTbl = "";
            }
            if (!string.IsNullOrWhiteSpace(tmpDetailRptTbl))
            {
                delTbList.Add(tmpDetailRptTbl);
                tmpDetailRptTbl = "";
            }
            if (!string.IsNullOrWhiteSpace(tempAuxTableName))
            {
                delTbList.Add(tempAuxTableName);
                tempAuxTableName = "";
            }
            if (!string.IsNullOrWhiteSpace(tempStockLocTableName))
            {
                delTbList.Add(tempStockLocTableName);
                tempStockLocTableName = "";
            }
            if (tmpTableNames.Count > 0)
            {
                delTbList.AddRange(tmpTableNames.Where(t => !string.IsNullOrWhiteSpace(t)));
                tmpTableNames.Clear();
            }
            if (delTbList.Count > 0)
            {
                // 取数期间只清空数据，不销毁表
                if (_isBusy)
                {
                    RptCommon.ClearTableData(base.Context, delTbList.ToArray());
                }
                else
                {
                    var ttService = ServiceHelper.GetService<ITemporaryTableService>();
                    ttService.DropTable(base.Context, new HashSet<string>(delTbList));
                }
            }
        }

        /// <summary>
        /// 取各库存组织的取数起始日期：报表开始日期前最近一次关账日期的次日，没有关账的取库存启用日期
        /// </summary>
        protected void GetOrgDate(DynamicObject dyFilter)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" SELECT FORGID,MAX(FCLOSEDATE) AS FCLOSEDATE ");
            strSql.AppendLine(" FROM T_STK_CLOSEPROFILE ");
            strSql.AppendLine(string.Format(" WHERE FORGID IN ({0}) AND FCATEGORY = 'STK' AND FCLOSEDATE<{1} ", stkOrgIdCollect, GetKsqlDatetime(Convert.ToDateTime(dyFilter["BeginDate"]), false)));
            strSql.AppendLine(" GROUP BY FORGID ");
            dctOrgDate = new Dictionary<long, DateTime>();
            var dySets = DBUtils.ExecuteDynamicObject(this.Context, strSql.ToString());
            if (dySets != null && dySets.Count() > 0)
            {
                foreach (DynamicObject objDy in dySets)
                {
                    long lOrgId = Convert.ToInt64(objDy["FORGID"]);
                    if (!dctOrgDate.ContainsKey(lOrgId))
                    {
                        DateTime closeTime;
                        if (objDy["FCLOSEDATE"] == null || string.IsNullOrWhiteSpace(objDy["FCLOSEDATE"].ToString()))
                        {
                            closeTime = GetStkBeginDate(lOrgId);
                        }
                        else
                        {
                            closeTime = Convert.ToDateTime(objDy["FCLOSEDATE"]).AddDays(1);
                        }
                        dctOrgDate.Add(lOrgId, closeTime);
                    }
                }
            }
            foreach (var item in stkOrgIdCollect.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long orgId = Convert.ToInt64(item);
                if (!dctOrgDate.ContainsKey(orgId))
                {
                    dctOrgDate.Add(orgId, GetStkBeginDate(orgId));
                }
            }
        }

        /// <summary>
        /// 获取库存组织库存启用日期
        /// </summary>
        protected DateTime GetStkBeginDate(long stockOrgId)
        {
            DateTime dtBeginDate = KDTimeZone.MinSystemDateTime;
            IStartStockService startStockService = IxbeNo.SCM.Contracts.ServiceFactory.GetService<IStartStockService>(this.Context);
            object obj = startStockService.GetUpdateStockDate(this.Context, stockOrgId);
            if (obj != null)
            {
                dtBeginDate = Convert.ToDateTime(obj);
            }
            return dtBeginDate;
        }
    }
}
