using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// Sheet
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [DataEntityType()]
    public class Sheet<T> where T : IDbIdentifier<T>
    {
        #region: Privates

        /// <summary>
        /// Created in the constructor and owned by this sheet; no setter replaces it.
        /// </summary>
        private Rows<T> _rows;        

        #endregion

        #region: Properties

        /// <summary>
        /// Rows
        /// </summary>
        [CollectionProperty()]
        public Rows<T> Rows
        {
            get { return _rows; }
        }

        /// <summary>
        /// Id
        /// </summary>
        [SimpleProperty()]
        public string Id
        {
            get;
            set;
        }

        #endregion

        #region: Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Sheet{T}" /> class.
        /// </summary>
        public Sheet()
        {
            _rows = new Rows<T>(this);
        }

        #endregion

        #region: Methods

        #region: Equals

        /// <summary>
        /// Equalses the specified x source.
        /// </summary>
        /// <typeparam name="K"></typeparam>
        /// <param name="x">The x source.</param>
        /// <param name="y">The y source.</param>
        /// <returns></returns>
        public static bool EqualsWithId<K>(Sheet<K> x, Sheet<K> y)
            where K : IDbIdentifier<K>
        {
            // Sheets count as equal on Id alone; Id is a string, so the test is ordinal and
            // case-sensitive, unlike the row field checks.
            bool result;

            // Handle null conditions.
            if (NullEquals(x, y, out result)) return result;

            // Perform a full equality test
            if (NullEquals(x.Id, y.Id, out result)) return result;
            return x.Id.Equals(y.Id);
        }

        /// <summary>
        /// Nulls the equals.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="result">if set to <c>true</c> [result].</param>
        /// <returns></returns>
        private static bool NullEquals(object x, object y, out bool result)
        {
            // This one expects both args to be a similar type.
            if (null == x && null == y)
            {
                result = true;
                return true;
            }
            else if (null == x || null == y)
            {
                result = false;
                return true;
            }
            result = false;
            return false;
        }

        #endregion

        #endregion
    }
}
