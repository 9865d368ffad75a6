/*
 * Carries one cache-update notice: a check code and the time the notice was created.
 */
using System;

namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// 一次缓存更新通知（按校验码去重，在UpdateCacheObjectPool中保留5分钟）
    /// </summary>
    [Serializable]
    public class UpdateCacheObject
    {
        public UpdateCacheObject()
        {
            // Set to the local time of construction; callers may overwrite it.
            this.CheckTime = DateTime.Now;
        }

        /// <summary>
        /// 校验码
        /// </summary>
        public string CheckCode { get; set; }

        /// <summary>
        /// 校验时间
        /// </summary>
        public DateTime CheckTime { get; set; }
    }
}
