/*
 * Defines the parameter and view types used around a filter form. FilterOpenParameter and
 * FilterShowParameter both carry a business form id and a list type for the form they open or
 * show. FilterSchemeEntry gives typed read and write access to named fields of a DynamicObject.
 * FilterShowParameter adds its values to the base web parameters sent to the client.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.CommonFilter
{
    public class FilterOpenParameter : DynamicFormOpenParameter, IFilterOpenParamter
    {
        public string BillFormId { get; set; }

        public int ListType { get; set; }

        public FilterParameter FilterParameter { get; set; }

        /// <summary>
        /// Only passes the form and layout ids to the base; BillFormId, ListType and
        /// FilterParameter stay unset until assigned.
        /// </summary>
        public FilterOpenParameter(string formID, string layoutID) : base(formID, layoutID)
        {
        }
    }

    /// <summary>
    /// 自定义类的视图类
    /// </summary>
    [Serializable]
    public class FilterSchemeEntry : DynamicObjectView
    {
        /// <summary>
        /// Lets a DynamicObject be used where a FilterSchemeEntry is expected by wrapping it in a
        /// new view on each conversion.
        /// </summary>
        public static implicit operator FilterSchemeEntry(DynamicObject obj)
        {
            return new FilterSchemeEntry(obj);
        }

        public FilterSchemeEntry(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Unlike the other properties, SchemeId lives on the view itself, not in DataEntity, so a
        /// fresh view over the same object starts without it.
        /// </summary>
        public string SchemeId { get; set; }

        public string Id
        {
            get
            {
                // The string cast returns null for a null field but throws if the field holds a
                // non-string value.
                return (string)this.DataEntity["Id"];
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        public string EntityKey
        {
            get
            {
                return (string)this.DataEntity["FEntityKey"];
            }
            set
            {
                this.DataEntity["FEntityKey"] = value;
            }
        }

        public int Type
        {
            get
            {
                // Unboxing throws if FType is null or is not a boxed int.
                return (int)this.DataEntity["FType"];
            }
            set
            {
                this.DataEntity["FType"] = value;
            }
        }

        public string Value
        {
            get
            {
                return (string)this.DataEntity["FValue"];
            }
            set
            {
                this.DataEntity["FValue"] = value;
            }
        }
    }

    /// <summary>
    /// 过滤界面显示参数
    /// </summary>
    public class FilterShowParameter : DynamicFormShowParameter
    {
        /// <summary>
        /// 业务对象标识
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        /// 清单类型
        /// </summary>
        public int ListType { get; set; }

        /// <summary>
        /// 构造Web端的参数
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateWebParams()
        {
            JSONObject clientParam = base.CreateWebParams();

            // Keeps the base parameters and then tags the form type as "filter" alongside the form
            // id and list type.
            clientParam.Put(FormConst.FORM_Type, "filter");
            clientParam.Put("BillFormId", BillFormId);
            // ListObjectCustomParams is not written here, so it is not part of these web
            // parameters.
            clientParam.Put("ListType", ListType);

            return clientParam;
        }

        /// <summary>
        /// 清单自定义参数
        /// </summary>
        public Dictionary<string, object> ListObjectCustomParams { get; set; }
    }
}
