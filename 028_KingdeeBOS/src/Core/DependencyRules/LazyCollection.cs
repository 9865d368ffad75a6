/*
 * Provides a read-only collection whose contents come from passing a source sequence through a
 * caller-supplied delegate. The base class decides when the conversion runs and caches its result.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 不可变的集合-使用匿名方法转换
    /// </summary>
    /// <typeparam name="S"></typeparam>
    /// <typeparam name="T"></typeparam>
    public sealed class LazyCollection<S, T> : LazyCollectionBase<S, T>
    {
        /// <summary>
        /// 转换委托
        /// </summary>
        private readonly Func<IEnumerable<S>, IEnumerable<T>> _convertFunc;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sources"></param>
        /// <param name="convertFunc"></param>
        public LazyCollection(IEnumerable<S> sources, Func<IEnumerable<S>, IEnumerable<T>> convertFunc)
            : base(sources)
        {
            // The delegate is checked here rather than at first use, so a bad argument fails when
            // the object is built instead of during a later enumeration.
            if (convertFunc == null)
            {
                throw new ArgumentNullException("convertFunc");
            }
            _convertFunc = convertFunc;
        }
        protected override IEnumerable<T> Convert(IEnumerable<S> sources)
        {
            // The base class calls this once at most per instance, and only when the source is not
            // empty. A null return from the delegate becomes an empty collection.
            return _convertFunc.Invoke(sources);
        }
    }
}
