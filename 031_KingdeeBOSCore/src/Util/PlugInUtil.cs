using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 插件创建: instances of the plug-ins of type T, by class name through TypesContainer.
    /// </summary>
    public static class PlugInUtil<T> where T : class
    {
        /// <summary>One instance per class name, in order; blank names and other types are skipped.</summary>
        public static List<T> CreatePlugIns(List<string> classNames)
        {
            List<T> list = new List<T>();
            if (classNames == null)
            {
                return list;
            }
            foreach (string className in classNames)
            {
                T plugIn = CreatePlugIn(className);
                if (plugIn != null)
                {
                    list.Add(plugIn);
                }
            }
            return list;
        }

        /// <summary>The enabled form plug-ins of the business object that are of type T, by OrderId.</summary>
        public static List<T> CreatePlugIns(BusinessInfo info)
        {
            Form form = info == null ? null : info.GetForm();
            if (form == null || form.FormPlugins == null)
            {
                return new List<T>();
            }
            return CreatePlugIns(form.FormPlugins.Where(p => p.IsEnabled && p.PlugInType != 1).OrderBy(p => p.OrderId).Select(p => p.ClassName).ToList());
        }

        private static T CreatePlugIn(string className)
        {
            if (string.IsNullOrWhiteSpace(className))
            {
                return null;
            }
            Type type = TypesContainer.GetOrRegister(className);
            if (type == null || !typeof(T).IsAssignableFrom(type))
            {
                return null;
            }
            return (T)Activator.CreateInstance(type);
        }
    }
}
