// Type of the assembly IxbeNo.FIN.AR.Common.BusinessEntity that 049 names; written from its caller
// (PaySetConditionService.GetODDate). A typed view over a receivable-condition data entity (form BD_RecSetCondition).
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.AR.Common.BusinessEntity
{
    public class PaySetCondition
    {
        public PaySetCondition(DynamicObject obj)
        {
            this.DataEntity = obj;
        }

        public DynamicObject DataEntity { get; private set; }

        public static implicit operator PaySetCondition(DynamicObject obj)
        {
            return obj == null ? null : new PaySetCondition(obj);
        }

        private int GetInt(string name)
        {
            if (!this.DataEntity.DynamicObjectType.Properties.ContainsKey(name))
            {
                return 0;
            }
            object value = this.DataEntity[name];
            return (value == null || value is DBNull || Convert.ToString(value).Length == 0) ? 0 : Convert.ToInt32(value);
        }

        /// <summary>Due-date rule (IxbeNo.FIN.Core AcountDayConfirmType).</summary>
        public int ODConfirmMethod { get { return GetInt("ODConfirmMethod"); } }
        /// <summary>1 natural month end, 2 accounting period end.</summary>
        public int ODEndMonthType { get { return GetInt("ODEndMonthType"); } }
        public int ODDayToEndMonth { get { return GetInt("ODDayToEndMonth"); } }
        public int ODFixedDayOne { get { return GetInt("ODFixedDayOne"); } }
        public int ODFixedDayTwo { get { return GetInt("ODFixedDayTwo"); } }
        public int ODFixedDayThree { get { return GetInt("ODFixedDayThree"); } }
        /// <summary>1 nearest, 2 on or before, 3 on or after.</summary>
        public int ODFixedDayMatchWay { get { return GetInt("ODFixedDayMatchWay"); } }
        public int ODMonth { get { return GetInt("ODMonth"); } }
        public int ODDay { get { return GetInt("ODDay"); } }
        /// <summary>1 current month, 2 next month.</summary>
        public int ODCrossMonthType { get { return GetInt("ODCrossMonthType"); } }
        /// <summary>Cut-off day of the month.</summary>
        public int ODEndMonthDate { get { return GetInt("ODEndMonthDate"); } }
    }
}
