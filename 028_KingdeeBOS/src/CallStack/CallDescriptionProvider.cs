/*
 * Collects the call attributes that apply to a method or to its declaring class, and caches them
 * in two concurrent containers keyed by MethodBase or by Type. GetMethodCallDescription merges the
 * class attributes with the method's own, so a restriction placed on a class reaches each of its
 * methods; CallStackValidator reads that merged list. GetClassCallDescription gathers the class
 * attributes alone. Each lookup reads its cache first and uses reflection only on a miss. The
 * static constructor builds the shared Instance, while the public constructor can make further
 * instances with caches of their own.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Kingdee.BOS.CallStack
{
    public class CallDescriptionProvider
    {
        /// <summary>
        /// Created once by the static constructor, so every user of Instance shares its two caches.
        /// </summary>
        private static CallDescriptionProvider _Instance;
        private MethodCallDescriptionContianer _mehodCallDescriptionContianer;
        private ClassCallDescriptionContianer _classCallDescriptionContianer;

        public static CallDescriptionProvider Instance
        {
            get
            {
                return _Instance;
            }
        }

        static CallDescriptionProvider()
        {
            _Instance = new CallDescriptionProvider();
        }

        public CallDescriptionProvider()
        {
            _mehodCallDescriptionContianer = new MethodCallDescriptionContianer();
            _classCallDescriptionContianer = new ClassCallDescriptionContianer();
        }

        /// <summary>
        /// Returns null for a null method; otherwise returns the cached description, or a new one
        /// listing the declaring type's attributes followed by the method's own.
        /// </summary>
        public MethodCallDescription GetMethodCallDescription(System.Reflection.MethodBase methodBase)
        {
            if (methodBase == null)
            {
                return null;
            }
            System.Type type = methodBase.DeclaringType;
            MethodCallDescription description = _mehodCallDescriptionContianer.Get(methodBase);
            if (description == null)
            {
                // With inherit set to true, attributes on base classes are returned too; the as
                // cast below keeps only AbstractCallAttribute instances.
                object[] atts = type.GetCustomAttributes(typeof(AbstractCallAttribute), true);
                List<AbstractCallAttribute> attributes = new List<AbstractCallAttribute>();
                if (atts != null)
                {
                    foreach (var item in atts)
                    {
                        AbstractCallAttribute tmpCallAttribute = item as AbstractCallAttribute;
                        if (tmpCallAttribute != null)
                        {
                            attributes.Add(tmpCallAttribute);
                        }
                    }
                }
                // Method attributes go after the class ones; order does not change the validator's
                // answer, because any single match passes.
                object[] methodAtts = methodBase.GetCustomAttributes(typeof(AbstractCallAttribute), true);
                if (methodAtts != null)
                {
                    foreach (var item in methodAtts)
                    {
                        AbstractCallAttribute tmpCallAttribute = item as AbstractCallAttribute;
                        if (tmpCallAttribute != null)
                        {
                            attributes.Add(tmpCallAttribute);
                        }
                    }
                }
                description = new MethodCallDescription() { CallAttribues = attributes, MethodBase = methodBase };
                // Two threads that miss at the same moment may both build a description; the later
                // store replaces the earlier one, and both hold the same attributes.
                _mehodCallDescriptionContianer.AddOrUpdate(methodBase, description);
            }
            return description;
        }

        /// <summary>
        /// Keyed by the declaring type, so all methods of one class share a single entry that holds
        /// only the class attributes.
        /// </summary>
        public ClassCallDescription GetClassCallDescription(System.Reflection.MethodBase methodBase)
        {
            if (methodBase == null)
            {
                return null;
            }
            System.Type type = methodBase.DeclaringType;
            ClassCallDescription description = _classCallDescriptionContianer.Get(type);
            if (description == null)
            {
                object[] atts = type.GetCustomAttributes(typeof(AbstractCallAttribute), true);
                List<AbstractCallAttribute> attributes = new List<AbstractCallAttribute>();
                if (atts != null)
                {
                    foreach (var item in atts)
                    {
                        AbstractCallAttribute tmpCallAttribute = item as AbstractCallAttribute;
                        if (tmpCallAttribute != null)
                        {
                            attributes.Add(tmpCallAttribute);
                        }
                    }
                }
                description = new ClassCallDescription() { CallAttribues = attributes, Type = type };
                _classCallDescriptionContianer.AddOrUpdate(type, description);
            }
            return description;
        }
    }
}
