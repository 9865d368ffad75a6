/*
 * Carries a filter of one organization, a date span and lists of stock and material ids, each with
 * a preset default.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.STK
{
    public class OrgDate
    {
        /// <summary>
        /// Stays -1 until a caller sets an organization.
        /// </summary>
        private long _OrgId = -1;
        /// <summary>
        /// The getter returns this list itself, so ids a caller adds stay in the object, while the
        /// setter replaces it.
        /// </summary>
        private List<long> _StockId = new List<long>();
        /// <summary>
        /// With no dates set, the span runs from 1 January 1753 to 30 December 9999.
        /// </summary>
        private DateTime _BeginDate = new DateTime(1753, 1, 1);
        private DateTime _EndDate = new DateTime(9999, 12, 30);
        private List<long> _MaterialId = new List<long>();

        /// <summary>
        /// 组织
        /// </summary>
        public long OrgId
        {
            get { return _OrgId; }
            set { _OrgId = value; }
        }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public List<long> StockId
        {
            get { return _StockId; }
            set { _StockId = value; }
        }

        /// <summary>
        /// 起始日期
        /// </summary>
        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }

        /// <summary>
        /// 截止日期
        /// </summary>
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        public List<long> MaterialId
        {
            get { return _MaterialId; }
            set { _MaterialId = value; }
        }
    }
}
