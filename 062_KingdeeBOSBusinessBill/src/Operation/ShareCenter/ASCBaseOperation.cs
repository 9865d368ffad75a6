/*
 * Base operation for image-system actions: when FUseImageSystem in ASC_SysParameter reads as true,
 * it gathers the records the user acted on and hands them to InvokeOperation, which derived
 * operations override. In a list view each selected row's primary key is loaded from the database,
 * while in a bill view the model's current data object is used. Both paths fill one dictionary
 * keyed by primary key. GetValueByProperty lets derived classes read a head or entry field from
 * those records as strings, caching property collections in two instance fields between calls.
 * When the parameter is off, both the permission check and the operation are skipped.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation.ShareCenter
{
    /// <summary>
    /// 元数据业务操作基础插件
    /// </summary>
    [System.ComponentModel.Description("萌芯影像功能基础插件")]
    public class ASCBaseOperation<TParameter> : AbstractDynamicFormOperation where TParameter : Core.ShareCenter.Parameter.BaseOperationParameter
    {
        /// <summary>
        /// Property collection of the first bill passed to GetValueByProperty; later calls reuse
        /// it, so every bill read through one instance is expected to have that same type.
        /// </summary>
        private DynamicPropertyCollection _headProperties;
        /// <summary>
        /// Entry property collections keyed by entry key, each taken from the first row of the
        /// first non-empty entry seen for that key.
        /// </summary>
        private Dictionary<string, DynamicPropertyCollection> _entryProperties;

        public override IFormOperation GetNewInstance()
        {
            return null;
        }

        /// <summary>
        /// Function permission is checked only when the image system is on; with the parameter
        /// missing or not equal to "True" (case ignored), the check is skipped and the operation is
        /// allowed.
        /// </summary>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            object useImageParam = SystemParameterServiceHelper.GetParamter(View.Context, 0, 0, "ASC_SysParameter", "FUseImageSystem", 0);
            if (useImageParam == null || !StringUtils.EqualsIgnoreCase(useImageParam.ToString(), bool.TrueString))
            {//未使用影像系统
                return true;
            }
            return base.FuncPermissionAuth("", true, "", true);
        }

        protected override IOperationResult ExecuteOperation()
        {
            // Same switch as in DoAuthPermission, read again here; with the image system off the
            // operation does nothing and returns null.
            object useImageParam = SystemParameterServiceHelper.GetParamter(View.Context, 0, 0, "ASC_SysParameter", "FUseImageSystem", 0);
            if (useImageParam == null || !StringUtils.EqualsIgnoreCase(useImageParam.ToString(), bool.TrueString))
            {//未使用影像系统
                return null;
            }

            //获取选中数据
            Dictionary<string, DynamicObject> selectedDataDict = new Dictionary<string, DynamicObject>();
            BusinessInfo formBusInfo = null;
            if (this.View is IListView)
            {//列表界面插件
                // Both the selection list and the current row must be present, otherwise the
                // dictionary stays empty and nothing is invoked.
                if (this.ListView.SelectedRowsInfo != null && this.ListView.CurrentSelectedRowInfo != null)
                {
                    formBusInfo = this.ListView.BillBusinessInfo;
                    foreach (ListSelectedRow rowInfo in this.ListView.SelectedRowsInfo)
                    {
                        string dataKey = rowInfo.PrimaryKeyValue;
                        if (!string.IsNullOrWhiteSpace(dataKey))
                        {
                            // A key selected more than once, as with several entry rows of one
                            // bill, is loaded only once; blank keys and records that fail to load
                            // are silently skipped.
                            if (!selectedDataDict.ContainsKey(dataKey))
                            {
                                DynamicObject dataObj = BusinessDataServiceHelper.LoadSingle(this.View.Context, dataKey, formBusInfo.GetDynamicObjectType());
                                if (dataObj != null)
                                {
                                    selectedDataDict.Add(dataKey, dataObj);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // In a bill view only the record open in the model is used; an unsaved record with
                // a blank primary key is not added.
                if (this.BillView.Model.DataObject != null)
                {
                    string dataKey = Convert.ToString(this.BillView.Model.GetPKValue());
                    DynamicObject dataObj = this.BillView.Model.DataObject;
                    formBusInfo = this.BillView.BillBusinessInfo;
                    if (!string.IsNullOrWhiteSpace(dataKey) && dataObj != null)
                    {
                        selectedDataDict.Add(dataKey, dataObj);
                    }
                }
            }

            // InvokeOperation is called only with at least one record, so overrides never see an
            // empty dictionary; the result is always null either way.
            if (selectedDataDict.Count > 0)
            {
                InvokeOperation(selectedDataDict);
            }
            return null;
        }

        /// <summary>
        /// 调用业务服务
        /// </summary>
        /// <param name="selectedDataDict"></param>
        protected virtual void InvokeOperation(Dictionary<string, DynamicObject> selectedDataDict)
        {
        }

        /// <summary>
        /// 获取指定Key的值
        /// </summary>
        /// <param name="billData"></param>
        /// <param name="entryKey">分录标识</param>
        /// <param name="propertyKey">属性标识</param>
        /// <returns></returns>
        protected List<string> GetValueByProperty(DynamicObject billData, string entryKey, string propertyKey)
        {
            List<object> valueList = new List<object>();
            List<string> result = new List<string>();
            if (_headProperties == null)
            {
                _headProperties = billData.DynamicObjectType.Properties;
            }
            // An empty entryKey means propertyKey is a head field and yields at most one value;
            // otherwise one value per entry row is read.
            if (string.IsNullOrEmpty(entryKey))
            {
                if (_headProperties.ContainsKey(propertyKey))
                {
                    valueList.Add(billData[propertyKey]);
                }
            }
            else
            {
                // The entry key is looked up in the cached head properties, so an unknown entry,
                // an entry with no rows or a property missing from the entry all give an empty
                // list.
                if (_headProperties.ContainsKey(entryKey))
                {
                    if (_entryProperties == null)
                    {
                        _entryProperties = new Dictionary<string, DynamicPropertyCollection>();
                    }
                    DynamicObjectCollection entryData = billData[entryKey] as DynamicObjectCollection;
                    if (entryData != null && entryData.Count > 0)
                    {
                        if (!_entryProperties.ContainsKey(entryKey))
                        {
                            _entryProperties.Add(entryKey, entryData[0].DynamicObjectType.Properties);
                        }
                        if (_entryProperties[entryKey].ContainsKey(propertyKey))
                        {
                            foreach (DynamicObject rowData in entryData)
                            {
                                valueList.Add(rowData[propertyKey]);
                            }
                        }
                    }
                }
            }
            // Reference values give their primary key, multi-select values give one key per item,
            // other values their text; a blank reference or text value is kept as it is, so the
            // values of two fields stay paired by row.
            foreach (object value in valueList)
            {
                if (value is DynamicObject)
                {
                    DynamicObject dataVal = value as DynamicObject;
                    if (dataVal != null)
                    {
                        DynamicProperty prop = dataVal.DynamicObjectType.PrimaryKey;
                        string propValue = Convert.ToString(dataVal[prop]);
                        result.Add(propValue);
                    }
                }
                else if (value is DynamicObjectCollection)
                {
                    DynamicObjectCollection dataVals = value as DynamicObjectCollection;
                    foreach (DynamicObject rowData in dataVals)
                    {
                        DynamicProperty prop = rowData.DynamicObjectType.PrimaryKey;
                        string propValue = Convert.ToString(rowData[prop]);
                        // Unlike the other cases, blank keys inside a multi-select value are
                        // dropped, so one row can yield zero or several strings.
                        if (!string.IsNullOrWhiteSpace(propValue))
                        {
                            result.Add(propValue);
                        }
                    }
                }
                else
                {
                    string propValue = Convert.ToString(value);
                    result.Add(propValue);
                }
            }
            return result;
        }
    }
}
