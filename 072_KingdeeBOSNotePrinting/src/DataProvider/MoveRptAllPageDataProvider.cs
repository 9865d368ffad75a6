/*
 * Supplies note-printing data for a paged report by treating each report page as one print pass,
 * so a print can cover every page and not only the one on screen. The provider is an enumerator
 * over page indexes: Reset clears the page cache and reads the page count, MoveNext advances the
 * index, and GetData builds rows for the current page. Head-entity data sources get one row built
 * from that page's titles, while entry-entity data sources get rows from the page's slice of a
 * shared database table. The nested MoveRptImpl loads that table in blocks of pages and caches
 * each page as its own DataTable, and it reads the configuration held in MoveRptAllPage.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.NotePrinting.Framework.Common;
using Kingdee.BOS.NotePrinting.Framework.DataSource;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
    /// <summary>
    /// 所有报表页的内容导出
    /// </summary>
    public class MoveRptAllPageDataProvider : BaseDataProvider, IEnumerator
    {
        /// <summary>
        /// Export settings for all pages: the table name, the column that tells pages apart, and
        /// the titles for each page; the nested helper reads them through its own property.
        /// </summary>
        private readonly BOS.Core.Report.MoveRptAllPage MoveRptAllPage;

        /// <summary>
        /// Holds the page cache, which Reset rebuilds, so it must be created before the constructor
        /// calls Reset.
        /// </summary>
        private readonly MoveRptImpl moveRptImpl;

        /// <summary>
        /// Zero-based page index; Reset sets it to -1 so the first MoveNext lands on page 0.
        /// </summary>
        private int curPageIdx = 0;
        /// <summary>
        /// Number of pages, taken from the model's ListCount at each Reset.
        /// </summary>
        private int totalPageCnt = 0;
        public MoveRptAllPageDataProvider(
            BOS.Core.Report.IMoveReportView moveReportView,
            BOS.Core.DynamicForm.PlugIn.DynamicFormViewPlugInProxy eventProxy,
            BOS.Core.Metadata.FormMetadata formMetadata,
            BOS.Core.Report.MoveRptAllPage rptAllPage)
        {
            // The event proxy may be null, and GetReportData then skips the plugin step; the other
            // three arguments are required.
            if (moveReportView == null || formMetadata == null || rptAllPage == null)
            {
                throw new KDException("NotePrint.AllMoveReportDataProvider", "Create Instance Error, Input Arg Error");
            }

            this.View = moveReportView;
            this.Context = moveReportView.Context;
            this.FormMetadata = formMetadata;
            this.BusinessInfo = formMetadata.BusinessInfo;
            this.EventProxy = eventProxy;
            this.MoveRptAllPage = rptAllPage;

            // Must come before Reset, which calls moveRptImpl.Refresh and fails at once if the
            // export table name or split column is blank.
            moveRptImpl = new MoveRptImpl(this);
            this.Reset();
        }

        private BOS.Core.Report.IMoveReportView MoveReportView
        {
            get
            {
                return (BOS.Core.Report.IMoveReportView)this.View;
            }
        }

        /// <summary>
        /// True when the report's columns are not fixed in the UI designer, so the printable
        /// columns come from the report header at run time.
        /// </summary>
        private bool IsDynamicColumn()
        {
            return !((BOS.Core.Report.ISysReportModel)this.MoveReportView.Model).ReportProperty.IsUIDesignerColumns;
        }

        /// <summary>
        /// Returns null, with formatedDatas null, when the index is past the last page, when there
        /// is no data source, or when the data source asks for no fields. Otherwise it returns the
        /// page rows and their formatted cell values.
        /// </summary>
        public override DynamicObjectCollection GetData(BOS.NotePrinting.ReportOne.Print.Data.R1PrintDataSource dataSource, out IList formatedDatas)
        {
            formatedDatas = null;

            if (curPageIdx >= totalPageCnt
                || dataSource == null)
            {
                return null;
            }

            // An empty field list, unlike null, lets RegisterDynamicProperty fill the columns from
            // the printable report header for an entry entity.
            if (dataSource.Fields == null
                && this.IsDynamicColumn()
                && this.BusinessInfo.GetEntity(dataSource.DataSourceId) is EntryEntity)
            {
                //在表头节点中使用下级单据体节点的数据,并且是动态列(动态列并且在表达式中使用需要在当前方法中完善功能,去调用旧代码生成数据源)
                dataSource.Fields = new List<string>();
            }

            if (dataSource.Fields == null)
            {
                return null;
            }

            DynamicObjectCollection data = GetReportData(dataSource);
            formatedDatas = FormatCellValue(data);

            return data;

        }

        /// <summary>
        /// Head entities yield the current page's title row, and all other entities yield the
        /// page's detail rows, grouped when the data source sets both group-by and group fields. A
        /// plugin may then replace the result.
        /// </summary>
        private DynamicObjectCollection GetReportData(BOS.NotePrinting.ReportOne.Print.Data.R1PrintDataSource dataSource)
        {
            DynamicObjectCollection reportData = null;

            DynamicObjectType entityType = RegisterDynamicProperty(dataSource);
            BOS.Core.Metadata.EntityElement.Entity entity = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
            if (entity is BOS.Core.Metadata.EntityElement.HeadEntity)
            {
                // Adds the dynamic-field properties to the same type before the title row is
                // built, so those properties exist when FillDynamicField writes into the row.
                RegisterDynamicFieldProperty(dataSource, entityType);

                reportData = GetReportTitleData(dataSource, entityType);

                Framework.DataSource.PackageData<DynamicObjectCollection> package = new Framework.DataSource.PackageData<DynamicObjectCollection>(reportData);
                // A null package means nothing was filled, so the original title rows are kept.
                Framework.DataSource.PackageData<DynamicObjectCollection> newPackage = DataSourceUtil.FillDynamicField(this, dataSource, package);
                if (newPackage != null)
                {
                    reportData = newPackage.Data;
                }

            }
            else
            {
                //获取单据体/明细数据
                reportData = GetReportEntityData(dataSource, entityType);

                if (reportData != null
                    && dataSource.GroupBy.Count > 0
                    && dataSource.GroupFields.Count > 0)
                {
                    //有分组设置
                    reportData = GroupData(dataSource, reportData);
                }
            }

            if (this.EventProxy == null)
            {
                return reportData;
            }

            // The plugin gets an empty field list plus the rows built so far, and it may return
            // its own objects and type.
            PreparePrintDataEventArgs printDataArgs = PluginPreparePrintData(dataSource, new List<string>(), entityType, reportData);
            if (printDataArgs.DataObjects != null)
            {
                // The plugin's objects are copied into a new collection of the plugin's type;
                // properties the objects lack are left null.
                reportData = GetEntityData(printDataArgs.DynamicObjectType, printDataArgs.DataObjects);
            }
            return reportData;
        }

        /// <summary>
        /// Always returns exactly one row. Each property whose name matches a title key, ignoring
        /// case, gets that title's value; the rest stay unset, and so do all of them when the page
        /// has no titles.
        /// </summary>
        private DynamicObjectCollection GetReportTitleData(BOS.NotePrinting.ReportOne.Print.Data.R1PrintDataSource dataSource, DynamicObjectType objectType)
        {
            BOS.Core.Report.ReportTitles reportTitles = this.GetCurReportTitles();

            DynamicObject titleObject = new DynamicObject(objectType);
            DynamicObjectCollection reportData = new DynamicObjectCollection(objectType, null);
            if (reportTitles != null)
            {
                foreach (var titleProp in (ReadOnlyCollection<DynamicProperty>)(objectType.Properties))
                {
                    BOS.Core.Report.ReportTitle calcTitle = reportTitles.FirstOrDefault(x => StringUtils.EqualsIgnoreCase(x.TitleKey, titleProp.Name));
                    if (calcTitle == null)
                    {
                        continue;
                    }

                    titleObject[titleProp] = calcTitle.TitleValue;
                }
            }
            reportData.Add(titleObject);
            return reportData;
        }

        internal BOS.Core.Report.ReportTitles GetCurReportTitles()
        {
            return moveRptImpl.GetReportPageTitle(curPageIdx);
        }

        /// <summary>
        /// Copies the row's values into a new object by column name; properties with no matching
        /// column are set to null.
        /// </summary>
        private DynamicObject GetEntityFieldData(DataRow dr, DynamicObjectType objectType)
        {
            DynamicObject obj = new DynamicObject(objectType);
            foreach (var prop in (ReadOnlyCollection<DynamicProperty>)(obj.DynamicObjectType.Properties))
            {
                obj[prop] = null;

                if (dr.Table.Columns.Contains(prop.Name))
                {
                    obj[prop] = dr[prop.Name];
                }
            }
            return obj;
        }

        /// <summary>
        /// Returns null when the page has no cached table or when the view's print conversion
        /// returns none. Otherwise the page table, after any dynamic fields are filled, goes
        /// through the view's GetPrintData, and each resulting row becomes one object.
        /// </summary>
        private DynamicObjectCollection GetReportEntityData(BOS.NotePrinting.ReportOne.Print.Data.R1PrintDataSource dataSource, DynamicObjectType objectType)
        {
            var curReportPageData = moveRptImpl.GetReportPageData(curPageIdx);
            if (curReportPageData == null)
                return null;

            Framework.DataSource.PackageData<DataTable> package = new Framework.DataSource.PackageData<DataTable>(curReportPageData);
            Framework.DataSource.PackageData<DataTable> newPackage = DataSourceUtil.FillDynamicField(this, dataSource, package);

            IReportData reportData = new ReportData()
            {
                DataSource = newPackage != null ? newPackage.Data : curReportPageData
            };

            DataTable reportDataTable = ((BOS.Core.Report.ISysReportViewService)(object)(this.MoveReportView)).GetPrintData(reportData);

            if (reportDataTable == null)
                return null;
            // Copies the dynamic-field columns from the source table into the print table, because
            // the print conversion does not carry them over.
            if (dataSource.DynamicFieldExpressions != null)
                DataTableUtil.FillDataTableSpecColumnByTable(reportDataTable, reportData.DataSource, dataSource.DynamicFieldExpressions.Select(x => x.DynamicFieldKey).ToList(), this.View);
            DynamicObjectCollection objectCollection = new DynamicObjectCollection(objectType, null);
            foreach (DataRow row in reportDataTable.Rows)
            {
                objectCollection.Add(GetEntityFieldData(row, objectType));
            }
            return objectCollection;
        }

        /// <summary>
        /// Every property is registered as a string whatever the source type, and a name that is
        /// already registered is skipped, so the same key may arrive from several sources.
        /// </summary>
        private void RegisterDynamicProperty(BOS.NotePrinting.ReportOne.Print.Data.R1PrintDataSource dataSource, DynamicObjectType dt, string fieldKey)
        {
            string propName = fieldKey;
            if (fieldKey.Contains("."))
            {
                //如果当前字段包含"."特殊符号则表示该字段是多维度字段,直接截取后一个字段名作为属性名称
                propName = fieldKey.GetString(1, ".");
            }

            if (!dt.Properties.Contains(propName))
            {
                dt.RegisterSimpleProperty(propName, typeof(string), null, false, new SimplePropertyAttribute() { Alias = propName });
            }

        }
        /// <summary>
        /// 动态类型注册属性
        /// </summary>
        /// <returns></returns>
        private DynamicObjectType RegisterDynamicProperty(BOS.NotePrinting.ReportOne.Print.Data.R1PrintDataSource dataSource)
        {
            DynamicObjectType entityType = new DynamicObjectType("tempObject");

            if (((BOS.Core.Report.ISysReportModel)this.View.Model).ReportProperty.IsGroupSummary)
            {
                //动态分组单据，分组字段为业务对象单据体中的字段
                string groupLevelFieldName = ((BOS.Core.Report.ISysReportModel)this.View.Model).ReportProperty.GroupSummaryInfoData.GroupLevelFieldName;
                // This adds to the data source's own Fields list, so the change is visible to the
                // caller after this method returns.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(groupLevelFieldName)) dataSource.Fields.Add(groupLevelFieldName);
            }
            if (dataSource.Fields is List<string> fields)
            {
                foreach (string fieldKey in fields)
                {
                    RegisterDynamicProperty(dataSource, entityType, fieldKey);
                }
            }
            var sortFields = dataSource.GetSortFields();

            foreach (var sortItem in sortFields)
            {
                // The cast assumes every sort item of this data source is a
                // SystemR1PrintDataSortItem, and it throws otherwise.
                var systemSortItem = (SystemR1PrintDataSortItem)sortItem;
                var field = systemSortItem.getSortField();
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(field)) continue;
                RegisterDynamicProperty(dataSource, entityType, field);
            }



            R1PrintDataParameter parameter = dataSource.GetAssociateParameter();
            if (parameter != null)
            {
                BOS.Core.Metadata.EntityElement.Entity entity = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
                entity.RegisterNoteDynamicProperty(entityType);
            }
            if (this.IsDynamicColumn())
            {
                Entity entity = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
                if (entity is EntryEntity)
                {
                    var headerFields = ((BOS.Core.Report.ISysReportModel)this.View.Model).ReportHeader.GetChilds();
                    if (headerFields != null && headerFields.Count > 0)
                    {
                        for (int i = 0; i < headerFields.Count; i++)
                        {
                            // Header columns marked not printable get no property, so their values
                            // are dropped later in GetEntityFieldData.
                            if (headerFields[i].IsPrint)
                                RegisterDynamicProperty(dataSource, entityType, headerFields[i].Key);
                        }
                    }
                }
            }
            return entityType;
        }
        /// <summary>
        /// 根据单据类型和动态实体类型获取实体数据
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="objs"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetEntityData(DynamicObjectType objectType, DynamicObject[] objs)
        {
            DynamicObjectCollection objectCollection = new DynamicObjectCollection(objectType, null);
            if (objs != null)
            {
                foreach (DynamicObject obj in objs)
                {
                    objectCollection.Add(GetEntityFieldData(obj, objectType));
                }
            }
            return objectCollection;
        }

        /// <summary>
        /// 获取对象字段数据
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="objectType"></param>
        /// <returns></returns>
        private DynamicObject GetEntityFieldData(DynamicObject obj, DynamicObjectType objectType)
        {
            DynamicObject newObj = new DynamicObject(objectType);
            foreach (var prop in (ReadOnlyCollection<DynamicProperty>)(newObj.DynamicObjectType.Properties))
            {
                newObj[prop] = null;
                if (obj.DynamicObjectType.Properties.Contains(prop.Name))
                {
                    newObj[prop] = obj[prop.Name];
                }
            }
            return newObj;
        }

        /// <summary>
        /// The current item is the boxed page index, not page data.
        /// </summary>
        public object Current
        {
            get { return this.curPageIdx; }
        }

        /// <summary>
        /// With 3 pages the index goes -1→0, 0→1, 1→2, and at 2 the check 2+1&gt;=3 returns false
        /// without moving, so the index stays on the last page.
        /// </summary>
        public bool MoveNext()
        {
            if (this.curPageIdx + 1 >= this.totalPageCnt)
            {
                return false;
            }
            this.curPageIdx++;
            return true;
        }

        /// <summary>
        /// Rebuilds the cache, so every page is loaded again from the database after this call.
        /// </summary>
        public void Reset()
        {
            moveRptImpl.Refresh();
            this.curPageIdx = -1;
            this.totalPageCnt = this.MoveReportView.Model.ListCount;
        }

        /// <summary>
        /// Restarts the page walk but keeps the cached pages and the page count.
        /// </summary>
        public void ResetPageIdxOnly()
        {
            this.curPageIdx = -1;
        }

        /// <summary>
        /// Loads the export table in blocks of pages, caches each page's rows by index, and looks
        /// up the title set for each page.
        /// </summary>
        internal class MoveRptImpl
        {
            private readonly MoveRptAllPageDataProvider DataProvider;

            /// <summary>
            /// Keyed by page index; after a block loads, every index in that block has an entry, an
            /// empty table when the page has no rows.
            /// </summary>
            private ConcurrentDictionary<int, DataTable> PerPageReportDataCache;

            public MoveRptImpl(MoveRptAllPageDataProvider dataProvider)
            {
                DataProvider = dataProvider;
            }

            /// <summary>
            /// Checks the export settings and replaces the cache with an empty one; until this
            /// runs, GetReportPageData throws.
            /// </summary>
            internal void Refresh()
            {
                if (MoveRptAllPage == null)
                {
                    throw new KDException("MoveRptAllPageDataProvider.MoveRptImpl", "MoveRptAllPage is null");
                }
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(MoveRptAllPage.AllPageTableName))
                {
                    throw new KDException("", ResManager.LoadKDString("ExportAllPage导出模式下，必须指定AllPageTableName值", "002012030032881", SubSystemType.FORM));
                }
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(MoveRptAllPage.AllPageSplitColName))
                {
                    throw new KDException("", ResManager.LoadKDString("ExportAllPage导出模式下，必须指定AllPageSplitColName值，用于区分不同维度数据", "002012000013131", SubSystemType.FORM));
                }

                PerPageReportDataCache = new ConcurrentDictionary<int, DataTable>();
            }

            private BOS.Core.Report.MoveRptAllPage MoveRptAllPage
            {
                get
                {
                    return DataProvider.MoveRptAllPage;
                }
            }

            private Context QueryContext
            {
                get
                {
                    return DataProvider.Context;
                }
            }
            private Context _queryDBContext = null;
            /// <summary>
            /// Resolved on first use and then reused. It uses the separate query database context
            /// unless the report property DisabledQueryContext turns that off, and it falls back to
            /// the provider's own context.
            /// </summary>
            private Context QueryDBContext
            {
                get
                {
                    if (_queryDBContext == null)
                    {
                        if (this.DataProvider != null
                            && this.DataProvider.View != null
                            && this.DataProvider.View.Model != null
                            && this.DataProvider.View.Model is ISysReportModel)
                        {
                            //报表支持配置数据库实例,根据开关判断当前数据查询库使用哪个实例
                            ISysReportModel result = this.DataProvider.View.Model as ISysReportModel;
                            if (result != null
                                && result.ReportProperty != null
                                && !result.ReportProperty.DisabledQueryContext)
                            {
                                _queryDBContext = this.DataProvider.Context.GetQueryDBContext();
                            }
                        }
                        if (_queryDBContext == null) _queryDBContext = this.DataProvider.Context;
                    }
                    return _queryDBContext;
                }
            }
            private static int LoadPageSize = 50;
            /// <summary>
            /// loadSize is inclusive at both ends: start 50 with size 49 reads split values 50
            /// through 99 in one query, then splits the result into 50 per-page tables.
            /// </summary>
            private void LoadPage(int startPageIdx, int loadSize)
            {
                //加载当前页，从数据库补充50页的
                string sql = string.Format("SELECT * FROM {0} WHERE {1}  BETWEEN {2}  AND {3} ", MoveRptAllPage.AllPageTableName, MoveRptAllPage.AllPageSplitColName, startPageIdx, (startPageIdx + loadSize));
                sql = DbQueryUtils.OptimizeSelectSQL(QueryDBContext, sql, true);
                DataTable tbl_all = DBServiceHelper.ExecuteDataSet(QueryDBContext, sql).Tables[0];
                for (int pageIdx = startPageIdx; pageIdx <= startPageIdx + loadSize; pageIdx++)
                {
                    var rows = tbl_all.Select(string.Format("{0} = '{1}'", MoveRptAllPage.AllPageSplitColName, pageIdx));
                    // An empty clone keeps the column layout and still marks the page as loaded,
                    // so pages with no rows are not queried again.
                    DataTable tbl = rows.Any() ? rows.CopyToDataTable() : tbl_all.Clone();
                    PerPageReportDataCache[pageIdx] = tbl;
                }
            }

            /// <summary>
            /// Pages load in aligned blocks of LoadPageSize. Index 73 gives 73/50*50 = 50, so pages
            /// 50 to 99 load together. The check is repeated inside the lock so that callers who
            /// race on one block trigger only one load.
            /// </summary>
            internal DataTable GetReportPageData(int pageIdx)
            {
                if (PerPageReportDataCache == null)
                    throw new KDException("MoveRptAllPageDataProvider.MoveRptImpl", "MoveRptAllPage is null");

                if (PerPageReportDataCache.ContainsKey(pageIdx))
                    return PerPageReportDataCache[pageIdx];

                lock (this)
                {

                    if (PerPageReportDataCache.ContainsKey(pageIdx))
                        return PerPageReportDataCache[pageIdx];

                    //加载当前页，从数据库补充50页的
                    int firstPageIdxOfLoadPage = pageIdx / LoadPageSize * LoadPageSize;

                    LoadPage(firstPageIdxOfLoadPage, LoadPageSize - 1);
                }
                if (PerPageReportDataCache.ContainsKey(pageIdx))
                    return PerPageReportDataCache[pageIdx];

                return null;
            }

            /// <summary>
            /// Returns null when no titles exist for all pages or when this page index has no
            /// entry.
            /// </summary>
            internal ReportTitles GetReportPageTitle(int pageIdx)
            {
                if (MoveRptAllPage.AllPageSplitTitles == null || !MoveRptAllPage.AllPageSplitTitles.ContainsKey(pageIdx))
                    return null;
                return MoveRptAllPage.AllPageSplitTitles[pageIdx];
            }
        }

    }
}
