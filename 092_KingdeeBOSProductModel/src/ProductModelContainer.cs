/*
 * Keeps one ProductModelContainer per data-centre id for the life of the process, creating it on
 * first request. Its KDProduct starts null and stays null until something sets it.
 */
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.ProductModel
{
    /// <summary>
    /// 一个数据中心的产品模型：其产品型号（许可所得；没有许可时为null）
    /// </summary>
    public class ProductModelContainer
    {
        public KDProduct KDProduct { get; set; }
    }

    /// <summary>
    /// 按数据中心取产品模型。产品型号由许可引擎给出；这里的许可引擎是不授权的替身
    /// （stubs/Kingdee.BOS.VerificationHelper），所以各数据中心的模型都没有产品型号。
    /// </summary>
    public static class ProductModelContainerFactory
    {
        private static readonly ConcurrentDictionary<string, ProductModelContainer> Containers = new ConcurrentDictionary<string, ProductModelContainer>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 上下文所在数据中心的产品模型（不为null）
        /// </summary>
        public static ProductModelContainer TryGetCurrent(Context ctx)
        {
            string dbId = ctx == null ? string.Empty : (ctx.DBId ?? string.Empty);
            // A null context or DBId maps to the empty-string key, so all such callers share one
            // container; ids that differ only in case share one too.
            return Containers.GetOrAdd(dbId, key => new ProductModelContainer());
        }
    }
}
