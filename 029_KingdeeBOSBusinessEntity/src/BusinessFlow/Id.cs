/*
 * Identifies a record by a table number paired with a numeric id, and caches their text "table,id"
 * in a field that the constructor and both setters rebuild on every change. Equals compares table
 * and id rather than the cached text. ToString returns the cached text, and Clone rebuilds through
 * the trimming constructor.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    [DataEntityType]
    public class Id : IDbIdentifier<Id>
    {
        const int zero = 0;

        private long _eid;

        private string _tbl = string.Empty;

        private string _cid = string.Empty;

        /// <summary>
        /// Leaves EId at 0 and CId empty until Tbl or EId is set.
        /// </summary>
        public Id()
        {
            _tbl = string.Empty;
        }

        public Id(string tableNumber, long id)
        {
            if (tableNumber != null)
            {
                _tbl = tableNumber.Trim();
            }
            else
            {
                _tbl = tableNumber;
            }

            _eid = id;
            // Example: table " T1 " and id 7 give Tbl "T1" and CId "T1,7"; a null table gives
            // ",7".
            _cid = _tbl + "," + _eid;
        }

        [SimpleProperty]
        public string Tbl
        {
            get
            {
                return _tbl;
            }
            set
            {
                _tbl = value;
                _cid = _tbl + "," + _eid;
            }
        }

        [SimpleProperty]
        public long EId
        {
            get
            {
                return _eid;
            }
            set
            {
                _eid = value;
                _cid = _tbl + "," + _eid;
            }
        }

        public string CId
        {
            get { return _cid; }
        }

        public bool Equals(Id obj)
        {
            if (obj == null) return false;

            return Tbl == obj.Tbl && EId == obj.EId;
        }

        public override string ToString()
        {
            return CId;
        }

        public Id Clone()
        {
            return new Id(this.Tbl, this.EId);
        }
    }
}
