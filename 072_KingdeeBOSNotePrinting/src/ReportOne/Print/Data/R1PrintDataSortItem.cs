/*
 * Holds one sort field and direction and turns them into an ORDER BY fragment.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Data
{
    public abstract class R1PrintDataSortItem
    {
        //排序类型
        public const int ASC = 0;
        public const int DESC = 1;
        /// <summary>
        /// 排序字段
        /// </summary>
        protected string _field;
        /// <summary>
        /// 排序类型
        /// </summary>
        protected int _sortType = ASC;

        public string getSortField()
        {
            return _field;
        }

        public int getSortType()
        {
            return _sortType;
        }



        /// <summary>
        /// Builds a fragment such as "Amount DESC". An empty field gives an empty string, a sort
        /// type other than ASC or DESC falls back to ASC, and a null field throws
        /// NullReferenceException.
        /// </summary>
        internal string GetOrderByCaluseString()
        {
            string strOrderBy = string.Empty;
            if (_field.Length > 0)
            {
                switch (_sortType)
                {
                    case ASC:
                        strOrderBy = _field + " ASC";
                        break;
                    case DESC:
                        strOrderBy = _field + " DESC";
                        break;
                    default:
                        strOrderBy = _field + " ASC";
                        break;
                }
            }
            return strOrderBy;
        }
    }
}
