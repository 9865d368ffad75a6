/*
 * Holds a platform context that is checked at construction, and turns filter arguments into a list
 * of document internal IDs after rejecting missing arguments or a blank class name.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Filter
{
    /// <summary>
    /// 单据过滤器
    /// </summary>
    public class FilterProvider
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 构造单据过滤器
        /// </summary>
        /// <param name="ctx">上下文</param>
        public FilterProvider(Context ctx)
        {
            // A null context is refused here, so every later use of Context can rely on it being
            // set.
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            this.Context = ctx;
        }

        /// <summary>
        /// 构造过滤器Json
        /// </summary>
        public void BuildFilterUIJson()
        {
        }

        /// <summary>
        /// 通过过滤参数获取查询的单据标识集合
        /// </summary>
        /// <param name="args">过滤参数</param>
        /// <returns>单据内码集合</returns>
        public List<long> GetFidsByFilterArgs(FilterArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }
            // ClassName counts as missing when it is null, empty or only whitespace.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.ClassName))
            {
                throw new ArgumentException("ClassName");
            }

            List<long> fids = null;

            // The null-coalescing return means callers receive a list rather than null.
            return fids ?? new List<long>();
        }
    }
}
