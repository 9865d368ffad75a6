/*
 * Keeps compiled expression scripts in the shared CacheUtil store under a fixed area and region,
 * keyed by the expression's trimmed text, so expressions with equal text can reuse one compiled
 * script.
 */
using Kingdee.BOS.Util;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using System;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate
{
    internal class NExpCache
    {
        private static readonly string Area = "NExpressionArea";
        private static readonly string Region = "NExpressionRegion";
        private static readonly string EmptyRegion = "NExpressionRegion_Empty";
        public TimeSpan TimeOutSpan { get; set; }

        public NExpCache()
        {
            // Entries are stored with this lifetime, which is one hour unless changed.
            TimeOutSpan = TimeSpan.FromHours(1);
        }

        /// <summary>
        /// 根据表达式获取一个编译过的脚本对象
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="compiledFunc">编译脚本的委托</param>
        /// <returns></returns>
        public CompiledCode Get(NExpression exp, Func<NExpression, CompiledCode> compiledFunc)
        {
            string key = exp.ExpressionText;
            object cache = CacheUtil.GetCache(Area, Region, key);
            // A cached entry that is not a CompiledCode comes back as null through the as cast.
            if (cache != null) return cache as CompiledCode;

            CompiledCode data = null;
            if (compiledFunc != null)
            {
                data = compiledFunc(exp);
            }

            // Compile exceptions are not caught here and reach the caller. The result is stored
            // even when it is null, including when no delegate was given.
            CacheUtil.SetCache(Area, Region, key, data, TimeOutSpan);
            return data;
        }
    }
}
