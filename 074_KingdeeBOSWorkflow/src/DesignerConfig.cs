/*
 * Holds the assemblies a workflow designer configuration works with. The list constructor puts the
 * executing assembly after the given ones, and Load returns a config holding only that assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Providers;


namespace Kingdee.BOS.Workflow
{
    public class DesignerConfig
    {
        public Assembly[] Assemblies { get; private set; }
        /// <summary>
        /// Leaves Assemblies null until a caller or Load sets it.
        /// </summary>
        public DesignerConfig() { }
        public DesignerConfig(IEnumerable<Assembly> assemblies)
        {
            List<Assembly> items = assemblies.ToList();
            // The array is one slot longer than the input so the executing assembly goes last. For
            // example, two given assemblies give a length-three array with this assembly at index
            // 2. Duplicates are kept.
            Assemblies = new Assembly[items.Count + 1];
            items.CopyTo(Assemblies, 0);
            Assemblies[items.Count] = Assembly.GetExecutingAssembly();
        }
        public static DesignerConfig Load()
        {
            DesignerConfig config = new DesignerConfig();
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            config.Assemblies = new[] { thisAssembly };
            return config;
        }

    }
}
