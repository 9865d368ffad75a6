/*
 * Adds computed "dynamic" fields to print data that comes from a SQL report. FillDynamicField
 * first calls Validate on the data source. If that passes, it copies the package data with the
 * extra field keys added and runs each field's expression on the copy. The report's view and model
 * are looked up from the data provider each time they are used. GetHeadDynamicObject uses
 * GetDynamicObjectType to build a header row from the filter rows currently on the report model.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.Framework.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.NotePrinting.Framework.DataSource
{
    class NSqlRptDataSource
    {
        readonly SQLReportNoteDataProvider DataProvider;
        readonly SqlRptElement SqlRptElement;
        public NSqlRptDataSource(SQLReportNoteDataProvider dataProvider)
        {
            // SqlRptElement is built once, from BusinessInfo, and Validate uses its field maps, so
            // the provider must exist before anything else.
            if (dataProvider == null) throw new System.Exception("dataProvider is null");
            this.DataProvider = dataProvider;
            SqlRptElement = new SqlRptElement(this.DataProvider.BusinessInfo);
        }

        /// <summary>
        /// Any early exit returns the caller's own packageData untouched, so validation or copy
        /// failures silently keep the original data. For example, keys ["A","A"] fail Validate and
        /// nothing is appended.
        /// </summary>
        internal PackageData<T> FillDynamicField<T>(R1PrintDataSource dataSource, PackageData<T> packageData)
        {
            if (packageData == null || packageData.Data == null || dataSource == null)
                return packageData;
            if (!Validate(dataSource))
                return packageData;
            if (dataSource.DynamicFieldExpressions == null || dataSource.DynamicFieldExpressions.Count <= 0)
                return packageData;
            // Expressions run on a copy that has one new column per DynamicFieldKey, never on the
            // input.
            var data = packageData.CopyAndAppendPackageData(dataSource.DynamicFieldExpressions.Select(x => x.DynamicFieldKey).ToList());
            if (data == null || data.Data == null)
                return packageData;
            data.RunExpression(dataSource);
            return data;
        }

        private ISQLReportView SqlReportView
        {
            get
            {
                return this.DataProvider.GetDynamicFormView() as ISQLReportView;
            }
        }

        private ISQLReportModel SqlRptModel
        {
            get
            {
                return SqlReportView == null ? null : SqlReportView.Model;
            }
        }

        /// <summary>
        /// The result's type holds one string property per field, so every property is given a
        /// value, an empty string if no filter row matches.
        /// </summary>
        private DynamicObject GetHeadDynamicObject(R1PrintDataSource dataSource)
        {
            DynamicObjectType dynamicObjectType = GetDynamicObjectType(dataSource);
            DynamicObject hobj = new DynamicObject(dynamicObjectType);
            // With no fields the object is returned still empty, and no filter lookup happens.
            if (dataSource.Fields.Count <= 0)
                return hobj;
            var model = SqlRptModel;
            var rows = (model != null && model.FilterParameter != null) ? model.FilterParameter.SQLFilterRows : null;
            if (rows == null)
                return hobj;
            Dictionary<string, SQLFilterRow> filterRowMap = new Dictionary<string, SQLFilterRow>();
            rows.ForEach(x =>
            {
                if (x == null || x.FilterField == null || x.FilterField.KeyWord == null)
                    return;
                // Rows are keyed by KeyWord, so a later row with the same keyword replaces an
                // earlier one.
                filterRowMap[x.FilterField.KeyWord] = x;
            });
            foreach (DynamicProperty dynamicProp in hobj.DynamicObjectType.Properties)
            {
                if (dynamicProp == null)
                    continue;
                SQLFilterRow temp = null;
                // A property named "X" is first matched to filter keyword "#X#" and, failing that,
                // to "@X@".
                if (!filterRowMap.TryGetValue($"#{dynamicProp.Name}#", out temp))
                    filterRowMap.TryGetValue($"@{dynamicProp.Name}@", out temp);
                hobj[dynamicProp] = temp == null ? string.Empty : temp.Value;
            }
            return hobj;
        }

        private DynamicObjectType GetDynamicObjectType(R1PrintDataSource dataSource)
        {
            DynamicObjectType dynamicObjectType = new DynamicObjectType("tempObject");
            // Fields are read only when the collection is really a List<string>; any other
            // collection type adds no simple properties.
            List<string> fields = dataSource.Fields as List<string>;
            if (fields != null)
            {
                foreach (string field in fields)
                {
                    string fieldkey = field;
                    if (fieldkey.Contains("."))
                    {
                        // A dotted field key is replaced by the StringUtils.GetString result for
                        // index 1 and separator ".".
                        fieldkey = StringUtils.GetString(fieldkey, 1, ".");
                    }
                    // This check stops a second registration when two fields reduce to the same
                    // key.
                    if (!dynamicObjectType.Properties.Contains(fieldkey))
                    {
                        dynamicObjectType.RegisterSimpleProperty(fieldkey, typeof(string), null, false,
                            new SimplePropertyAttribute()
                            {
                                Alias = fieldkey
                            });
                    }
                }
            }
            var pm = dataSource.GetAssociateParameter();
            if (pm != null)
            {
                // The entity's note properties are added to the type only when the data source has
                // an associate parameter.
                var be = this.DataProvider.BusinessInfo.GetEntity(dataSource.DataSourceId);
                be.RegisterNoteDynamicProperty(dynamicObjectType);
            }
            return dynamicObjectType;
        }

        /// <summary>
        /// 验证数据配置正确性
        /// </summary>
        private bool Validate(R1PrintDataSource dataSource)
        {
            // No expressions means nothing can clash, so this counts as valid.
            if (dataSource.DynamicFieldExpressions == null || dataSource.DynamicFieldExpressions.Count <= 0)
                return true;
            var be = this.DataProvider.BusinessInfo.GetEntity(dataSource.DataSourceId);
            StringBuilder errors = new StringBuilder();
            HashSet<string> exsit = new HashSet<string>();
            foreach (var item in dataSource.DynamicFieldExpressions)
            {
                if (item == null)
                    continue;
                var ex = false;
                // Header fields are stored in wrapped "#key#" or "@key@" form, so both forms are
                // checked; entry fields are looked up by the bare key.
                if (be is HeadEntity)
                {
                    ex = SqlRptElement.HeadFieldMap != null && (SqlRptElement.HeadFieldMap.ContainsKey($"#{item.DynamicFieldKey}#")
                        || SqlRptElement.HeadFieldMap.ContainsKey($"@{item.DynamicFieldKey}@"));
                }
                else
                {
                    ex = SqlRptElement.EntryFieldMap != null && SqlRptElement.EntryFieldMap.ContainsKey(item.DynamicFieldKey);
                }
                if (ex)
                {
                    errors.AppendLine($"异常：数据源{dataSource.DataSourceId}中，存在动态字段标识{item.DynamicFieldKey}与单据上的字段标识一致;");
                }
                // The first use of a key is only recorded; each repeat after it adds a duplicate
                // error.
                if (exsit.Contains(item.DynamicFieldKey))
                {
                    errors.AppendLine($"异常：数据源{dataSource.DataSourceId}中，存在动态字段标识{item.DynamicFieldKey}相同的动态标识符，会导致值冲突问题;");
                }
                exsit.Add(item.DynamicFieldKey);
            }
            // The collected messages are not returned; a single error is enough to make the whole
            // data source fail.
            if (errors.Length > 0)
            {
                return false;
            }
            return true;
        }
    }
}
