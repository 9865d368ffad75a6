/*
 * Supplies print data for an SQL report form. GetData exports every report row from the view,
 * using the print's own ordering for the export. It then puts back the report's previous sort
 * string and builds a DynamicObjectCollection. For a head entity, that collection is a single row
 * of filter values; for any other entity, it is one row per exported DataRow, with dynamic fields
 * filled and optional grouping applied. When a plugin proxy exists, the plugin may replace the
 * rows, and formatted cell values are computed from the final collection.
 */
using Kingdee.BOS.Collections;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.NotePrinting.Framework.DataSource;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Entity = Kingdee.BOS.Core.Metadata.EntityElement.Entity;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
    /// <summary>
    /// 分析表的数据提供者实现
    /// </summary>
    public class SQLReportNoteDataProvider : BaseDataProvider
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="view">
        /// 动态表单视图对象
        /// </param>
        public SQLReportNoteDataProvider(IDynamicFormView view, DynamicFormViewPlugInProxy eventProxy)
        {
            // This constructor takes BusinessInfo from the view and leaves FormMetadata unset.
            // InitOption runs last, after all members are assigned.
            this.View = view;
            this.Context = view.Context;
            this.BusinessInfo = view.BusinessInfo;
            this.EventProxy = eventProxy;
            this.InitOption(view);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="view">
        /// 动态表单视图对象
        /// </param>
        /// <param name="metadata">
        /// 动态表单元数据
        /// </param>
        public SQLReportNoteDataProvider(IDynamicFormView view, FormMetadata metadata, DynamicFormViewPlugInProxy eventProxy)
        {
            // This constructor takes both FormMetadata and BusinessInfo from the supplied metadata
            // instead of the view.
            this.View = view;
            this.Context = view.Context;
            this.FormMetadata = metadata;
            this.BusinessInfo = metadata.BusinessInfo;
            this.EventProxy = eventProxy;
            this.InitOption(view);
        }

        /// <summary> 
        /// 取单据数据
        /// </summary>
        /// <param name="dataSource">打印数据来源描述对象</param>
        /// <param name="formatedDatas">检索字段格式化值</param>
        /// <returns>单据数据集合</returns>
        public override DynamicObjectCollection GetData(R1PrintDataSource dataSource, out IList formatedDatas)
        {
            // The out value stays null on every early return.
            formatedDatas = null;
            if (dataSource == null) return null;
            if (dataSource.Fields == null) return null;

            // The row count is read once, so the export covers rows 0 through rowCount of the
            // current report.
            int rowCount = ((ISQLReportModel)this.View.Model).GetRowCount();
            // 缓存数据
            string sortStringCaching = string.Empty;
            // 当前单据是否已有排序
            if (((ISQLReportModel)this.View.Model).FilterParameter != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(((FilterParameter)((ISQLReportModel)this.View.Model).FilterParameter).SortString))
            {
                // The report's current sort string is saved so it can be written back after the
                // export.
                sortStringCaching = ((FilterParameter)((ISQLReportModel)this.View.Model).FilterParameter).SortString;
            }
            // 判断设置的排序字段
            string orderByClause = this.GetOrderByClause(dataSource);
            // The report's sort is overridden only when the print defines an ordering and a filter
            // parameter exists to hold it.
            if (!string.IsNullOrWhiteSpace(orderByClause) && ((ISQLReportModel)this.View.Model).FilterParameter != null)
            {
                // 使用当前排序的字段
                ((FilterParameter)((ISQLReportModel)this.View.Model).FilterParameter).SortString = orderByClause;
            }

            // Export runs while SortString holds the print ordering; the caching and restore
            // around it are skipped when FilterParameter is null.
            DataTable dataTable = ((ISQLReportViewService)this.View).GetExportData(0, rowCount);

            // 还原
            if (((ISQLReportModel)this.View.Model).FilterParameter != null)
            {
                ((FilterParameter)((ISQLReportModel)this.View.Model).FilterParameter).SortString = sortStringCaching;
            }
             
            R1PrintDataParameter cond = dataSource.GetAssociateParameter();
            DynamicObjectCollection collection = this.GetReportData(cond, dataSource, dataTable);
            // Formatting runs on the final collection, after any rows supplied by a plugin.
            formatedDatas = this.FormatCellValue(collection);
            return collection;
        }

        /// <summary>
        /// 取单据数据
        /// </summary>
        /// <param name="parms">关联查询参数</param>
        /// <param name="dataSource">打印数据来源描述对象</param>
        /// <param name="dt">报表导出数据</param>
        /// <returns>数据集合</returns>
        private DynamicObjectCollection GetReportData(R1PrintDataParameter parms, R1PrintDataSource dataSource, DataTable dt)
        {
            DynamicObjectCollection dyNamicDataCollection = null;

            // A head entity gets its data from the report's filter conditions. Every other entity
            // gets it from the exported rows.
            Entity entity = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
            if (entity is Core.Metadata.EntityElement.HeadEntity)
            {
                dyNamicDataCollection = this.GetReportConditionData(dataSource);

                PackageData<DynamicObjectCollection> pkg = new PackageData<DynamicObjectCollection>(dyNamicDataCollection);
                PackageData<DynamicObjectCollection> retValue = DataSourceUtil.FillDynamicField<DynamicObjectCollection>(this, dataSource, pkg);
                if (retValue != null)
                {
                    dyNamicDataCollection = retValue.Data;
                }
            }
            else
            {
                dyNamicDataCollection = this.GetEntityData(dataSource, dt);
                // 附加动态字段,数据来源于其它实体,主要是排序
                PackageData<DynamicObjectCollection> pkg = new PackageData<DynamicObjectCollection>(dyNamicDataCollection);
                PackageData<DynamicObjectCollection> retValue = DataSourceUtil.FillDynamicField<DynamicObjectCollection>(this, dataSource, pkg);
                if (retValue != null)
                {
                    dyNamicDataCollection = retValue.Data;
                }

                // Grouping needs both GroupBy and GroupFields to be non-empty. It runs after the
                // dynamic fields are filled, so it can use them.
                if (dyNamicDataCollection != null && dataSource.GroupBy.Count > 0 && dataSource.GroupFields.Count > 0)
                {
                    dyNamicDataCollection = this.GroupData(dataSource, dyNamicDataCollection);
                }
            }
            if (this.EventProxy != null)
            {
                // 插件打印事件
                // 注册打印分组静态字段和动态字段到打印DynamicObjectCollection
                DynamicObjectType objectType = this.RegisterDynamicProperty(dataSource); 
                // The plugin receives a newly registered type, an empty list and the current rows.
                PreparePrintDataEventArgs e = this.PluginPreparePrintData(dataSource, new List<string>(), objectType, dyNamicDataCollection); 
                if (e.DataObjects != null)
                {
                    // When the plugin returns objects, each one is copied by property name onto
                    // the plugin's type, replacing the earlier collection.
                    dyNamicDataCollection = this.GetEntityData(e.DynamicObjectType, e.DataObjects);
                }
            }
            return dyNamicDataCollection;
        }

        private DynamicObjectCollection GetEntityData(DynamicObjectType objectType, DynamicObject[] objs)
        {
            DynamicObjectCollection ret = new DynamicObjectCollection(objectType);
            if (objs != null)
            {
                foreach (DynamicObject obj in objs)
                {
                    ret.Add(this.GetEntityFieldData(obj, objectType));
                }
            }

            return ret;
        }

        private DynamicObject GetEntityFieldData(DynamicObject obj, DynamicObjectType objectType)
        {
            DynamicObject ret = new DynamicObject(objectType);
            // Every target property starts as null and is filled only when the source has a
            // property of the same name. For example, with target A and B and a source holding
            // only A, B stays null.
            foreach (DynamicProperty item in ret.DynamicObjectType.Properties)
            {
                ret[item] = null;
                if (obj.DynamicObjectType.Properties.Contains(item.Name))
                {
                    ret[item] = obj[item.Name];
                }
            }
            return ret;
        }

        /// <summary>
        /// 取单据数据
        /// </summary>
        /// <param name="dataSource">打印数据来源描述对象</param>
        /// <returns>数据集合</returns>
        private DynamicObjectCollection GetReportConditionData(R1PrintDataSource dataSource)
        {
            DynamicObjectType objectType = this.RegisterDynamicProperty(dataSource);
            DynamicObjectCollection ret = new DynamicObjectCollection(objectType);
            DynamicObject objData = new DynamicObject(objectType);
            if (dataSource.Fields.Count > 0)
            {
                // 获取报表过滤参数
                List<SQLFilterRow> filterRows = ((Kingdee.BOS.Model.Report.SQLReportModel)this.View.Model).FilterParameter.SQLFilterRows;
                if (filterRows != null && filterRows.Count > 0)
                {
                    // 设置字段值信息
                    foreach (DynamicProperty item in objData.DynamicObjectType.Properties)
                    {

                        // A property named FDate first looks for a filter keyword "#FDate#", then
                        // for "@FDate@".
                        SQLFilterRow row = filterRows.Find(q => q.FilterField.KeyWord.Equals(string.Format("#{0}#", item.Name))) ?? filterRows.Find(q => q.FilterField.KeyWord.Equals(string.Format("@{0}@", item.Name)));

                        // An unmatched property gets an empty string. If there are no filter rows
                        // at all, the properties are left unset.
                        string value = row == null ? string.Empty : row.Value;
                        objData[item] = value;
                    }
                }
            }

            // The result always has exactly one row, even when the data source has no fields.
            ret.Add(objData);
            return ret;
        }

        /// <summary>
        /// 取单据数据
        /// </summary>
        /// <param name="dataSource">打印数据来源描述对象</param>
        /// <param name="dt">报表导出数据</param>
        /// <returns>数据集合</returns>
        private DynamicObjectCollection GetEntityData(R1PrintDataSource dataSource, DataTable dt)
        {
            DynamicObjectType objectType = this.RegisterDynamicProperty(dataSource);
            DynamicObjectCollection ret = new DynamicObjectCollection(objectType);
            foreach (DataRow row in dt.Rows)
            {
                ret.Add(this.GetEntityFieldData(row, objectType));
            }
            return ret;
        }

        private DynamicObject GetEntityFieldData(DataRow dr, DynamicObjectType objectType)
        {
            DynamicObject ret = new DynamicObject(objectType);
            foreach (DynamicProperty item in ret.DynamicObjectType.Properties)
            {
                ret[item] = null;
                // Columns are matched by property name. Cell values, including DBNull, are copied
                // as they are, and missing columns stay null.
                if (dr.Table.Columns.Contains(item.Name))
                {
                    ret[item] = dr[item.Name];
                }
            }
            return ret;
        }

        /// <summary>
        /// 注册动态属性
        /// </summary>
        /// <param name="dataSource">打印数据来源描述对象</param>
        /// <returns>数据集合模型</returns>
        private DynamicObjectType RegisterDynamicProperty(R1PrintDataSource dataSource)
        {
            DynamicObjectType newObjecType = new DynamicObjectType("tempObject", null, null, 0);
            List<string> fields = dataSource.Fields as List<string>;
            // Every field becomes a string property whose alias equals its registered name.
            foreach (string source in fields)
            {
                var field = source;
                if (field.Contains("."))
                {
                    // A dotted field name is reduced with StringUtils.GetString(field, 1, ".")
                    // before registration, so the registered name differs from the dotted one.
                    field = StringUtils.GetString(field, 1, ".");
                }
                // Names that repeat after reduction are registered only once.
                if (!newObjecType.Properties.Contains(field))
                {
                    newObjecType.RegisterSimpleProperty(field, typeof(string), null, false, new[] { new SimplePropertyAttribute() { Alias = field } });
                }
            }

            //打印字段自注册
            this.RegisterDynamicFieldProperty(dataSource, newObjecType);

            R1PrintDataParameter parms = dataSource.GetAssociateParameter();
            // The entity's own note properties are added only when the data source has an
            // associate parameter.
            if (parms != null)
            {
                Entity entity = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
                entity.RegisterNoteDynamicProperty(newObjecType);
            }
            return newObjecType;
        }
    }
}
