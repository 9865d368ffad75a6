/*
 * Disposable generic queue whose only operation is Enqueue.
 */
using System;

namespace Kingdee.BOS.Queue
{
    public interface IBaseQueue<T> : IDisposable
    {
        void Enqueue(T obj);
    }
}
