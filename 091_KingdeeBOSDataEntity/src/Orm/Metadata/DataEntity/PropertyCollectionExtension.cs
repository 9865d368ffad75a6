using System.Collections.Generic;

namespace Kingdee.BOS.Orm.Metadata.DataEntity
{
    /// <summary>The properties of a data-entity type by kind.</summary>
    public static class DataEntityPropertyCollectionExtension
    {
        /// <summary>The simple properties (onlyDbProperty: leaving out the DbIgnore ones).</summary>
        public static IEnumerable<ISimpleProperty> GetSimpleProperties(this IDataEntityPropertyCollection properties, bool onlyDbProperty)
        {
            return OfKind<ISimpleProperty>(properties, onlyDbProperty);
        }

        /// <summary>The complex (one referenced entity) properties (onlyDbProperty: leaving out the DbIgnore ones).</summary>
        public static IEnumerable<IComplexProperty> GetComplexProperties(this IDataEntityPropertyCollection properties, bool onlyDbProperty)
        {
            return OfKind<IComplexProperty>(properties, onlyDbProperty);
        }

        /// <summary>The collection (entry) properties (onlyDbProperty: leaving out the DbIgnore ones).</summary>
        public static IEnumerable<ICollectionProperty> GetCollectionProperties(this IDataEntityPropertyCollection properties, bool onlyDbProperty)
        {
            return OfKind<ICollectionProperty>(properties, onlyDbProperty);
        }

        private static IEnumerable<T> OfKind<T>(IDataEntityPropertyCollection properties, bool onlyDbProperty) where T : class, IDataEntityProperty
        {
            List<T> result = new List<T>();
            if (properties == null)
            {
                return result;
            }
            foreach (IDataEntityProperty property in properties)
            {
                T kind = property as T;
                if (kind != null && (!onlyDbProperty || !kind.IsDbIgnore))
                {
                    result.Add(kind);
                }
            }
            return result;
        }
    }
}
