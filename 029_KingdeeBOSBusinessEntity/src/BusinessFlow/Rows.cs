using System.Collections.Generic;
using Kingdee.BOS.Collections.ObjectModel;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// Rows
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public sealed class Rows<T> : CollectionWithParent<Row<T>> where T : IDbIdentifier<T>
    {
        /// <summary>
        /// Rows
        /// </summary>
        /// <param name="parent"></param>
        internal Rows(object parent)
            : base(new List<Row<T>>(), parent)
        {
        }
    }
}
