/*
 * Hot-reloads plugin assemblies from the bin\plugins folder. It swaps new types into an existing
 * private type registry, so already-registered dynamic form plugins and service implementations
 * take effect without a restart. Each DLL is read as bytes, its matching types are collected, and
 * registry entries are replaced by name. Only names already in the registry are replaced. When any
 * service type was loaded, cached service objects and remote communication entries are cleared so
 * they are created again from the new types.
 */
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.ISVPlugIn
{
    public class PlugInLoader
    {
        public static void UpdatePluginByHot()
        {
            var appPath = PathUtils.GetPhysicalPath("bin");

            var pluginFolder = string.Format("{0}\\plugins", appPath);
            if (!Directory.Exists(pluginFolder))
            {
                // A missing folder is created, and the method continues, so the next call finds
                // the folder and this one finds no files.
                Directory.CreateDirectory(pluginFolder);
                Logger.Info("BOS", "UpdatePluginByHot CreateDirectory" + pluginFolder);
            }

            // EndsWith here is case-sensitive, so a file ending in ".DLL" is not loaded.
            var files = Directory.GetFiles(pluginFolder).Where(f => f.EndsWith(".dll"));
            if (files == null || files.Count() == 0)
            {
                var msg = "UpdatePluginByHot files is null";
                Logger.Info("BOS", msg);
                return;
            }

            foreach (var file in files)
            {
                LoadDll(file);
            }

        }

        #region 加载DLL

        private static void LoadDll(string dllPath)
        {
            // Loading from a byte array rather than the path leaves the file on disk unlocked, so
            // it can be replaced again by a later hot update.
            var bytes = File.ReadAllBytes(dllPath);
            var asm = Assembly.Load(bytes);
            var asmName = asm.GetName().Name;
            // The platform's own core assemblies are never swapped in through this path.
            if (asmName.EqualsIgnoreCase("Kingdee.BOS") || asmName.EqualsIgnoreCase("Kingdee.BOS.Core"))
            {
                return;
            }
            var types = asm.GetTypes();

            // A type counts as a service if any interface it implements is named I…Service, for
            // example IFooService; the interface's namespace is not checked.
            var serviceTypes = types.Where(t => t.GetInterfaces().Any(r => r.Name.StartsWith("I") && r.Name.EndsWith("Service"))).ToList();

            Type dynamicFormPlugInType = Type.GetType("Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn,Kingdee.BOS.Core");

            var dynamicFormPlugInTypes = types.Where(t => t.IsSubclassOf(dynamicFormPlugInType)).ToList();


            // Reads the private static field through reflection; if the container type or field
            // cannot be found, nothing is registered and the method stops.
            var typesDict = GetStaticFieldValue<ConcurrentDictionary<string, Type>>("Kingdee.BOS.TypesContainer,Kingdee.BOS.DataEntity", "typesDict");
            if (typesDict == null)
            {
                return;
            }

            // Union keeps a type that is both a form plugin and a service only once.
            var uniTypes = dynamicFormPlugInTypes.Union(serviceTypes).ToList();

            // Keys are tried both without and with a space after the comma, because either form
            // may have been used to register a type; a type with no existing key is skipped, not
            // added.
            uniTypes.ForEach(type =>
            {
                var typeFullWithAssem = string.Format("{0},{1}", type.FullName, type.Assembly.GetName().Name);
                if (typesDict.ContainsKey(typeFullWithAssem))
                {
                    Logger.Debug("BOS", "UpdatePluginByHot:" + typeFullWithAssem);
                    typesDict[typeFullWithAssem] = type;
                    return;
                }

                var typeFullWithAssem2 = string.Format("{0}, {1}", type.FullName, type.Assembly.GetName().Name);
                if (typesDict.ContainsKey(typeFullWithAssem2))
                {
                    Logger.Debug("BOS", "UpdatePluginByHot:" + typeFullWithAssem2);
                    typesDict[typeFullWithAssem2] = type;
                    return;
                }
            });

            //若服务层接口变动，则需要清除客户端代理
            if (serviceTypes.Any())
            {
                var objects = GetStaticFieldValue<ConcurrentDictionary<string, object>>("Kingdee.BOS.ServicesContainer,Kingdee.BOS", "interfaces2objects");
                if (objects != null)
                {
                    objects.Clear();
                }

                RemoteCommunication.dctComms.Clear();
            }
        }

        /// <summary>
        /// Looks up a static field of any visibility by assembly-qualified type name and returns
        /// null if the type or field is not found. The direct cast throws if the field holds a
        /// different type.
        /// </summary>
        private static T GetStaticFieldValue<T>(string typeName, string fieldName)
            where T : class
        {
            var typeContainer = Type.GetType(typeName);
            if (typeContainer == null)
            {
                return null;
            }

            var field = typeContainer.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);
            if (field == null)
            {
                return null;
            }

            // The field is static, so no instance is passed.
            var targetValue = (T)field.GetValue(null);
            return targetValue;
        }
        #endregion
    }
}
