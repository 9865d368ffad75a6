/*
 * Maps a type string such as 'Namespace.ClassName,AssemblyName' to a shared
 * IConditionVariableAnalysis instance. GetSingleInstance returns the one factory.
 * GetOrRegisterVariableInstance first tries Type.GetType, then falls back to loading
 * AssemblyName.dll from a Bin folder. It creates one instance per resolved Type and reuses it for
 * every later request for that Type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web.Hosting;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class ConditionVariableFactory
    {

        private static volatile ConditionVariableFactory m_instance = null;
        private static Dictionary<string, Type> _bosConditionVariableTypeList = new Dictionary<string, Type>();
        private static ConcurrentDictionary<string, Type> typesDict = new ConcurrentDictionary<string, Type>();
        private static ConcurrentDictionary<Type, object> instancesDict = new ConcurrentDictionary<Type, object>();
        private ConditionVariableFactory()
        {
        }

        public static ConditionVariableFactory GetSingleInstance()
        {
            // Double-checked locking: the volatile field lets callers skip the lock once the
            // instance exists, and the inner check stops two threads that both saw null from
            // creating two factories.
            if (m_instance == null)
            {
                lock (typeof(ConditionVariableFactory))
                {
                    if (m_instance == null)
                    {
                        m_instance = new ConditionVariableFactory();
                    }
                }
            }

            return m_instance;
        }

        public IConditionVariableAnalysis GetOrRegisterVariableInstance(string type)
        {
            // Null, empty or whitespace type strings return null without touching the
            // dictionaries.
            if (string.IsNullOrWhiteSpace(type))
            {
                return null;
            }
            // get the type from the types dictionary. if it's not there, the function will be called to add the type.
            Type t = typesDict.GetOrAdd(type, tp => Type.GetType(type));

            // Type.GetType returns null for a type it cannot find, and that null sends the lookup
            // on to the assembly file.
            if (t == null)
            {
                InitServicesContainer(type, out t);
            }

            // return the instance when requested. if it's not there, the function will be called to add the instance.
            if (t != null)
                return instancesDict.GetOrAdd(t, tp => Activator.CreateInstance(tp)) as IConditionVariableAnalysis;
            else
            {
                return null;
            }
        }

        private static void InitServicesContainer(string type, out Type t)
        {
            // get the types from the configuration and register in the dictionaries.
            var dllPath = string.Empty;
            // Outside ASP.NET hosting the calling assembly's folder is used, except that a folder
            // named AlleTraIDE is redirected to its sibling AlleTraServer\Bin; under hosting it is
            // the application's Bin folder.
            if (!HostingEnvironment.IsHosted)
            {
                Assembly callAssemlby = Assembly.GetCallingAssembly();
                var codeBaseUri = new Uri(Path.GetDirectoryName(callAssemlby.CodeBase));
                DirectoryInfo di = new DirectoryInfo(codeBaseUri.LocalPath);
                if (di.Name.Equals("AlleTraIDE", StringComparison.OrdinalIgnoreCase))
                {
                    dllPath = Path.Combine(di.Parent.FullName, @"AlleTraServer\Bin");
                }
                else
                {
                    dllPath = di.FullName;
                }
            }
            else
            {
                dllPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory + "Bin");
            }

            // Text before the first comma is the type name and the next part is the assembly file
            // name. Example: 'A.B.C,A.B' loads dllPath\A.B.dll and looks up type A.B.C; without a
            // comma no file name is built.
            string[] serviceInfo = type.Split(',');
            string fileName = string.Empty;
            if(serviceInfo.Length > 1)
            {
                fileName = dllPath + "\\" + serviceInfo[1] + ".dll";
            }
            Assembly assembly = AssemblyUtils.LoadAssembly(fileName, false);

            if(assembly != null)
            {
                Type tp = assembly.GetType(serviceInfo[0]);
                t = tp;
                if(t != null)
                {
                    typesDict.GetOrAdd(type, tp);
                }
            }
            else
            {
                t = null;
            }
        }
    }
}
