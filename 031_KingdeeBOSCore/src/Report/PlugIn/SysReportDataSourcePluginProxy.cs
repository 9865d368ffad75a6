/*
 * Forwards report data-source requests to registered report service plug-ins, and only the first
 * one registered is ever called. Plug-ins are added through the registration methods into one
 * list, and each query method checks that the list is non-empty and then delegates to element
 * zero. When nothing is registered, most methods throw a business exception carrying a localized
 * message that asks for a data-source plug-in. Row count returns 0, tree nodes return an empty
 * list, and temp-table dropping and closing do nothing. Registration must therefore happen before
 * any data call.
 */
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Core.Metadata;

using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Report.PlugIn
{
    public class SysReportDataSourcePluginProxy
    {
        /// <summary>
        /// Kept in registration order; index 0 decides which plug-in serves every call.
        /// </summary>
        private List<AbstractSysReportServicePlugIn> plugIns;

        protected List<AbstractSysReportServicePlugIn> PlugIns
        {
            get
            {
                return this.plugIns;
            }
        }

        /// <summary>
        /// Localized once for the type and reused as the message of each exception thrown when no
        /// plug-in is registered.
        /// </summary>
        private static readonly string PLUGSETTINGMESSAGE = ResManager.LoadKDString(
                    "请配置账表数据源插件。", "002002030008140", SubSystemType.FORM);
        public SysReportDataSourcePluginProxy() {
            this.plugIns = new List<AbstractSysReportServicePlugIn>();
        }

        /// <summary>
        /// Appends in list order, so the first element of the list becomes the serving plug-in if
        /// nothing was registered before; later registrations never displace an earlier one.
        /// </summary>
        public void RegisterPlugIns(List<AbstractSysReportServicePlugIn> list) {
            this.plugIns.AddRange(list);
        }

        public void RegisterPlugIn(AbstractSysReportServicePlugIn plugIn) {
            PlugIns.Add(plugIn);
        }

        public DataTable GetData(IRptParams parameter) {
            if (this.PlugIns.Count > 0)
                return this.PlugIns[0].GetData(parameter);
            throw new KDBusinessException(string.Empty, PLUGSETTINGMESSAGE);
        }

        public DataTable GetSummaryData(IRptParams parameter)
        {
            if (this.PlugIns.Count > 0)
                return this.PlugIns[0].GetSummaryData(parameter);
            throw new KDBusinessException(string.Empty, PLUGSETTINGMESSAGE);
        }

        public DataTable GetMaxSummaryDecimalData()
        {
            if (this.PlugIns.Count > 0)
                return this.PlugIns[0].GetMaxSummaryDecimalData();
            throw new KDBusinessException(string.Empty, PLUGSETTINGMESSAGE);
        }

        public List<SummaryField> GetSummaryColumnInfo(IRptParams parameter)
        {
            if (this.PlugIns.Count > 0)
                return this.PlugIns[0].GetSummaryColumnInfo(parameter);
            throw new KDBusinessException(string.Empty, PLUGSETTINGMESSAGE);
        }

        public List<long> GetOrgIdList(IRptParams parameter) {
            if (this.PlugIns.Count > 0)
                return this.PlugIns[0].GetOrgIdList(parameter);
            throw new KDBusinessException(string.Empty, PLUGSETTINGMESSAGE);
        }

        public ReportProperty GetReportProperty() {
            if (this.PlugIns.Count > 0)
                return this.PlugIns[0].ReportProperty;
            throw new KDBusinessException(string.Empty, PLUGSETTINGMESSAGE);
        }

        /// <summary>
        /// Does nothing when no plug-in is registered, so cleanup can be called unconditionally.
        /// </summary>
        public void DropTempTable() {
            if (this.PlugIns.Count > 0)
                this.PlugIns[0].DropTempTable();
        }

        public IMoveReport GetListAndReportData(IRptParams parameter) {
            if (this.PlugIns.Count > 0)
                return this.PlugIns[0].GetListAndReportData(parameter);
            throw new KDBusinessException(string.Empty, PLUGSETTINGMESSAGE);
        }

        /// <summary>
        /// Returns 0 instead of throwing when no plug-in is registered.
        /// </summary>
        public int GetRowsCount(IRptParams parameter) {
            if (this.PlugIns.Count > 0)
                return this.PlugIns[0].GetRowsCount(parameter);
            return 0;
        }

        public void CloseReport() {
            if (this.PlugIns.Count > 0)
                this.PlugIns[0].CloseReport();
        }

        public ReportTitles GetReportTitles() {
            if (this.PlugIns.Count > 0)
                return this.PlugIns[0].ReportTitles;
            throw new KDBusinessException(string.Empty, PLUGSETTINGMESSAGE);
        }

        public ReportHeader GetReportHeaders() {
            if (this.PlugIns.Count > 0)
                return this.PlugIns[0].ReportHeader;
            throw new KDBusinessException(string.Empty, PLUGSETTINGMESSAGE);
        }

        public DynamicHeader GetDynamicHeader()
        {
            if (this.PlugIns.Count > 0)
                return this.PlugIns[0].DynamicHeader;
            throw new KDBusinessException(string.Empty, PLUGSETTINGMESSAGE);
        }

        /// <summary>
        /// Returns an empty list rather than throwing when no plug-in is registered, so callers can
        /// iterate the result without a check.
        /// </summary>
        public List<TreeNode> GetTreeNodes(IRptParams parameter) {
            if (this.PlugIns.Count > 0)
                return this.PlugIns[0].GetTreeNodes(parameter);
            return new List<TreeNode>();
        }
    }
}
