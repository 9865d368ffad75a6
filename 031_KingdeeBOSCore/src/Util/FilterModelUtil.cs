/*
 * Extension methods that read, test and replace the bill global parameter dictionary held in a
 * private instance field named dicBillParams on the runtime type of an IListFilterModelService.
 * All three find the field through reflection. When the implementation has no such field they fall
 * back without error: false, no change, or null.
 */
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Reflection;

namespace Kingdee.BOS.Core.Util
{
    public static class FilterModelUtil
    {
        // 索引器([]) 在扩展函数中无法使用，因此可以反射获取该服务对应的内部缓存
        public static bool CheckIsExistBillGlobalParameter(this IListFilterModelService service, string formId) 
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId)) 
            {
                return false;
            }
            // dicBillParams
            FieldInfo field = service.GetType().GetField("dicBillParams", BindingFlags.NonPublic|BindingFlags.Instance);
            // GetField with NonPublic and Instance only sees fields declared on the runtime type
            // itself, so a private field inherited from a base class is not found. A null service
            // throws at GetType.
            if (field == null) 
            {
                return false;
            }
            // The 'as' cast gives null when the field holds another type, which is treated the
            // same as a missing cache.
            var dicBillParams = field.GetValue(service) as Dictionary<string, BillGlobalParameter>;
            if (dicBillParams == null) 
            {
                return false;
            }
            return dicBillParams.ContainsKey(formId);
        }

        // 反射设置ListFilterModelService服务的缓存
        public static void SetBillGlobalParameter(this IListFilterModelService service, Dictionary<string, BillGlobalParameter> billParams) 
        {
            // dicBillParams
            FieldInfo field = service.GetType().GetField("dicBillParams", BindingFlags.NonPublic | BindingFlags.Instance);
            if (field == null)
            {
                return;
            }
            // Stores the caller's dictionary object itself, so later changes made through that
            // reference are seen by the service, and passing null clears the cache. A value of the
            // wrong type makes SetValue throw.
            field.SetValue(service, billParams);
            return;
        }

        //反射获取ListFilterModelService服务的缓存
        public static Dictionary<string, BillGlobalParameter> GetBillGlobalParameters(this IListFilterModelService service)
        {
            // dicBillParams
            FieldInfo field = service.GetType().GetField("dicBillParams", BindingFlags.NonPublic | BindingFlags.Instance);
            if (field == null)
            {
                return null;
            }
            var dicBillParams = field.GetValue(service) as Dictionary<string, BillGlobalParameter>;
            // Returns the live dictionary rather than a copy, so edits to it change the service's
            // cache.
            return dicBillParams;
        }

    }
}
