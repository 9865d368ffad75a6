/*
 * Holds settings read once from the IronPython script computingfx.py, which runs when the class is
 * first used. If the script cannot be loaded, scope stays null and every lookup falls back to its
 * default.
 */
using Microsoft.Scripting.Hosting;
using System.Collections.Generic;
using IronPython.Hosting;

namespace Kingdee.BOS.Computing
{
    public static class ComputeEnvironment
    {
        private static ScriptScope scope = null;

        private const string CONFIG_PY = "computingfx.py";

        static ComputeEnvironment() 
        {
            LoadConfig();
        }

        private static void LoadConfig()
        {
            try
            {
                scope = Python.CreateRuntime().UseFile(ComputeEnvironment.CONFIG_PY);
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Returns the script variable converted to T, or defaultValue when the script did not load
        /// or does not define the name.
        /// </summary>
        private static T Get<T>(string name, T defaultValue)
        {
            if (scope == null)
            {
                return defaultValue;
            }
            T value;
            if (scope.TryGetVariable<T>(name, out value))
            {
                return value;
            }

            return defaultValue;
        }
        
        private static HashSet<string> whiteList;
        
        public static HashSet<string> WhiteList
        {
            get 
            {
                // Built on first access and then cached; a missing WHITE_LIST gives an empty set.
                if (whiteList == null) 
                {
                    var objs = ComputeEnvironment.Get<IEnumerable<string>>("WHITE_LIST", null) ?? new string[] { };
                    whiteList = new HashSet<string>(objs);
                }
                return whiteList;
            }
        }

    }
}
