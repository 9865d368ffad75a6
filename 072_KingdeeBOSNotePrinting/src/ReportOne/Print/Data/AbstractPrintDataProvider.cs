/*
 * Base print data provider whose virtual members the print engine calls for data, field and
 * workflow permissions, and the background page limit. The defaults supply no data, allow every
 * field and cap background printing at 2000 pages. The internal GetData(dataSource) wraps the
 * public out-parameter overload into a DataProviderResult, so a subclass only needs to override
 * that overload to fill both formatted results. SetPermissionPara hands the two permission checks
 * to a MultiCursorRowSet as delegates. InitConfig stores the RuntimeConfig in ConfigInstance.
 */
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Print;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Data
{
    /// <summary>
    /// 打印数据提供器
    /// </summary>
    public abstract class AbstractPrintDataProvider
    {
        /// <summary>
        /// 后台打印最大页数默认值
        /// </summary>
        protected const int MaxPageCountDefaultValue = 2000;

        /// <summary>
        /// Backing field for IsMergedPrint; it stays false until the property is set.
        /// </summary>
        private bool _IsMergedPrint = false;//默认false
        /// <summary>
        /// Stays null until PrintExportSelectedEntryIds is assigned, because nothing in this class
        /// fills it.
        /// </summary>
        private Dictionary<string, List<string>> _printExportSelectedEntryIds;
        internal RuntimeConfig ConfigInstance;
        /// <summary>
        /// Backing field for IsEconomizePage; it stays false until the property is set.
        /// </summary>
        private bool _IsEconomizePage = false;

        /// <summary>
        /// 是否合并打印
        /// 
        /// 对：单据行分录内容只打印出来一次
        /// 错：一个分录的内容合并打印
        /// 错：多个单据合并打印出来，多张单据组合成一张大的打印只打印一次
        /// </summary>
        public virtual bool IsMergedPrint
        {
            get { return _IsMergedPrint; }
            set { _IsMergedPrint = value; }
        }

        /// <summary>
        /// 是否节省纸张进行打印
        /// 
        /// +关闭主内容分录补空行逻辑
        /// +允许页脚前置
        /// +主内容区高度自适应
        /// </summary>
        public virtual bool IsEconomizePage
        {
            get { return _IsEconomizePage; }
            set { _IsEconomizePage = value; }
        }

        /// <summary>
        /// 取打印对象数据
        /// </summary>
        /// <param name="dataSource">数据源</param>
        /// <returns></returns>
        public virtual DynamicObjectCollection GetData(R1PrintDataSource dataSource, out IList formatedDatas)
        {
            // By default both the formatted list and the returned collection are null, so a
            // provider that does not override this supplies no rows.
            formatedDatas = null;
            return null;
        }

        /// <summary>
        /// 取打印对象数据
        /// </summary>
        /// <param name="dataSource">数据源</param>
        /// <returns></returns>
        internal virtual DataProviderResult GetData(R1PrintDataSource dataSource)
        {
            IList formatedDataArrayList;
            // This is a virtual call, so a subclass override produces the data. BeforeFormatData
            // is not set here and stays null in the result.
            var formatedData = GetData(dataSource, out formatedDataArrayList);
            return new DataProviderResult() { AfterFormatData = formatedData, AfterFormatDataArrayList = formatedDataArrayList };
        }

        /// <summary>
        /// 设置权限控制参数
        /// </summary>
        internal void SetPermissionPara(MultiCursorRowSet rowSet)
        {
            // Both methods are virtual and passed as delegates, so the row set calls whatever
            // overrides the concrete provider defines.
            rowSet.SetPermissionPara(GetFieldPermission, GetWorkflowPermission);
        }

        /// <summary>
        /// 取字段权限
        /// </summary>
        internal virtual bool GetFieldPermission(MultiCursorRowSet rowSet, string field)
        {
            // The default grants access to every field; subclasses override it to hide fields.
            return true;
        }

        /// <summary>
        /// 是否是单据头或者单据子单据头
        /// </summary>
        internal virtual bool IsBillHeadOrSubBillHead(String ds)
        {
            // The default treats no data source as a bill head.
            return false;
        }

        /// <summary>
        /// 取后台打印的最大页数
        /// </summary>
        internal virtual int GetBackgroundPrintMaxPageCount()
        {
            // The default limit is 2000 pages unless a subclass returns another value.
            return MaxPageCountDefaultValue;
        }

        /// <summary>
        /// 取工作流权限
        /// </summary>
        internal virtual bool GetWorkflowPermission(MultiCursorRowSet rowSet, string field)
        {
            // The default allows every field under workflow checks.
            return true;
        }

        /// <summary>
        /// 页导入页事件
        /// </summary>
        internal virtual void FireImportPage(PWPage widgetPage, R1PrintEngine engine)
        {
        }

        /// <summary>
        /// 页输出前事件
        /// </summary>
        internal virtual void FireImportOutputPage(Page page)
        {
        }

        /// <summary>
        /// 初始化配置对象
        /// </summary>
        internal void InitConfig(RuntimeConfig runtimeConfig)
        {
            // A later call replaces the stored config, and a null argument is stored as is.
            ConfigInstance = runtimeConfig;
        }

        /// <summary>
        /// 导出打印与分录行Id的字典
        /// </summary>
        public virtual Dictionary<string, List<string>> PrintExportSelectedEntryIds
        {
            get { return _printExportSelectedEntryIds; }
            set { _printExportSelectedEntryIds = value; }
        }

        /// <summary>
        /// 打印数据提供器的结果
        /// </summary>
        internal class DataProviderResult
        {
            /// <summary>
            /// 结果数据
            /// </summary>
            public DynamicObjectCollection AfterFormatData;
            
            /// <summary>
            /// "二开自定义"格式化后结果数据-支持嵌套dynamicObjectCollection格式（明细分录数据为List）
            /// </summary>
            public IList AfterFormatDataArrayList;

            /// <summary>
            /// 未格式化前数据
            /// </summary>
            public DynamicObjectCollection BeforeFormatData;
        }
    }
}
