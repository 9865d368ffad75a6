/*
 * Supplies print rows for a system report view to the note printing engine. GetData builds a
 * dynamic object type from the data source's fields, sort fields, group level field and printable
 * header columns. A head entity gets one row of report titles, and any other entity gets the
 * report's table rows, optionally grouped. Image values are then turned into bytes, a plugin may
 * replace the rows, and the result is formatted into cell values. IMoveReportView views fetch
 * export data once into _data, which both title and row reading share; other views read from the
 * model while temporarily swapping the report filter string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Framework.Common;
using Kingdee.BOS.NotePrinting.Framework.DataSource;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
    /// <summary>
    /// 系统报表（旧版）数据提供器
    /// </summary>
    public class SysReportNoteDataProvider : BaseDataProvider
    {
        #region 构造
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="view"></param>
        /// <param name="eventProxy"></param>
        public SysReportNoteDataProvider(IDynamicFormView view, DynamicFormViewPlugInProxy eventProxy)
        {
            // Context and BusinessInfo come from the view; InitOption runs only after all four
            // members are assigned.
            this.View = view;
            this.Context = view.Context;
            this.BusinessInfo = view.BusinessInfo;
            this.EventProxy = eventProxy;
            InitOption(view);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="view"></param>
        /// <param name="metadata"></param>
        /// <param name="eventProxy"></param>
        public SysReportNoteDataProvider(IDynamicFormView view, FormMetadata metadata, DynamicFormViewPlugInProxy eventProxy)
        {
            // Differs from the first constructor only in taking BusinessInfo from the given
            // metadata, which is also kept in FormMetadata.
            this.View = view;
            this.Context = view.Context;
            this.FormMetadata = metadata;
            this.BusinessInfo = metadata.BusinessInfo;
            this.EventProxy = eventProxy;
            InitOption(view);
        }

        /// <summary>
        /// Export data cached on first use for IMoveReportView views and shared by
        /// GetReportConditionData and GetEntityData; once set, every later call on this instance
        /// reuses it.
        /// </summary>
        private IReportData _data = null;
        #endregion

        /// <summary>
        /// Marker value for a field the user may not view; StatGroupData copies it into group rows.
        /// </summary>
        private const string NoPermissionVal = "***";

        /// <summary>
        /// 获取单据集
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatedDatas"></param>
        /// <returns></returns>
        public override DynamicObjectCollection GetData(R1PrintDataSource dataSource, out IList formatedDatas)
        {
            // formatedDatas stays null on every early return.
            formatedDatas = null;
            if (dataSource == null)
                return null;
            // With dynamic columns an entry source may arrive without a field list; an empty list
            // lets RegisterDynamicProperty add the printable header columns instead of returning
            // null below.
            if (dataSource.Fields == null && IsDynamicColumn() && BusinessInfo.GetEntity(dataSource.DataSourceId) is EntryEntity)
            {
                dataSource.Fields = new List<string>();
            }
            if (dataSource.Fields == null)
                return null;

            // Moving the model's CurrentPosition to pageIndex selects which sub-report the
            // following read uses.
            if (this.isPrintAllData)
            {
                (this.View as IMoveReportView).Model.CurrentPosition = this.pageIndex;//质量概览，现场概览，项目概览，需要设置当前页面
            }

            DynamicObjectCollection resultSet = GetReportData(dataSource);

            // The formatted list is derived from the same rows that are returned, so both stay in
            // step.
            formatedDatas = this.FormatCellValue(resultSet);

            return resultSet;
        }

        private DynamicObjectCollection GetReportData(R1PrintDataSource dataSource)
        {
            DynamicObjectCollection resultSet = null;
            DynamicObjectType dynamicObjectType = RegisterDynamicProperty(dataSource);
            Entity entity = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
            // Head entities get one row built from report titles; every other entity gets table
            // rows.
            if (entity is HeadEntity)
            {
                // Dynamic field properties are added only for head entities, before the title row
                // is built.
                RegisterDynamicFieldProperty(dataSource, dynamicObjectType);
                resultSet = GetReportConditionData(dataSource, dynamicObjectType);
            }
            else
            {
                resultSet = GetEntityData(dataSource, dynamicObjectType);
                // Grouping needs both group-by keys and group fields; a null result skips it.
                if (resultSet != null && dataSource.GroupBy.Count > 0 && dataSource.GroupFields.Count > 0)
                {
                    resultSet = GroupData(dataSource, resultSet);
                }
            }

            if (!ListUtils.IsEmpty(resultSet))
            {
                // Image conversion runs only when there are rows.
                FormatValue(resultSet);
            }

            if (EventProxy != null)
            {
                // The plugin receives the built rows and an empty field list; if it returns
                // DataObjects, they replace the result, copied into the type the plugin supplies.
                PreparePrintDataEventArgs e = PluginPreparePrintData(dataSource, new List<string>(), dynamicObjectType, resultSet);
                if (e.DataObjects != null)
                {
                    resultSet = this.GetEntityData(e.DynamicObjectType, e.DataObjects);
                }
            }
            return resultSet;
        }

        private DynamicObjectCollection GetEntityData(DynamicObjectType objectType, DynamicObject[] objs)
        {
            // A null array yields an empty collection, not null.
            DynamicObjectCollection resultSet = new DynamicObjectCollection(objectType);
            if (objs != null)
            {
                foreach (DynamicObject dObj in objs)
                {
                    resultSet.Add(GetEntityFieldData(dObj, objectType));
                }
            }

            return resultSet;
        }

        private DynamicObject GetEntityFieldData(DynamicObject obj, DynamicObjectType objectType)
        {
            // Properties are matched by name, so the source type may differ; names the source
            // lacks stay null.
            DynamicObject dynamicObject = new DynamicObject(objectType);
            foreach (DynamicProperty dyProperty in dynamicObject.DynamicObjectType.Properties)
            {
                dynamicObject[dyProperty] = null;
                if (obj.DynamicObjectType.Properties.Contains(dyProperty.Name))
                {
                    dynamicObject[dyProperty] = obj[dyProperty.Name];
                }
            }
            return dynamicObject;
        }

        /// <summary>
        /// 查询条件
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="objectType"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetReportConditionData(R1PrintDataSource dataSource, DynamicObjectType objectType)
        {
            // Builds exactly one row whose properties hold report title values.
            DynamicObjectCollection resultSet = new DynamicObjectCollection(objectType);
            DynamicObject dynamicObject = new DynamicObject(objectType);

            #region 获取标题 - 兼容单据控件的报表
            // For IMoveReportView the titles come from the cached export data at the current
            // position, fetched only if _data is still null.
            if (View is IMoveReportView)
            {
                if (null == _data)
                {
                    _data = ((ISysReportModel)this.View.Model).GetExportData(0, -1, (View as IMoveReportView).Model.CurrentPosition);
                }
                this.reportTitles = _data.ReportTitles;
            }
            else
            {
                this.reportTitles = ((ISysReportModel)this.View.Model).GetReportTitles();
            }
            #endregion 获取标题 

            // Title keys match property names ignoring case and the first match wins, e.g. title
            // key FDate fills property fdate with its TitleValue; properties with no title become
            // null.
            foreach (DynamicProperty dynamicProperty in dynamicObject.DynamicObjectType.Properties)
            {
                //标题行也在数据包里一起传 以匹配项的形式传
                if (this.reportTitles != null
                    && this.reportTitles.Where(p => p.TitleKey.Equals(dynamicProperty.Name, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() is ReportTitle rt)
                {
                    dynamicObject[dynamicProperty] = rt.TitleValue;
                }
                else
                {
                    dynamicObject[dynamicProperty] = null;
                }


            }
            resultSet.Add(dynamicObject);
            var resultPackage = new PackageData<DynamicObjectCollection>(resultSet);

            // 放在最后供表头重写
            var finalResultPackage = DataSourceUtil.FillDynamicField(this, dataSource, resultPackage);

            if (finalResultPackage != null)
            {
                resultSet = finalResultPackage.Data;
            }

            return resultSet;
        }


        /// <summary>
        /// DataTable counterpart for entry rows: a null table is returned as is, and a null package
        /// leaves the source table unchanged.
        /// </summary>
        private DataTable FillDynamicField(R1PrintDataSource dataSource, DataTable srcTable)
        {
            if (srcTable == null)
                return srcTable;
            var resultPackage = new PackageData<DataTable>(srcTable);

            // 放在最后供表头重写
            var finalResultPackage = DataSourceUtil.FillDynamicField(this, dataSource, resultPackage);
            return finalResultPackage != null ? finalResultPackage.Data : srcTable;
        }

        /// <summary>
        /// 获取单据体数据
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="objectType"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetEntityData(R1PrintDataSource dataSource, DynamicObjectType objectType)
        {
            // Produces the report rows as a DataTable and maps each row onto objectType; null is
            // returned only when the table ends up null.
            DataTable dt = new DataTable();

            #region 兼容单据控件的报表
            if (View is IMoveReportView)
            {
                if (null == _data)
                {
                    _data = ((ISysReportModel)this.View.Model).GetExportData(0, -1, (View as IMoveReportView).Model.CurrentPosition);
                }
                if (_data != null)
                {
                    // Dynamic fields are written into the cached export data's own table, so later
                    // reuse of _data sees them.
                    _data.DataSource = FillDynamicField(dataSource, _data.DataSource);
                }
                // The print table is built from the export data, then the dynamic field columns
                // are filled again from its source table.
                dt = ((ISysReportViewService)View).GetPrintData(_data);
                if (_data != null && dataSource.DynamicFieldExpressions != null)
                    DataTableUtil.FillDataTableSpecColumnByTable(dt, _data.DataSource, dataSource.DynamicFieldExpressions.Select(x => x.DynamicFieldKey).ToList(), this.View);
            }
            #endregion 

            else
            {
                // The row count bounds the read below to rows 0 through rowCount.
                var rowCount = ((ISysReportModel)this.View.Model).GetRowCount();
                // The data source filter is applied by prefixing "##" to the report filter string;
                // the original is saved so finally can restore it whether or not reading fails.
                var originalFilter = ((ISysReportModel)this.View.Model).RptParams.FilterParameter.FilterString;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dataSource.FilterString))
                {
                    ((ISysReportModel)this.View.Model).RptParams.FilterParameter.FilterString = "##" + dataSource.FilterString;
                }
                try
                {
                    // When the model returns a table, it is run through column value formatting
                    // for printing rather than export.
                    var srcDt = ((ISysReportModel)View.Model).GetData(0, rowCount);
                    if (srcDt != null)
                    {
                        srcDt = FillDynamicField(dataSource, srcDt);

                        ReportData reportData = new ReportData() { DataSource = srcDt };
                        ReportFormatParameter parameter = new ReportFormatParameter
                        {
                            ReportData = reportData,
                            FormmatType = FormatType.ColumnValueFormat,
                            IsExport = false,
                            IsPrint = true
                        };
                        dt = ((ISysReportViewService)this.View).FormatTableWithParameter(parameter);
                        // Dynamic field columns are filled from the unformatted source table after
                        // formatting.
                        if (dataSource.DynamicFieldExpressions != null) DataTableUtil.FillDataTableSpecColumnByTable(dt, srcDt, dataSource.DynamicFieldExpressions.Select(x => x.DynamicFieldKey).ToList(), this.View);
                    }
                    else
                    {
                        // When the model returns no table, the view builds print data for the same
                        // row range instead.
                        dt = ((ISysReportViewService)View).GetPrintData(0, rowCount);
                    }
                }
                catch (System.Exception e)
                {
                    throw e;
                }
                finally
                {
                    ((ISysReportModel)this.View.Model).RptParams.FilterParameter.FilterString = originalFilter;
                }
            }


            if (null != dt)
            {
                DynamicObjectCollection resultSet = new DynamicObjectCollection(objectType);
                // Each DataRow becomes one object of objectType.
                foreach (DataRow dr in dt.Rows)
                {
                    resultSet.Add(GetEntityFieldData(dr, objectType));
                }
                return resultSet;
            }
            return null;
        }

        /// <summary>
        /// Columns are looked up by property name; a missing column leaves the property null, and a
        /// present value, including DBNull, is copied unchanged.
        /// </summary>
        private DynamicObject GetEntityFieldData(DataRow dr, DynamicObjectType objectType)
        {
            DynamicObject dynamicObject = new DynamicObject(objectType);
            foreach (DynamicProperty dyProperty in dynamicObject.DynamicObjectType.Properties)
            {
                dynamicObject[dyProperty] = null;
                if (dr.Table.Columns.Contains(dyProperty.Name))
                {
                    dynamicObject[dyProperty] = dr[dyProperty.Name];
                }
            }
            return dynamicObject;
        }

        /// <summary>
        /// 注册动态属性
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        private DynamicObjectType RegisterDynamicProperty(R1PrintDataSource dataSource)
        {
            // Every property is a simple property typed object, so any column value fits.
            // Properties are added in this order: source fields, sort fields, associate parameter
            // properties, then printable dynamic header columns; repeated names are skipped.
            DynamicObjectType dt = new DynamicObjectType("tempObject");
            // With group summary on, the group level field is appended to dataSource.Fields
            // itself, so the data source keeps it after this call.
            if (((ISysReportModel)View.Model).ReportProperty.IsGroupSummary)
            {
                string groupFieldKey = ((ISysReportModel)View.Model).ReportProperty.GroupSummaryInfoData.GroupLevelFieldName;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(groupFieldKey))
                    dataSource.Fields.Add(groupFieldKey);
            }
            // Only a List<string> is walked here; any other list type adds no field properties.
            if (dataSource.Fields is List<string> forders)
            {
                foreach (var f in forders)
                {
                    var fieldKey = f;
                    RegisterDynamicProperty(dataSource, dt, fieldKey);
                }
            }
            R1PrintDataSortItem[] les = dataSource.GetSortFields();
            foreach (var item in les)
            {
                // Each sort item is cast to SystemR1PrintDataSortItem, and blank sort keys add
                // nothing.
                SystemR1PrintDataSortItem rsds = (SystemR1PrintDataSortItem)item;
                var fieldKey = rsds.getSortField();
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey)) RegisterDynamicProperty(dataSource, dt, fieldKey);
            }

            //添加关联组
            R1PrintDataParameter ps = dataSource.GetAssociateParameter();
            // When an associate parameter exists, the entity registers its own note properties on
            // the type.
            if (ps != null)
            {
                Entity en = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
                en.RegisterNoteDynamicProperty(dt);
            }
            //动态单据体信息
            if (IsDynamicColumn())
            {
                Entity entity = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
                if (entity is EntryEntity)
                {
                    List<ListHeader> childs = ((ISysReportModel)View.Model).ReportHeader.GetChilds();
                    if (childs != null && childs.Count > 0)
                    {
                        for (int i = 0; i < childs.Count; i++)
                        {
                            if (childs[i].IsPrint)
                                RegisterDynamicProperty(dataSource, dt, childs[i].Key);
                        }
                    }
                }
            }
            return dt;
        }

        private void RegisterDynamicProperty(R1PrintDataSource dataSource, DynamicObjectType dt, string fieldKey)
        {
            // A dotted key is reduced to the segment StringUtils.GetString returns for index 1,
            // and that segment is used as both property name and alias.
            var fieldKey2 = fieldKey;
            if (fieldKey2.Contains("."))
            {
                fieldKey2 = StringUtils.GetString(fieldKey, 1, ".");
            }
            // An existing property name is not registered again, so duplicate keys from fields,
            // sorts and headers collapse into one.
            if (!dt.Properties.Contains(fieldKey2))
            {
                dt.RegisterSimpleProperty(fieldKey2, typeof(object), null, false, new SimplePropertyAttribute { Alias = fieldKey2 });
            }
        }

        #region 处理动态列
        /// <summary>
        /// 是否动态列
        /// </summary>
        /// <returns></returns>
        private bool IsDynamicColumn()
        {
            // False without a view; otherwise true when the report's columns are not laid out in
            // the UI designer.
            bool result = false;
            if (this.View != null)
                result = !((ISysReportModel)this.View.Model).ReportProperty.IsUIDesignerColumns;
            return result;
        }
        #endregion

        /// <summary>
        /// Set by GetNotAllowFieldList; it becomes an empty list rather than null when the service
        /// reports nothing for this form.
        /// </summary>
        List<string> notAllowViewFieldList = null;

        private SysReportPermission reportPermission = null;

        internal SysReportPermission ReportPermission
        {
            get
            {
                // Built on first access from the view's subsystem id and form, then reused.
                if (this.reportPermission == null) this.reportPermission = new SysReportPermission(this.Context, this.View.Model.SubSytemId, this.View.BillBusinessInfo.GetForm());
                return this.reportPermission;
            }
        }

        private string orgIsolationKey = null;

        private string OrgIsolationKey
        {
            get
            {
                // Resolved once from the report form; when the form is not a SysReportForm or has
                // no key, an empty string is stored so the lookup is not repeated.
                if (orgIsolationKey == null)
                {
                    SysReportForm form = this.View.BillBusinessInfo.GetForm() as SysReportForm;
                    if (form != null)
                    {
                        this.orgIsolationKey = form.OrgIsolationKey;
                    }
                }
                if (orgIsolationKey == null)
                {
                    orgIsolationKey = string.Empty;
                }
                return orgIsolationKey;
            }
        }

        private void GetNotAllowFieldList()
        {
            Form form = BusinessInfo.GetForm();
            BusinessObject obj = new BusinessObject
            {
                Id = form.Id,
                pkId = form.Id,
                PermissionControl = form.SupportPermissionControl,
                SubSystemId = form.SubsysId
            };
            var objs = new List<BusinessObject>() { obj };

            // Asks the permission service which fields of this form the user may not view, keyed
            // by form id.
            Dictionary<string, List<string>> notAllowFieldList = PermissionServiceHelper.GetNotAllowFieldList(this.Context, objs, FieldInv.NoInv);
            if (notAllowFieldList != null && notAllowFieldList.ContainsKey(form.Id))
                this.notAllowViewFieldList = notAllowFieldList[form.Id];

            if (notAllowViewFieldList == null)
                notAllowViewFieldList = new List<string>();
        }

        internal override bool GetFieldPermission(MultiCursorRowSet rowSet, string field)
        {
            // Every field permission check goes through the organisation isolation rules below.
            return IsAllowViewFieldOrgIsolate(rowSet, field);
        }

        private bool IsAllowViewFieldOrgIsolate(MultiCursorRowSet rowSet, string strKey)
        {
            if (ReportPermission == null)
                return false;
            // Without an isolation key, the field is checked without an organisation.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(OrgIsolationKey))
                return ReportPermission.IsAllowViewField(strKey);
            else if (this.ReportTitles != null && this.ReportTitles.GetOrgIsolateParam(orgIsolationKey).Item1)
            {
                // When the report titles carry an isolation parameter whose Item1 is true, the
                // field is checked against the organisation in Item2.
                return ReportPermission.IsAllowViewField(ReportTitles.GetOrgIsolateParam(orgIsolationKey).Item2, strKey);
            }
            else
            {
                // Otherwise the organisation comes from the current row's value under the
                // isolation key; a row lacking that property falls back to the plain check.
                DynamicObject drow = rowSet.GetCurRowData();
                if (drow != null && drow.DynamicObjectType.Properties.ContainsKey(this.orgIsolationKey))
                {
                    // A value that cannot be converted gives organisation id 0.
                    long orgId = ObjectUtils.Object2Int64(drow[this.OrgIsolationKey], 0);
                    return ReportPermission.IsAllowViewField(orgId, strKey);
                }
                else
                    return ReportPermission.IsAllowViewField(strKey);
            }
        }

        protected override void StatGroupData(List<DynamicObject> groupDataObjects, DynamicObject targetObj, int statType, DynamicProperty prop)
        {
            // If any row in the group holds the no-permission marker, the marker is copied to the
            // target and no statistic is computed for that property.
            foreach (var item in groupDataObjects)
            {
                if (ObjectUtils.Object2String(item[prop]) == NoPermissionVal)
                {
                    targetObj[prop] = item[prop];
                    return;
                }
            }
            base.StatGroupData(groupDataObjects, targetObj, statType, prop);
        }

        private void FormatValue(DynamicObjectCollection dyCollection)
        {
            if (ListUtils.IsEmpty(dyCollection))
                return;
            try
            {
                // fieldCache shares field lookups across all rows and properties of this call.
                Dictionary<string, Field> fieldCache = new Dictionary<string, Field>();
                foreach (var o in dyCollection)
                {
                    var objType = o.DynamicObjectType.Properties;
                    int dyPropertyCount = objType.Count;
                    for (int j = 0; j < dyPropertyCount; j++)
                    {
                        var pName = objType[j].Name;
                        // A property whose value resolves to an image field value is replaced by
                        // the image bytes; other values are left untouched.
                        if (GetBasePropertyFieldImageValue(pName, BusinessInfo, o[pName], fieldCache, out byte[] img))
                        {
                            o[pName] = img;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An error is logged and stops conversion, leaving rows not yet reached unchanged.
                LoggerWithContext.Error(this.Context, "NotePrint", "SysReportNoteDataProvider.FormatValue", e);
            }
            finally
            {
                // The image cache is released after every run, success or failure, so images are
                // loaded again on the next call.
                if (imageCacheDictionary != null)
                {
                    imageCacheDictionary.Clear();
                    imageCacheDictionary = null;
                }
            }
        }

        #region 兼容升级
        /// <summary>
        /// 是否可能获取到所有数据 -- 例如 理论底稿的各种图形
        /// </summary>
        public bool isPrintAllData = false;

        /// <summary>
        /// 当前下一个要打印的子报表索引
        /// </summary>
        public int pageIndex = 0;

        /// <summary>报表的标题。</summary>
        public ReportTitles reportTitles;

        /// <summary>
        /// Read by the permission checks; in this class the field is set only by
        /// GetReportConditionData, so it stays null until a head source has been read unless set
        /// from outside.
        /// </summary>
        internal ReportTitles ReportTitles => reportTitles;
        #endregion
    }
}
