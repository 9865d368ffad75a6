/*
 * Property-only attribute storing a KDDbType key type, a build index and whether null is allowed.
 */
using System;
using Kingdee.BOS;

namespace IxbeNo.FIN.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class SplitAttribute : Attribute
    {
        public KDDbType KeyType { get; set; }

        public int BuildIndex { get; set; }

        public Boolean EnableNull { get; set; }
    }
}
