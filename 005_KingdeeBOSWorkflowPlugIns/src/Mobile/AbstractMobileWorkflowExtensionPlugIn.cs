/*
 * Loads an optional, configurable subclass that customizes the mobile workflow pages, and defines
 * the empty hooks such a subclass overrides. GetExtensionPlugIn reads a "ClassName,AssemblyName"
 * string from MobileServiceHelper. It caches that string, the class name, the assembly path and
 * the loaded assembly in static fields under one lock, and creates a fresh instance of the named
 * class on each successful call. On any miss or error it returns a plain base instance, never
 * null. Callers then call SetContext before the hooks run, because Model and the protected helpers
 * reach through View.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Web.Hosting;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    public class AbstractMobileWorkflowExtensionPlugIn
    {
        /// <summary>
        /// Last configuration string seen; a different string on a later call clears the cached
        /// assembly and triggers a reload.
        /// </summary>
        private static string _extensionPlugInStr = string.Empty;

        private static string _extensionPlugInClasName = string.Empty;

        private static string _plugInAssemblyName = string.Empty;

        /// <summary>
        /// Guards all the static cache fields; every read and write of them in GetExtensionPlugIn
        /// happens inside this lock.
        /// </summary>
        private static object _plugInLock = new object();

        private const string CONFIGKEY = "MobileWorkflowExtensionPlugIn";

        private static Assembly _plugInAssembly;

        public IMobileView View { get; private set; }

        /// <summary>
        /// Reads through View, so it can only be used after SetContext has set a view.
        /// </summary>
        public IDynamicFormModel Model => View.Model;

        public Context Context { get; private set; }

        protected bool IsNewClient => MobileServiceHelper.IsNewClient();

        public string MobileListCtrlKey { get; set; }

        public bool IsDetail { get; set; }

        public string DetailFormId { get; set; }

        public string DetailKeyValue { get; set; }

        public JSONObject DetailData { get; set; }

        public virtual void AfterLoadedList(DynamicObjectCollection list, List<MobileFormatCondition> formatConditions)
        {
        }

        public virtual void ListRowDataProcess(DynamicObject data)
        {
        }

        public virtual void ListRowFormat(int rowIndex, DynamicObject data, Dictionary<string, MobileFormatCondition> rowFormatDict)
        {
        }

        public virtual void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
        }

        public virtual void ButtonClick(ButtonClickEventArgs e)
        {
        }

        public virtual void LabelClick(LabelClickEventArgs e)
        {
        }

        public virtual void AfterBindData(EventArgs e)
        {
        }

        /// <summary>
        /// The base hook keeps the caller's default; an override can force the discussion menu on
        /// or off.
        /// </summary>
        public virtual bool IsShowDiscussMenu(bool isDefaultShow)
        {
            return isDefaultShow;
        }

        public virtual void ShareWith3rd(JSONObject data)
        {
        }

        /// <summary>
        /// Must run before any hook or helper on this instance that uses View, Model or Context.
        /// </summary>
        public void SetContext(Context ctx, IMobileView view)
        {
            View = view;
            Context = ctx;
        }

        /// <summary>
        /// 读取移动扩展插件
        /// </summary>
        public static AbstractMobileWorkflowExtensionPlugIn GetExtensionPlugIn(Context ctx)
        {
            // Stays null unless the configured type is found and instantiated, so every failure
            // path ends in the fallback at the return.
            AbstractMobileWorkflowExtensionPlugIn result = null;
            try
            {
                // The outer timer includes time spent waiting for the lock; the inner one below
                // covers only the configuration lookup.
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                lock (_plugInLock)
                {
                    var stopwatch2 = new Stopwatch();
                    stopwatch2.Start();
                    var text = MobileServiceHelper.GetMobWfExtPlugin(ctx) ?? string.Empty;
                    PerformanceLog(ctx, stopwatch2, "MobileServiceHelper.GetMobWfExtPlugin");

                    // An empty setting returns a base instance at once and leaves the caches as
                    // they were.
                    if (text.IsNullOrEmptyOrWhiteSpace())
                    {
                        return new AbstractMobileWorkflowExtensionPlugIn();
                    }

                    var flag = false;
                    // Only a changed string re-resolves the directory and reloads the assembly; an
                    // unchanged one reuses the cached class name and assembly.
                    if (!text.Equals(_extensionPlugInStr))
                    {
                        _extensionPlugInStr = text;
                        _plugInAssembly = null;
                        flag = true;
                    }

                    if (!text.IsNullOrEmptyOrWhiteSpace() && flag)
                    {
                        var plugInDirectory = string.Empty;
                        // Under ASP.NET hosting the directory comes from the calling assembly's
                        // CodeBase, a file URI that Uri.LocalPath turns into a local path.
                        // Otherwise, or if that yields nothing, the AppDomain base directory with
                        // "Bin" appended is used.
                        if (HostingEnvironment.IsHosted)
                        {
                            var executingAssembly = Assembly.GetCallingAssembly();
                            var assemblyDirectory = Path.GetDirectoryName(executingAssembly.CodeBase);
                            if (!assemblyDirectory.IsNullOrEmptyOrWhiteSpace())
                            {
                                var uri = new Uri(assemblyDirectory);
                                var directoryInfo = new DirectoryInfo(uri.LocalPath);
                                plugInDirectory = directoryInfo.FullName;
                            }
                        }

                        if (plugInDirectory.IsNullOrEmptyOrWhiteSpace())
                        {
                            plugInDirectory = Path.Combine(new[] { AppDomain.CurrentDomain.BaseDirectory + "Bin" });
                        }

                        // Example: "Ns.MyPlugIn, MyAsm" gives class name "Ns.MyPlugIn" and
                        // assembly path plugInDirectory\MyAsm.dll. A string without a comma leaves
                        // the assembly path empty, so nothing is loaded and the base instance is
                        // returned. Only the assembly part is trimmed.
                        var array = text.Split(',');
                        _plugInAssemblyName = string.Empty;
                        if (array.Length > 1)
                        {
                            _plugInAssemblyName = plugInDirectory + "\\" + array[1].Trim() + ".dll";
                        }

                        _extensionPlugInClasName = array[0];
                        if (!_plugInAssemblyName.IsNullOrEmptyOrWhiteSpace())
                        {
                            _plugInAssembly = AssemblyUtils.LoadAssembly(_plugInAssemblyName, false);
                        }
                    }

                    if (!_plugInAssemblyName.IsNullOrEmptyOrWhiteSpace())
                    {
                        // If the cached assembly is still null, another load is attempted here and
                        // this call returns the base instance; an instance is created only in the
                        // else branch.
                        if (_plugInAssembly == null)
                        {
                            _plugInAssembly = AssemblyUtils.LoadAssembly(_plugInAssemblyName, false);
                        }
                        else
                        {
                            // The type check means CreateInstance is only asked for a class the
                            // assembly contains. The cast throws if that class does not derive
                            // from this type, and the catch below logs the error.
                            var type = _plugInAssembly.GetType(_extensionPlugInClasName);
                            if (type != null)
                            {
                                var instance = _plugInAssembly.CreateInstance(_extensionPlugInClasName);
                                result = (AbstractMobileWorkflowExtensionPlugIn)instance;
                            }
                        }
                    }

                    // Logs the current values when any of the three settings is blank, for example
                    // in the comma-less case above.
                    if (_extensionPlugInStr.IsNullOrEmptyOrWhiteSpace() || _extensionPlugInClasName.IsNullOrEmptyOrWhiteSpace() || _plugInAssemblyName.IsNullOrEmptyOrWhiteSpace())
                    {
                        LoggerWithContext.Debug(ctx, "BOS MOBILE",
                            string.Format(
                                "AbstractMobileWorkflowExtensionPlugIn GetExtensionPlugIn plugInStr: {0},\r\n plugInClasName: {1},\r\n plugInAssemblyName: {2}",
                                text ?? string.Empty, _extensionPlugInClasName ?? string.Empty,
                                _plugInAssemblyName ?? string.Empty));
                    }
                }

                PerformanceLog(ctx, stopwatch, "AbstractMobileWorkflowExtensionPlugIn.GetExtensionPlugIn");
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(ctx, "BOS MOBILE", ex.Message, ex);
            }

            return result ?? new AbstractMobileWorkflowExtensionPlugIn();
        }

        /// <summary>
        /// Stops the watch and logs only when the elapsed time exceeds maxMillisec. With the
        /// default of 1000, 1500 ms is logged but exactly 1000 ms is not. A null watch is ignored.
        /// </summary>
        private static void PerformanceLog(Context ctx, Stopwatch stopwatch, string tag, int maxMillisec = 1000)
        {
            if (stopwatch == null)
            {
                return;
            }

            stopwatch.Stop();
            if (stopwatch.ElapsedMilliseconds <= maxMillisec)
            {
                return;
            }

            var message = string.Format("{0} ElapsedMilliseconds:{1}", tag ?? string.Empty, stopwatch.ElapsedMilliseconds);
            LoggerWithContext.Debug(ctx, "BOS MOBILE", message);
        }

        /// <summary>
        /// Instance wrapper that logs under this plug-in's Context.
        /// </summary>
        public void PerformanceInfoLog(Stopwatch stopwatch, string tag, int maxMillisec = 1000)
        {
            PerformanceLog(Context, stopwatch, tag, maxMillisec);
        }

        protected void ListBottomCustomShow(bool isShow = true)
        {
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.customShow", isShow);
        }

        protected int GetListEntryRowCount()
        {
            // Returns 0 when no list control key has been set, instead of querying the model with
            // an empty key.
            return MobileListCtrlKey.IsNullOrEmptyOrWhiteSpace() ? 0 : Model.GetEntryRowCount(MobileListCtrlKey);
        }

        /// <summary>
        /// Sends kdid, text and color as one JSON object to the client's showRiskInfo method; kdid
        /// defaults to the header custom layout key.
        /// </summary>
        protected void SetDetailRiskInfo(string text, string color, string kdid = "FHEADCUSTOMLAYOUT")
        {
            var jSONObject = new JSONObject();
            jSONObject["kdid"] = kdid;
            jSONObject["text"] = text;
            jSONObject["color"] = color;
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.showRiskInfo", jSONObject);
        }
    }
}
