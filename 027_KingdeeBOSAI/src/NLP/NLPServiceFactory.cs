/*
 * Creates service instances from a class name, caching the Type lookup for each name.
 */
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.AI.NLP
{
    public class NLPServiceFactory
    {
        private static ConcurrentDictionary<String, Type> interface2Type;

        static NLPServiceFactory()
        {
            interface2Type = new ConcurrentDictionary<string, Type>();
        }

        public static T GetService<T>(Context ctx, string className)
        {
            Type type = interface2Type.GetOrAdd(className, (x) => { return Type.GetType(x); });
            // A name that did not resolve is cached as null; an unresolved or non-T type returns
            // default(T), and otherwise each call creates a fresh instance through the
            // parameterless constructor.
            if (type != null && typeof(T).IsAssignableFrom(type))
            {
                return (T)Activator.CreateInstance(type);
            }
            return default(T);
        }
    }
}
