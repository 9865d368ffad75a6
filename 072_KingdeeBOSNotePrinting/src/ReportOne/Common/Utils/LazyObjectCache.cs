/*
 * A keyed, lazily filled instance cache. Types are registered under string keys, and the first
 * getInstance call for a key creates an instance with the parameterless constructor; later calls
 * return that same instance.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Utils
{
    /// <summary>
    /// 硬编码的reflection
    /// </summary>
    public class LazyObjectCache
    {
        /// <summary>
        /// Type registered for each key.
        /// </summary>
        ConcurrentDictionary<String, Type> _cacheClass = new ConcurrentDictionary<String, Type>();

        /// <summary>
        /// Instance created for each key, once requested.
        /// </summary>
        ConcurrentDictionary<String, Object> _cacheObjects = new ConcurrentDictionary<String, Object>();

        public void addClass(String key, Type clas)
        {
            // Registering a key again replaces its type, but an instance already created for that
            // key is still returned.
            _cacheClass[key] = clas;
        }

        public Object getInstance(String key)
        {
            Object ret = null;
            // A cached non-null instance is returned without touching the type map.
            if (_cacheObjects.ContainsKey(key) && _cacheObjects[key] != null)
            {
                ret = _cacheObjects[key];
                return ret;
            }
            if (_cacheClass.ContainsKey(key) && _cacheClass[key] != null)
            {
                Type cls = _cacheClass[key];
                try
                {
                    // Activator.CreateInstance needs a parameterless constructor. Any failure
                    // propagates to the caller and nothing is cached.
                    ret = Activator.CreateInstance(cls);
                }
                catch (Exception e)
                {
                    throw e;
                }
                _cacheObjects[key] = ret;
                return ret;
            }
            // Unregistered keys, or keys registered with a null type, yield null.
            return null;
        }

    }
}
