/*
 * Process-wide singleton that keeps one AbstractThreadVariableEntity per thread through a
 * ThreadLocal, and SetValue and GetValue reach only the calling thread's slot. Dispose disposes
 * and clears only the current thread's entity, and leaves other threads' values and the
 * ThreadLocal itself in place.
 */
using System;
using System.Threading;

namespace Kingdee.BOS.Core.ThreadVarialbe
{
    public class ThreadVariable : IDisposable
    {
        private static ThreadVariable _threadVariable = new ThreadVariable();

        private ThreadLocal<AbstractThreadVariableEntity> _threadLocal;

        private ThreadVariable()
        {
            _threadLocal = new ThreadLocal<AbstractThreadVariableEntity>();
        }

        public static ThreadVariable GetThreadVariableInstance()
        {
            return _threadVariable;
        }

        public void SetValue(AbstractThreadVariableEntity entity)
        {
            // Replacing a value does not dispose the entity it replaces.
            _threadLocal.Value = entity;
        }

        public AbstractThreadVariableEntity GetValue()
        {
            return _threadLocal.Value;
        }

        public void Dispose()
        {
            if (_threadLocal.Value != null)
            {
                // The entity is disposed before the slot is cleared, so a later GetValue on this
                // thread returns null.
                _threadLocal.Value.Dispose();
            }
            _threadLocal.Value = null;
        }
    }
}
