/*
 * Supplies the display texts for a patrol check scheme's status: ready, in progress, finished,
 * repairing, repaired, not repaired and disabled. Each getter calls ResManager.LoadKDString on
 * every read with its Chinese text, a resource ID and SubSystemType.HS. EnumDescription.GetEnumDic
 * uses only Ready, Doing, Over and Disable from this class.
 */
using Kingdee.BOS.Resource;

namespace IxbeNo.Core.PAT
{
    /// <summary>
    /// 巡检方案定义
    /// </summary>
    public static class ChkStatus
	{
        /// <summary>
        /// 准备
        /// </summary>
        public static string Ready
        {
            get { return ResManager.LoadKDString("准备", "0032630000032113", SubSystemType.HS); }
        }

        /// <summary>
        /// 正在进行
        /// </summary>
        public static string Doing
        {
            get { return ResManager.LoadKDString("正在进行", "0032630000032114", SubSystemType.HS); }
        }

        /// <summary>
        /// 已完成
        /// </summary>
        public static string Over
        {
            get { return ResManager.LoadKDString("已完成", "0032630000032115", SubSystemType.HS); }
        }

        /// <summary>
        /// 修复中
        /// </summary>
        public static string InRepair
        {
            // InRepair, Repaired and RepairFailed have no entry in EnumDescription's
            // PatrolCheckStatus dictionary, so looking up their enum names there finds nothing.
            get { return ResManager.LoadKDString("修复中", "0032630000035420", SubSystemType.HS); }
        }

        /// <summary>
        /// 已修复
        /// </summary>
        public static string Repaired
        {
            get { return ResManager.LoadKDString("已修复", "0032630000035417", SubSystemType.HS); }
        }

        /// <summary>
        /// 未修复
        /// </summary>
        public static string RepairFailed
        {
            get { return ResManager.LoadKDString("未修复", "002405000005688", SubSystemType.HS); }
        }

        /// <summary>
        /// 禁用
        /// </summary>
        public static string Disable
        {
            get { return ResManager.LoadKDString("禁用", "0032630000032116", SubSystemType.HS); }
        }
    }
}
