/*
 * Maps named script settings to typed extension methods on RuntimeConfig and gives a single entry
 * point for calling a script function. Most accessors go through GetVariableWithDefault, which
 * returns the given default only when the key is absent and lets a wrongly typed value throw.
 * GetOutputFirstRowCtrlSet instead converts and caches a list through GetVariableCustom.
 * ConsoleDebugInfo appends lazily built messages to the shared debug buffer, gated by a global
 * switch and per-key switches. RuntimeConfigFuncUtil calls the script's OutputElement function
 * only when the script text declares it, and sets up the Python scope lazily on that first call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Kingdee.BOS.NotePrinting.ReportOne;
using Kingdee.BOS.Util;
namespace Kingdee.BOS.NotePrinting.Framework.Config
{
    /// <summary>
    /// 参数工具类（功能性API），userapi通过静态方法名提供
    /// </summary>
    static class RuntimeConfigArgUtil
    {
        #region 非业务类

        /// <summary>
        /// python脚本插件支持，脚本缓存个数
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static int GetLruCacheCapacity(this RuntimeConfig config)
        {
            // Defaults to 500 entries when the script does not set LruCache_Capacity.
            return GetVariableWithDefault<int>(config, "LruCache_Capacity", 500);
        }

        public static int MaxDegreeOfParallelism(this RuntimeConfig config)
        {
            int degreeOfParallelism = 0;
            if (config.GetVariable<int>("Runtime_MaxDegreeOfParallelism", out degreeOfParallelism))
            {
                // Only positive values or -1 are kept, because
                // ParallelOptions.MaxDegreeOfParallelism rejects 0 and values below -1, and -1
                // there means no limit. Example: 8 gives 8, -1 gives -1, while 0 or -5 falls
                // through to 2.
                if (degreeOfParallelism > 0 || degreeOfParallelism == -1)
                    return degreeOfParallelism;
            }
            // Used both when the key is missing and when its value is out of range.
            return 2;
        }

        public static ParallelOptions CreateParallelOptions(this RuntimeConfig config)
        {
            // Builds a new ParallelOptions on every call, so a changed setting is picked up by the
            // next caller.
            return new ParallelOptions()
            {
                MaxDegreeOfParallelism = MaxDegreeOfParallelism(config)
            };
        }


        #endregion

        #region 业务侧设定

        /// <summary>
        /// 审批界面简易版自动加载状态支持
        /// 脚本编辑存储key：Data_WorkFlow_ProcessNode_ESignature
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static int GetWorkflowESignautreOption(this RuntimeConfig config)
        {
            // Read as an int mode value; 0 is used when the script does not set it.
            return GetVariableWithDefault<int>(config, "Data_WorkFlow_ProcessNode_ESignature", 0);
        }

        /// <summary>
        /// 统计管理合计行支持
        /// 脚本编辑存储key：Stat_Original_FieldList
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static IList<object> GetStatOriginalFieldList(this RuntimeConfig config)
        {
            // Null when absent, so callers must handle a missing list themselves.
            return GetVariableWithDefault<IList<object>>(config, "Stat_Original_FieldList", null);
        }

        /// <summary>
        /// 合并打印时仅第一张带抬头
        /// 脚本编辑存储key：Data_MergePrintFirstHeadOnly
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool IsMergePrintFirstHeadOnly(this RuntimeConfig config)
        {

            // Like the other flags, a stored value must be a real bool; a script value of 1 throws
            // through GetVariable instead of counting as true.
            return GetVariableWithDefault<bool>(config, "Data_MergePrintFirstHeadOnly", false);
        }

        /// <summary>
        /// 水印选项
        /// 脚本编辑存储key：DevWaterMark_Option
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static int DevWaterMarkOption(this RuntimeConfig config)
        {
            // Integer option; 0 when the script omits it.
            return GetVariableWithDefault<int>(config, "DevWaterMark_Option", 0);
        }

        /// <summary>
        /// 上下边际第一个可以打印区域的坐标，由于不同打印机存在差异，导致预览界面和IE控件界面抬头，抬尾放置的位置不一致
        /// 脚本key：Page_ProtectedHeight
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static int PageProtectedHeight(this RuntimeConfig config)
        {
            // Integer height; 0 when not configured.
            return GetVariableWithDefault<int>(config, "Page_ProtectedHeight", 0);
        }


        /// <summary>
        /// 工作流等审批界面打印组件支持未审核的审批历史打印
        /// 脚本编辑存储key：Data_WorkFlow_BillStatus_D
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool IsUnAuditPrintWorkFlow(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "Data_WorkFlow_BillStatus_D", false);
        }

        /// <summary>
        /// 当设置此属性为true时Label、Grid默认使用DataApply的父层级的样式
        /// 脚本编辑存储
        /// key：NotePrint_Control_UseParentBorderStyle
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool ControlUseParentBorderStyle(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "NotePrint_Control_UseParentBorderStyle", false);
        }


        /// <summary>
        /// 审批界面简易版，只显示发起的审批，审批中的加签，评论等显示支持
        /// 脚本编辑存储key：Data_WorkFlow_ProcessNode_OnlyAddSignESignature
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool GetWorkflowOnlyAddSignESignautreOption(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "Data_WorkFlow_ProcessNode_OnlyAddSignESignature", false);
        }

        // <summary>
        // 打印时Page.Height少一个像素
        // 脚本编辑key：NotePrint_Control_PageDecreaseOnePixel
        // </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool IsPageDecreaseOnePixel(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "NotePrint_Control_PageDecreaseOnePixel", false);
        }

        /// <summary>
        /// Wrapword高度检测，当内容高度超过可打印区域的高度，是否重新分页，后移wrapword
        /// 脚本编辑存储
        /// key：NotePrint_WrapWord_HeightCheck
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool WrapWordHeightCheck(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "NotePrint_WrapWord_HeightCheck", false);
        }

        // <summary>
        // layoutGrid高度检测，当内容高度超过可打印区域的高度，是否重新分页，后移layoutGrid
        // 脚本编辑key：NotePrint_LayoutGrid_HeightCheck
        // </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool LayoutGridHeightCheck(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "NotePrint_LayoutGrid_HeightCheck", false);
        }

        /// <summary>
        /// 程序化动态字段是否在BeforePrintAndPreviewPlugin之后进行数据填充
        /// 脚本编辑存储key：Data_IsFillDynamicFieldAfterPlugIn
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool IsFillDynamicFieldAfterPlugIn(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "Data_IsFillDynamicFieldAfterPlugIn", false);
        }

        /// <summary>
        /// No summary here, but the pattern is the same: false unless the script stores a bool True
        /// under this key.
        /// </summary>
        public static bool IsPrintWithImage(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "NotePrint_Export_PrintWithImage", false);
        }

        public static bool IsTemplateEconomizePaper(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "NotePrint_Template_EconomizePaper", false);
        }

        public static bool IsImageFileServerThumbnailPrint(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "NotePrint_ImageFileServerThumbnailPrint", false);
        }

        public static bool IsDrawPicByteArrayObject(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "NotePrint_DrawPicByteArrayObject", false);
        }

        /// <summary>
        /// 工作流等审批界面打印组件支持驳回节点操作不打印
        /// 脚本编辑存储key：Data_WorkFlow_RejectNodeNotPrint
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool IsWorkflowRejectNodeNotPrint(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "Data_WorkFlow_RejectNodeNotPrint", false);
        }

        /// <summary>
        /// False unless the script sets this key to a bool.
        /// </summary>
        public static bool IsControlOffsetXAllowNegative(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "NotePrint_Control_OffsetXAllowNegative", false);
        }

        // <summary>
        // 获取动态明细行显示模式
        // 脚本编辑存储key：DataGrid_ShowDetailRowType
        // </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static int GetShowDetailRowType(this RuntimeConfig config)
        {
            // Integer mode read as-is; absent gives 0, and no range check is applied.
            return GetVariableWithDefault<int>(config, "DataGrid_ShowDetailRowType", 0);
        }

        /// <summary>
        /// 是否忽略空的打印赋值
        /// 脚本编辑存储key：Data_WorkFlow_IgnoreEmptyNotePrintAssign
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool IsIgnoreEmptyNotePrintAssign(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "Data_WorkFlow_IgnoreEmptyNotePrintAssign", false);
        }

        public static HashSet<string> GetOutputFirstRowCtrlSet(this RuntimeConfig config)
        {
            // The converter turns the script's list into a case-insensitive string set; the method
            // group fits this delegate type because delegate parameters are contravariant
            // (IList<object> is an IEnumerable<object>).
            Func<IList<object>, HashSet<string>> inputItPack = ConvertIList2Set;
            HashSet<string> tgtItPack;
            // The bool result is ignored. If the key is absent, the converter receives null and
            // returns null, which is cached, so the method returns null. Example:
            // ["Text1","text1","Grid2"] gives a set with two entries.
            config.GetVariableCustom("NotePrint_OutputFirstRow", inputItPack, out tgtItPack);
            return tgtItPack;
        }

        // <summary>
        // 统计管理支持只打印流程最后一个节点的操作日志
        // 脚本编辑存储key：Data_WorkFlow_ProcessRouterLastActinstOnly
        // </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool IsProcessRouterLastActinstOnly(this RuntimeConfig config)
        {
            return GetVariableWithDefault<bool>(config, "Data_WorkFlow_ProcessRouterLastActinstOnly", false);
        }

        /// <summary>
        /// 获取自定义动态表达式
        /// 脚本编辑存储key：Test_DynamicExpression
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static IList<object> GetDynamicExpression(this RuntimeConfig config)
        {
            return GetVariableWithDefault<IList<object>>(config, "Test_DynamicExpression", null);
        }

        /// <summary>
        /// 获取自定义动态分组表达式
        /// 脚本编辑存储key：Test_GroupDynamicExpression
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static IList<object> GetGroupDynamicExpressions(this RuntimeConfig config)
        {
            return GetVariableWithDefault<IList<object>>(config, "Test_GroupDynamicExpression", null);
        }


        /// <summary>
        /// 是否启用控制组件水印
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool EnableWaterMark(this RuntimeConfig config)
        {
            // Unlike most flags here, it defaults to true when the key is absent.
            return GetVariableWithDefault<bool>(config, "Test_EnableWaterMark", true);
        }

        /// <summary>
        /// 是否抛出debug异常
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool ThrowDebugMessage(this RuntimeConfig config)
        {
            // Also defaults to true, so debug exceptions are on unless the script turns them off.
            return GetVariableWithDefault<bool>(config, "Test_ThrowDebugMsg", true);
        }

        /// <summary>
        /// 开启调试输出时，把调试信息追加到DebugMsgBuilder
        /// </summary>
        /// <param name="config"></param>
        /// <param name="propKey"></param>
        /// <param name="getDebugMsgFunc"></param>
        public static void ConsoleDebugInfo(this RuntimeConfig config, string propKey, Func<string> getDebugMsgFunc)
        {
            bool enabled = false;
            // A per-key switch named "ConsoleDebugInfo_<propKey>" set to false silences this key
            // even when the global switch is on. Example: ConsoleDebugInfo_Grid=False with
            // ConsoleDebugInfo=True prints nothing for "Grid".
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(propKey)
                && config.GetVariable<bool>(string.Format("{0}_{1}", "ConsoleDebugInfo", propKey), out enabled)
                && !enabled)
                return;
            // If the per-key switch is true, the global switch is not read; if it is absent, the
            // global "ConsoleDebugInfo" decides, defaulting to off.
            enabled = enabled || GetVariableWithDefault<bool>(config, "ConsoleDebugInfo", false);
            if (!enabled)
                return;
            // The message delegate runs only after the switches pass, so building a costly message
            // does no work when debugging is off.
            string debugMsg = getDebugMsgFunc();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(debugMsg))
                return;
            // Serializes appends from concurrent callers on the config instance, matching the lock
            // expected around DebugMsgBuilder.
            lock (config)
            {
                // Writes one line per message, prefixed with the key and a space when a key was
                // given, e.g. "Grid rows=3".
                config.DebugMsgBuilder.AppendLine(string.Format("{0}{1}",
                    ObjectUtils.IsNullOrEmptyOrWhiteSpace(propKey) ? string.Empty : propKey + " ", debugMsg));
            }
        }

        #endregion
        #region helper&&extension method

        /// <summary>
        /// 获取一个变量默认数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="config"></param>
        /// <param name="key"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        static T GetVariableWithDefault<T>(this RuntimeConfig config, string key, T defaultVal)
        {
            // Falls back to the default only when the key is missing; a value of the wrong type
            // still throws from GetVariable.
            T tgtVal;
            if (config.GetVariable(key, out tgtVal))
                return tgtVal;
            return defaultVal;
        }
        

        static HashSet<string> ConvertIList2Set(IEnumerable<object> vector)
        {
            // A missing list stays null instead of becoming an empty set.
            if (vector == null)
                return null;
            // Each element goes through ObjectUtils.Object2String, and the OrdinalIgnoreCase
            // comparer merges names that differ only in letter case.
            return new HashSet<string>(vector.Select(x => ObjectUtils.Object2String(x)), StringComparer.OrdinalIgnoreCase);
        }
        #endregion

    }


    /// <summary>
    /// 函数工具类（功能性API, 动作类API）
    /// </summary>
    static class RuntimeConfigFuncUtil
    {
        #region API

        /// <summary>
        /// 控件元素输出时调用一次(this, ControlDrawArg)
        /// </summary>
        /// <param name="config"></param>
        /// <param name="arg"></param>
        public static void OutputElement(this RuntimeConfig config, EventArgs arg)
        {
            // A null argument skips the script call entirely.
            if (arg == null)
                return;
            try
            {
                InvokePluginMethod(config, "OutputElement", arg);
            }
            catch (Exception ex)
            {
                // Any failure from the script or its setup is rethrown with a message naming the
                // OutputElement hook, keeping the original as the inner exception.
                throw new KDNotePrintRuntimeException("NotePrint", string.Format("脚本事件干预异常：OutputElement"), ex);
            }
        }
        #endregion
        #region invokes

        /// <summary>
        /// Returns null when there is no config or the script text has no matching def line; in
        /// that case the Python scope is never created. Otherwise it initializes the scope once and
        /// calls the named function with the argument.
        /// </summary>
        static object InvokePluginMethod(this RuntimeConfig config, string name, object arg)
        {
            if (config == null)
                return null;
            if (!config.HasPyDefMethod(name))
            {
                return null;
            }
            else
            {
                // Must come before InvokePy, since scope stays null until the compiled script has
                // run.
                config.PythonInitialize();
                return Kingdee.BOS.Core.Util.PythonUtil.InvokePy(config.scope, name, arg);
            }
        }
        #endregion



    }



}
