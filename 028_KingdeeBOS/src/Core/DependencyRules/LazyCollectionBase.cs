/*
 * Wraps a source sequence and produces a target sequence on first access by calling the subclass's
 * Convert. The result is cached and exposed through a read-only ICollection. Every ICollection
 * member goes through TargetObjects. Add, Clear, Contains and Remove throw NotSupportedException,
 * and IsReadOnly reports true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 任意一个集合，只要有元素就可以转成另外一个集合，就可以转。完全只读的集合
    /// </summary>
    /// <typeparam name="S"></typeparam>
    /// <typeparam name="T"></typeparam>
    public abstract class LazyCollectionBase<S, T> : ICollection<T>
    {
        /// <summary>
        /// 转换的来源
        /// </summary>
        private IEnumerable<S> _sources;

        /// <summary>
        /// 空集合
        /// </summary>
        private static T[] EmptyCollection = new T[0];

        /// <summary>
        /// 转换的结果
        /// </summary>
        private IEnumerable<T> _targetObjects;

        /// <summary>
        /// 执行转换
        /// </summary>
        /// <param name="sources"></param>
        /// <returns> 可延迟到首次遍历时执行转换，例如x => x.Where(...)</returns>
        protected abstract IEnumerable<T> Convert(IEnumerable<S> sources);

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sources"></param>
        public LazyCollectionBase(IEnumerable<S> sources)
        {
            if (sources == null)
            {
                throw new ArgumentNullException("sources");
            }
            _sources = sources;
        }

        /// <summary>
        /// Reading TargetObjects triggers the one-time conversion if it has not happened yet.
        /// </summary>
        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            return TargetObjects.GetEnumerator();
        }

        /// <summary>
        /// 转换后的结果
        /// </summary>
        public IEnumerable<T> TargetObjects
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once the result
                // exists, and the inner test stops a second thread that was waiting on the lock
                // from converting again. The lock is taken on the instance itself.
                if (_targetObjects == null)
                {
                    lock (this)
                    {
                        if (_targetObjects == null)
                        {
                            PrivateGetTargetObjects();
                        }
                    }
                }
                return _targetObjects;
            }
        }

        /// <summary>
        /// Runs with the lock held and always leaves _targetObjects non-null, so TargetObjects
        /// never returns null and the conversion is not attempted again.
        /// </summary>
        private void PrivateGetTargetObjects()
        {
            // 为空则设置为空集合
            if (ListUtils.IsEmpty(_sources))
            {
                // EmptyCollection is static, so every instance with the same T shares this one
                // zero-length array.
                _targetObjects = EmptyCollection;
                return;
            }
            // 执行转换
            IEnumerable<T> converted = Convert(_sources);
            // 没有实现为空则设置为空集合
            if (converted == null)
            {
                // Treats a null result from Convert the same as an empty source, so enumeration
                // never meets a null reference.
                _targetObjects = EmptyCollection;
                return;
            }
            // 转换结果应用
            _targetObjects = converted;
        }

        void ICollection<T>.Add(T item)
        {
            throw new System.NotSupportedException();
        }

        void ICollection<T>.Clear()
        {
            throw new System.NotSupportedException();
        }

        bool ICollection<T>.Contains(T item)
        {
            // Membership tests are not supported, even though enumeration is.
            throw new System.NotSupportedException();
        }

        void ICollection<T>.CopyTo(T[] array, int index)
        {
            // Writes elements one after another starting at index. The array must have room for
            // every element from index onward, or the runtime's index exception is raised after
            // the earlier slots have been filled.
            foreach (T target in TargetObjects)
            {
                array[index] = target;
                ++index;
            }
        }

        int ICollection<T>.Count
        {
            get
            {
                // Uses LINQ Count over the cached sequence. If Convert returned a deferred query
                // such as a Where filter, each call walks the source again and reruns the filter.
                return TargetObjects.Count();
            }
        }

        //readonly
        bool ICollection<T>.IsReadOnly
        {
            // Matches the throwing mutators above, so callers that check this flag do not try to
            // modify the collection.
            get { return true; }
        }

        //readonly
        bool ICollection<T>.Remove(T item)
        {
            throw new System.NotSupportedException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
