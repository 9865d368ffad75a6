/*
 * Describes one check item, covering its plug-in class, parameters, type, priority and owning
 * task. It also supplies static lookups that turn the check enums into localized display names and
 * into key/name lists. Each name lookup is a switch that loads a resource string for known values
 * and returns an empty string for anything else. The list builders pair each value's integer, as
 * text, with its localized name, so a picker can store the number and show the name. CheckTypeName
 * and PriorityName are computed from the enum on every read rather than stored.
 */
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BosCheck
{
    /// <summary>
    /// 检测项信息
    /// </summary>
    [Serializable]
    public class BosCheckInfo
    {
        /// <summary>
        /// 检测项Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 检测领域
        /// </summary>
        public string CheckDomain { get; set; }

        /// <summary>
        /// 插件类名
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// 参数配置
        /// </summary>
        public string Parameters { get; set; }

        /// <summary>
        /// 检测类型
        /// </summary>
        public BosCheckType CheckType { get; set; }

        /// <summary>
        /// 检测类型名称
        /// </summary>
        public string CheckTypeName => GetBosCheckTypeName(CheckType);

        /// <summary>
        /// 检测项名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 检测描述
        /// </summary>
        public string Desc { get; set; }

        /// <summary>
        /// 检测优先级
        /// </summary>
        public BosCheckPriority Priority { get; set; }

        /// <summary>
        /// 检测优先级名称
        /// </summary>
        public string PriorityName => GetBosCheckPriorityName(Priority);

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// 所属任务Id
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// 所属任务明细Id
        /// </summary>
        public string TaskEntryId { get; set; }

        /// <summary>
        /// 获得优先级名称
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetBosCheckPriorityName(BosCheckPriority key)
        {
            // Only Low, Middle and High have names; an integer outside 0 to 2 cast to the enum
            // yields an empty string.
            switch (key)
            {
                case BosCheckPriority.Low:
                    return ResManager.LoadKDString("低", "00215199000004131", SubSystemType.BOS);
                case BosCheckPriority.Middle:
                    return ResManager.LoadKDString("中", "00215199000004132", SubSystemType.BOS);
                case BosCheckPriority.High:
                    return ResManager.LoadKDString("高", "00215199000004133", SubSystemType.BOS);
                default:
                    // Reached for any cast integer that is not one of the three members, for
                    // example (BosCheckPriority)5.
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获得优先级列表
        /// </summary>
        /// <returns></returns>
        public static List<KeyValuePair<string, string>> GetBosCheckPriorityList()
        {
            // Keys come from the enum's numeric values, so this yields ("0", low), ("1", middle)
            // and ("2", high). Renumbering the enum changes the keys a picker stores.
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>( ((int)BosCheckPriority.Low).ToString(), GetBosCheckPriorityName(BosCheckPriority.Low) ),
                new KeyValuePair<string, string>( ((int)BosCheckPriority.Middle).ToString(), GetBosCheckPriorityName(BosCheckPriority.Middle) ),
                new KeyValuePair<string, string>( ((int)BosCheckPriority.High).ToString(), GetBosCheckPriorityName(BosCheckPriority.High) )
            };
        }

        /// <summary>
        /// 获得检测结果名称
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetBosCheckResultTypeName(BosCheckResultType key)
        {
            // The compiler picks this overload by the argument's enum type. This one maps result
            // categories; the two overloads below with the same name map task statuses and check
            // domains.
            switch (key)
            {
                // Checking maps to an empty text, the same as an undefined value, so callers
                // cannot tell the two apart by name alone.
                case BosCheckResultType.Checking:
                    return "";
                case BosCheckResultType.Normal:
                    return ResManager.LoadKDString("正常", "00215199000004134", SubSystemType.BOS);
                case BosCheckResultType.Hint:
                    return ResManager.LoadKDString("提示", "00215199000004171", SubSystemType.BOS);
                case BosCheckResultType.Suggestion:
                    return ResManager.LoadKDString("建议", "00215199000004172", SubSystemType.BOS);
                case BosCheckResultType.Warn:
                    return ResManager.LoadKDString("警告", "00215199000004135", SubSystemType.BOS);
                case BosCheckResultType.Error:
                    return ResManager.LoadKDString("错误", "00215199000004136", SubSystemType.BOS);
                case BosCheckResultType.Fatal:
                    return ResManager.LoadKDString("致命", "00215199000004137", SubSystemType.BOS);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获得检测结果列表
        /// </summary>
        /// <returns></returns>
        public static List<KeyValuePair<string, string>> GetBosCheckResultTypeList()
        {
            // Lists six categories, Normal through Fatal, with keys "1" to "6". Checking is left
            // out, so a picker built from this list never offers it.
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>( ((int)BosCheckResultType.Normal).ToString(), GetBosCheckResultTypeName(BosCheckResultType.Normal) ),
                new KeyValuePair<string, string>( ((int)BosCheckResultType.Hint).ToString(), GetBosCheckResultTypeName(BosCheckResultType.Hint) ),
                new KeyValuePair<string, string>( ((int)BosCheckResultType.Suggestion).ToString(), GetBosCheckResultTypeName(BosCheckResultType.Suggestion) ),
                new KeyValuePair<string, string>( ((int)BosCheckResultType.Warn).ToString(), GetBosCheckResultTypeName(BosCheckResultType.Warn) ),
                new KeyValuePair<string, string>( ((int)BosCheckResultType.Error).ToString(), GetBosCheckResultTypeName(BosCheckResultType.Error) ),
                new KeyValuePair<string, string>( ((int)BosCheckResultType.Fatal).ToString(), GetBosCheckResultTypeName(BosCheckResultType.Fatal) )
            };
        }

        /// <summary>
        /// 获得检测任务状态名称
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetBosCheckResultTypeName(BosCheckTaskStatus key)
        {
            // Takes a BosCheckTaskStatus, so calls with a task status resolve here. All seven
            // defined statuses have a name, and any other value gives an empty string.
            switch (key)
            {
                case BosCheckTaskStatus.Undefined:
                    return ResManager.LoadKDString("初始化", "00215199000004138", SubSystemType.BOS);
                case BosCheckTaskStatus.Ready:
                    return ResManager.LoadKDString("准备", "00215199000004139", SubSystemType.BOS);
                case BosCheckTaskStatus.Executing:
                    return ResManager.LoadKDString("执行中", "00215199000004140", SubSystemType.BOS);
                case BosCheckTaskStatus.Completed:
                    return ResManager.LoadKDString("完成", "00215199000004141", SubSystemType.BOS);
                case BosCheckTaskStatus.Cancel:
                    return ResManager.LoadKDString("取消", "002024030011590", SubSystemType.BOS);
                case BosCheckTaskStatus.Failure:
                    return ResManager.LoadKDString("失败", "00215199000004142", SubSystemType.BOS);
                case BosCheckTaskStatus.Exception:
                    return ResManager.LoadKDString("中断", "00215199000004143", SubSystemType.BOS);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获得检测领域名称
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetBosCheckResultTypeName(BosCheckDomain key)
        {
            // Takes a BosCheckDomain; only Metadata and Workflow are named.
            switch (key)
            {
                case BosCheckDomain.Metadata:
                    return ResManager.LoadKDString("元数据", "00215199000004144", SubSystemType.BOS);
                case BosCheckDomain.Workflow:
                    return ResManager.LoadKDString("工作流", "00215199000004145", SubSystemType.BOS);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获得检测类型名称
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetBosCheckTypeName(BosCheckType key)
        {
            // All five defined check types are named. This is what CheckTypeName returns here and
            // in the result detail DTO.
            switch (key)
            {
                case BosCheckType.Fault:
                    return ResManager.LoadKDString("故障检测", "00215199000004086", SubSystemType.BOS);
                case BosCheckType.Defect:
                    return ResManager.LoadKDString("缺陷检测", "00215199000004087", SubSystemType.BOS);
                case BosCheckType.Performance:
                    return ResManager.LoadKDString("性能检测", "00215199000004088", SubSystemType.BOS);
                case BosCheckType.Security:
                    return ResManager.LoadKDString("安全检测", "00215199000004089", SubSystemType.BOS);
                case BosCheckType.Rubbish:
                    return ResManager.LoadKDString("垃圾检测", "00215199000004090", SubSystemType.BOS);
                default:
                    // An unknown type gives an empty string, which CheckTypeName then returns as
                    // is.
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获得检测类型列表
        /// </summary>
        /// <returns></returns>
        public static List<KeyValuePair<string, string>> GetBosCheckTypeList()
        {
            // Keys "0" to "4" in enum order, with Fault first.
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>( ((int)BosCheckType.Fault).ToString(), GetBosCheckTypeName(BosCheckType.Fault) ),
                new KeyValuePair<string, string>( ((int)BosCheckType.Defect).ToString(), GetBosCheckTypeName(BosCheckType.Defect) ),
                new KeyValuePair<string, string>( ((int)BosCheckType.Performance).ToString(), GetBosCheckTypeName(BosCheckType.Performance) ),
                new KeyValuePair<string, string>( ((int)BosCheckType.Security).ToString(), GetBosCheckTypeName(BosCheckType.Security) ),
                new KeyValuePair<string, string>( ((int)BosCheckType.Rubbish).ToString(), GetBosCheckTypeName(BosCheckType.Rubbish) )
            };
        }

        /// <summary>
        /// 检测领域
        /// </summary>
        public enum BosCheckDomain
        {
            /// <summary>
            /// The values are explicit, and the list builders above turn them into string keys, so
            /// changing a number changes the key a picker returns.
            /// </summary>
            Metadata = 0,
            Workflow = 1
        }

        /// <summary>
        /// 检测类型
        /// </summary>
        public enum BosCheckType
        {
            /// <summary>
            /// Numbers 0 to 4 become the keys of GetBosCheckTypeList.
            /// </summary>
            Fault = 0,
            Defect = 1,
            Performance = 2,
            Security = 3,
            Rubbish = 4
        }

        /// <summary>
        /// 检测优先级
        /// </summary>
        public enum BosCheckPriority
        {
            /// <summary>
            /// Low is 0, so a BosCheckInfo whose Priority is never set reads as Low.
            /// </summary>
            Low = 0,
            Middle = 1,
            High = 2
        }

        /// <summary>
        /// 检测结果类别
        /// </summary>
        public enum BosCheckResultType
        {
            /// <summary>
            /// Checking is 0, the default for an unset field of this type, but BosCheckResult's
            /// parameterless constructor sets Normal instead.
            /// </summary>
            Checking = 0,
            Normal = 1,
            Hint = 2,
            Suggestion = 3,
            Warn = 4,
            Error = 5,
            Fatal = 6
        }

        /// <summary>
        /// 检测任务状态
        /// </summary>
        public enum BosCheckTaskStatus
        {
            /// <summary>
            /// Undefined is 0, so a status that is never set reads as Undefined and, unlike an
            /// unknown value, still gets a display name.
            /// </summary>
            Undefined = 0,
            Ready = 1,
            Executing = 2,
            Completed = 3,
            Cancel = 4,
            Failure = 5,
            Exception = 6
        }
    }
}
