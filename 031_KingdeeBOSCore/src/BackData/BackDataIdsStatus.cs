/*
 * Integer status codes for rows in the archive ID list: negative values mark a repeat or a
 * finished archive or recover, zero means waiting, and positive values mark rows taken or
 * archived.
 */
using System;

namespace Kingdee.BOS.Core.BackData
{
    /// <summary>
    /// The fields are static readonly rather than const, so they cannot be used as switch case
    /// labels. Archive is 2 and RecoverTaked is 3.
    /// </summary>
    [Serializable]
    public class BackDataIdsStatus
    {
        /// <summary>
        /// 错误状态：重复
        /// </summary>
        public static readonly int Error_Repeat = -1;

        /// <summary>
        /// 错误状态：归档完成{下次可以还原}
        /// </summary>
        public static readonly int Error_Archive = -2;

        /// <summary>
        /// 错误状态：还原完成{下次可以归档}
        /// </summary>
        public static readonly int Error_Recover = -3;

        /// <summary>
        /// 等待处理
        /// </summary>
        public static readonly int Wait = 0;

        /// <summary>
        /// 已经领走
        /// </summary>
        public static readonly int Taked = 1;

        /// <summary>
        /// 还原已经领走
        /// </summary>
        public static readonly int RecoverTaked = 3;

        /// <summary>
        /// 已经归档完成
        /// </summary>
        public static readonly int Archive = 2;
    }
}
