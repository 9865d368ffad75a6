/*
 * Supplies the five display texts for a patrol check result: pass, warning, not pass, not checked
 * and error. Each getter calls ResManager.LoadKDString on every read with its Chinese text, its
 * own resource ID and SubSystemType.HS, so nothing is cached here. EnumDescription.GetEnumDic
 * pairs these texts with the matching CheckResult enum names.
 */
using Kingdee.BOS.Resource;

namespace IxbeNo.Core.PAT
{
    /// <summary>
    /// 检查结果定义
    /// </summary>
    public static class CheckResultConst
	{
        /// <summary>
        /// 通过
        /// </summary>
        public static string Pass
        {
            get { return ResManager.LoadKDString("通过", "0032630000032117", SubSystemType.HS); }
        }

        /// <summary>
        /// 警告
        /// </summary>
        public static string Warning
        {
            get { return ResManager.LoadKDString("警告", "0032630000032118", SubSystemType.HS); }
        }

        /// <summary>
        /// 不通过
        /// </summary>
        public static string NotPass
        {
            get { return ResManager.LoadKDString("不通过", "0032630000032119", SubSystemType.HS); }
        }

        /// <summary>
        /// 未检查
        /// </summary>
        public static string Default
        {
            get { return ResManager.LoadKDString("未检查", "0032630000032120", SubSystemType.HS); }
        }

        /// <summary>
        /// 出错
        /// </summary>
        public static string Error
        {
            get { return ResManager.LoadKDString("出错", "0032630000032121", SubSystemType.HS); }
        }
    }
}
