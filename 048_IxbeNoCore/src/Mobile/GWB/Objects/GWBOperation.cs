/*
 * Maps operation IDs to a parameter form and a parameter type, and opens that form so a user can
 * edit an operation's parameters, which are stored as JSON in a field of the calling view.
 * SetOperationParameter looks up the operation and builds the parameter object from the current
 * JSON or as a fresh instance. It then shows the form, and on close writes the returned data back
 * as JSON into the same field and row.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// 目标单标识和操作对应
    /// </summary>
    public class GWBOperation
    {
        /// <summary>
        /// 操作ID
        /// </summary>
        public static readonly long Operation_Customized = 45230L;

        /// <summary>
        /// 给移动端定制的操作参数类型
        /// 参考Operation类，Key为对应的FormOperation.Operation_*
        /// </summary>
        public static Dictionary<long, KeyValuePair<string, Type>> OperationParamDic = new Dictionary<long, KeyValuePair<string, Type>>()
        {
            { FormOperation.Operation_Push, new KeyValuePair<string, Type>("GWB_PushOperationParam", typeof(PushOperationParam))},
        };

        /// <summary>
        /// 选项Id
        /// </summary>
        public long OperationId { get; set; }

        /// <summary>
        /// 目标单标识
        /// </summary>
        public string Operation { get; set; }

        /// <summary>
        /// 多语言名称
        /// </summary>
        public LocaleValue OperationName { get; set; }

        /// <summary>
        /// 多语言名称
        /// </summary>
        public LocaleValue NickName { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public string Parameter { get; set; }

        /// <summary>
        /// 条件(用于W上游业务与下游业务类型的映射关系)
        /// </summary>
        public string Condition { get; set; }
        
        /// <summary>
        /// 设置操作参数
        /// </summary>
        /// <param name="view">对应前端的IDynamicFormView</param>
        /// <param name="fleldKey">字段Key</param>
        /// <param name="row">行号，非表格默认为0</param>
        /// <param name="operationId">操作id</param>
        /// <param name="operationParam">操作参数 json串</param>
        public static void SetOperationParameter(IDynamicFormView view,string fleldKey,int row,long operationId, string operationParam)
        {
            // Operations with no entry in OperationParamDic have no parameter form, so the call
            // does nothing.
            if (!OperationParamDic.ContainsKey(operationId))
            {
                return;
            }            
            DynamicFormShowParameter formShowParameter = new DynamicFormShowParameter();
            // A new GUID gives each opening of the form its own page identity.
            formShowParameter.PageId = Guid.NewGuid().ToString();
            formShowParameter.FormId = OperationParamDic[operationId].Key;
            // Blank JSON yields a default instance of the mapped type; for the push operation that
            // is a new PushOperationParam with unset properties.
            var operationParamObject = string.IsNullOrWhiteSpace(operationParam) ? Activator.CreateInstance(OperationParamDic[operationId].Value) : KDObjectConverter.DeserializeObject(operationParam, OperationParamDic[operationId].Value);
            formShowParameter.CustomComplexParams.Add("OperationParam", operationParamObject);
            view.ShowForm(formShowParameter, (e) =>
            {
                // If the form closes without return data, the field keeps its previous value.
                if (e != null && e.ReturnData != null)
                {
                    view.Model.SetValue(fleldKey, KDObjectConverter.SerializeObject(e.ReturnData), row);
                    // The field is refreshed after SetValue so the view shows the new JSON at that
                    // row.
                    view.UpdateView(fleldKey, row);
                }

            });
        }



    }
}
