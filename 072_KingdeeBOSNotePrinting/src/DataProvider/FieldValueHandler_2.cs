/*
 * Turns base-data, multi-select base-data and multi-select assistant fields of a bill data package
 * into printable values. Each adapter is first prepared by InitObject, which keeps the field
 * metadata. It may then be given extra settings through InitParams, and only after that is it
 * asked for values through GetValue on each data object. The single-select adapter reads one
 * referenced object and returns its display, name or number property as stored. The two
 * multi-select adapters walk the collection of selected rows and join the chosen property of every
 * referenced object with commas, and they register a prototype instance with FieldDataHandler from
 * their static constructors.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using static Kingdee.BOS.NotePrinting.DataProvider.Query.BillDataSource.BillExpressContext.FieldTrans;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;



namespace Kingdee.BOS.NotePrinting.DataProvider
{
    /// <summary>
    /// 基础资料字段适配器,用于获取基础资料的字段值
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    internal class BaseDataFieldAdapter : AbstractFieldAdapter
    {
        /// <summary>
        /// Set by InitObject from the field passed in; it is null when that field is not a
        /// BaseDataField.
        /// </summary>
        private BaseDataField adapterField;
        /// <summary>
        /// Context of the data provider, used in display mode to load the lookup form's cached
        /// metadata.
        /// </summary>
        private Context ctx;
        /// <summary>
        /// False until InitParams receives a bool as its first argument; it chooses between the
        /// display-field branch and the name/number branch of GetValue.
        /// </summary>
        private bool useDisplayFieldName;

        /// <summary>
        /// 根据字段初始化对象
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataProvider"></param>
        public override void InitObject(Field field, BaseDataProvider dataProvider)
        {
            adapterField = field as BaseDataField;
            ctx = dataProvider.Context;
        }

        /// <summary>
        /// 自定义参数初始化适配器
        /// </summary>
        /// <param name="args">参数：第一个参数是否使用显示适配（True:是  False:否）</param>
        public override void InitParams(params object[] args)
        {
            if (args.Length <= 0) return;
            #region 是否使用显示适配
            // A first argument that is not a bool is ignored, so the mode set earlier stays in
            // effect.
            if (args[0] is bool)
                useDisplayFieldName = (bool)args[0];
            #endregion
        }

        /// <summary>
        /// 根据字段获取基础资料的字段值
        /// </summary>
        /// <param name="dataObj">数据包对象</param>
        /// <returns>(原功能)先尝试取名称属性，如果没有，再尝试取编码属性，如果有传入字段了，则再从编码属性中对应的基础资料表中取、</returns>
        public override object GetValue(DynamicObject dataObj)
        {
            if (dataObj == null) return null;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.adapterField.PropertyName)) return null;
            // Only properties declared by the data object's type are read; a property that is not
            // declared gives null instead of an indexer lookup.
            if (!(dataObj.DynamicObjectType.Properties.ContainsKey(this.adapterField.PropertyName))) return null;
            // The property holds the referenced base-data object, so an unset reference gives
            // null.
            DynamicObject refObj = dataObj[this.adapterField.PropertyName]as DynamicObject;
            if (refObj == null) return null;
            // In display mode with a source display field configured, that field of the lookup
            // form is resolved through the cached metadata to a property name on the referenced
            // object. If the referenced object lacks that property, the result is an empty string
            // rather than null. When display mode is on but no source display field is set,
            // neither branch runs and null is returned.
            if (useDisplayFieldName && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(adapterField.SrcDisplayFieldName))
            {
                FormMetadata formCache = ServiceHelper.FormMetaDataCache.GetCachedFormMetaData(ctx, this.adapterField.LookUpObject.FormId);
                Field showField = formCache.BusinessInfo.GetField(adapterField.SrcDisplayFieldName);
                return refObj.DynamicObjectType.Properties.ContainsKey(showField.PropertyName) ? refObj[showField.PropertyName] : "";
            }
            else if (!useDisplayFieldName)
            {
                object result = null;
                // The name is preferred, and the number is used only when there is no name
                // property or the referenced object lacks it. Example: an object with both gives
                // its name, one with only the number property gives the number, and one with
                // neither leaves null.
                if (this.adapterField.NameProperty != null && refObj.DynamicObjectType.Properties.Contains(this.adapterField.NameProperty.PropertyName))
                    result = refObj[this.adapterField.NameProperty.PropertyName];
                else if (this.adapterField.NumberProperty != null && refObj.DynamicObjectType.Properties.Contains(this.adapterField.NumberProperty.PropertyName))
                    result = refObj[this.adapterField.NumberProperty.PropertyName];
                if (this.adapterField == null && refObj.DynamicObjectType.Properties.Contains("Number"))
                    result = refObj["Number"];
                return result;
            }
            else
                return null;
        }
    }

    /// <summary>
    /// 多选基础资料字段适配器,用于获取多选基础资料的字段值
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    internal class MulBaseDataFieldAdapter : AbstractFieldAdapter
    {
        private MulBaseDataField adapterField;
        /// <summary>
        /// Key of the sub-property to print for each selected item; it starts as the name
        /// property's key and may be replaced by InitParams.
        /// </summary>
        private string selectFieldKey;

        /// <summary>
        /// Runs once before the type is first used. It registers a prototype field paired with an
        /// adapter instance so that FieldDataHandler can choose this adapter for multi-select
        /// base-data fields.
        /// </summary>
        static MulBaseDataFieldAdapter()
        {
            FieldDataHandler.RegistDataAdapter(new MulBaseDataField(), new MulBaseDataFieldAdapter());
        }

        /// <summary>
        /// 根据字段初始化对象
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataProvider"></param>
        public override void InitObject(Field field, BaseDataProvider dataProvider)
        {
            this.adapterField = field as MulBaseDataField;
            // Must run before InitParams, because InitParams overwrites this default only when a
            // usable key list is supplied.
            this.selectFieldKey = this.adapterField.NameProperty.Key;
        }

        /// <summary>
        /// 自定义参数初始化适配器
        /// </summary>
        /// <param name="args">参数：第二个参数是显示数据的key</param>
        public override void InitParams(params object[] args)
        {
            // Only the second argument matters here: it must be a List<string> with at least two
            // entries, and its second entry becomes the key. Example: args {true, ["FMulBase",
            // "FNumber"]} set the key to FNumber, while a one-entry list leaves the name key in
            // place.
            if (args.Length <= 1) return;
            var keys = args[1] as List<string>;
            if (keys == null || keys.Count <= 1) return;
            this.selectFieldKey = keys[1];
        }

        /// <summary>
        /// 获取多选基础资料的字段值
        /// </summary>
        /// <param name="dataObj">数据包对象</param>
        /// <returns></returns>
        public override object GetValue(DynamicObject dataObj)
        {
            if (dataObj == null) return null;
            DynamicObjectCollection entryColl = null;
            try
            {
                // The same dynamic property is read twice: here on the data package to get the
                // collection of selected rows, and below on each row to get its referenced object.
                entryColl = this.adapterField.RefEntityDynamicProperty.GetValue(dataObj) as DynamicObjectCollection;
            }
            catch (Exception ex)
            {
                // A failed read is logged with the field key and then treated like a missing
                // collection, so the caller gets an empty string instead of an exception.
                Logger.Error("MulBaseDataFieldDataAdapter", string.Format("GetValue Error,FieldKey:{0}", this.adapterField.Key), ex);
            }
            // Null data gives null, but a missing collection gives an empty string.
            if (entryColl == null) return string.Empty;
            string propVal = string.Empty;
            // Maps the chosen key to a property name by comparing keys without regard to case. The
            // number check runs second, so it wins if both keys match. If neither key matches,
            // propVal stays empty.
            if (!ObjectUtils.IsNullOrEmpty(this.adapterField.NameProperty)
                && StringUtils.EqualsIgnoreCase(this.adapterField.NameProperty.Key, this.selectFieldKey))
            {
                propVal = this.adapterField.NameProperty.PropertyName;
            }
            if (!ObjectUtils.IsNullOrEmpty(this.adapterField.NumberProperty)
               && StringUtils.EqualsIgnoreCase(this.adapterField.NumberProperty.Key, this.selectFieldKey))
            {
                propVal = this.adapterField.NumberProperty.PropertyName;
            }
            var dataSources = new List<string> { };
            // Rows with no referenced object, without the property, or with an empty value are
            // skipped, so no blank entries appear between the commas.
            for (int i = 0; i < entryColl.Count; i++)
            {
                var mulDynamicObj = this.adapterField.RefEntityDynamicProperty.GetValue(entryColl[i]) as DynamicObject;
                if (mulDynamicObj == null) continue;
                if (mulDynamicObj.DynamicObjectType.Properties.Contains(propVal)
                    && !ObjectUtils.IsNullOrEmpty(mulDynamicObj[propVal]))
                {
                    dataSources.Add(mulDynamicObj[propVal].ToString());
                }
            }
            // Example: selected items named A, one with an empty value, and C give "A,C"; a
            // collection with no rows gives an empty string.
            return string.Join(",", dataSources.ToArray());
        }
    }

    /// <summary>
    /// 多选辅助资料字段适配器,用于获取多选辅助资料的字段值
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    internal class MulAssistantFieldAdapter : AbstractFieldAdapter
    {
        private MulAssistantField adapterField;
        private string selectFieldKey;

        /// <summary>
        /// Registers this adapter for multi-select assistant fields with FieldDataHandler the first
        /// time the type is used.
        /// </summary>
        static MulAssistantFieldAdapter()
        {
            FieldDataHandler.RegistDataAdapter(new MulAssistantField(), new MulAssistantFieldAdapter());
        }

        /// <summary>
        /// 根据字段初始化对象
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataProvider"></param>
        public override void InitObject(Field field, BaseDataProvider dataProvider)
        {
            this.adapterField = field as MulAssistantField;
            // Sets the default display key; InitParams may replace it, so this method must run
            // first.
            this.selectFieldKey = this.adapterField.NameProperty.Key;
        }

        /// <summary>
        /// 自定义参数初始化适配器
        /// </summary>
        /// <param name="args">参数：第二个参数是显示数据的key</param>
        public override void InitParams(params object[] args)
        {
            // Same rule as the multi-select base-data adapter: the second entry of a List<string>
            // passed as the second argument becomes the display key.
            if (args.Length <= 1) return;
            var keys = args[1] as List<string>;
            if (keys == null || keys.Count <= 1) return;
            this.selectFieldKey = keys[1];
        }

        /// <summary>
        /// 获取多选辅助资料的字段值
        /// </summary>
        /// <param name="dataObj">数据包对象</param>
        /// <returns></returns>
        public override object GetValue(DynamicObject dataObj)
        {
            if (dataObj == null) return null;
            DynamicObjectCollection entryColl = null;
            try
            {
                entryColl = this.adapterField.RefEntityDynamicProperty.GetValue(dataObj) as DynamicObjectCollection;
            }
            catch (Exception ex)
            {
                // Read errors are logged and end in an empty string result.
                Logger.Error("MulAssistantFieldDataAdapter", string.Format("GetValue Error,FieldKey:{0}", this.adapterField.Key), ex);
            }
            if (entryColl == null) return string.Empty;
            string propVal = string.Empty;
            // Both comparisons ignore case, and a match on the number key overrides a match on the
            // name key.
            if (!ObjectUtils.IsNullOrEmpty(this.adapterField.NameProperty)
                && this.adapterField.NameProperty.Key.Equals(this.selectFieldKey, StringComparison.OrdinalIgnoreCase))
            {
                propVal = this.adapterField.NameProperty.PropertyName;
            }
            if (!ObjectUtils.IsNullOrEmpty(this.adapterField.NumberProperty)
               && StringUtils.EqualsIgnoreCase(this.adapterField.NumberProperty.Key, this.selectFieldKey))
            {
                propVal = this.adapterField.NumberProperty.PropertyName;
            }
            var dataSources = new List<string> { };
            var result = string.Empty;
            // Each selected row's referenced object adds its non-empty property value, and the
            // values are joined with commas, for example "Red,Blue".
            for (int i = 0; i < entryColl.Count; i++)
            {
                var mulDynamicObj = this.adapterField.RefEntityDynamicProperty.GetValue(entryColl[i]) as DynamicObject;
                if (mulDynamicObj == null) continue;
                if (mulDynamicObj.DynamicObjectType.Properties.Contains(propVal)
                    && !ObjectUtils.IsNullOrEmpty(mulDynamicObj[propVal]))
                {
                    dataSources.Add(mulDynamicObj[propVal].ToString());
                }
            }
            result = string.Join(",", dataSources.ToArray());
            return result;
        }
    }
}
