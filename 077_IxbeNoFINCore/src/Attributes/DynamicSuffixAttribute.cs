/*
 * Property-only attribute storing a KDDbType key type and a build index; it holds data only.
 */
using System;
using Kingdee.BOS;

namespace IxbeNo.FIN.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class DynamicSuffixAttribute : Attribute
    {
        public KDDbType KeyType { get; set; }

        public int BuildIndex { get; set; }
    }
}
