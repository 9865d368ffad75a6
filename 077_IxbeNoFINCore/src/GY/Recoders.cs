/*
 * Plain data holder for one account record, with read-write properties and no logic. Account_date
 * and Approve_date are kept as strings, and Type and Approve_status as plain ints, so parsing
 * dates and reading those codes is left to whoever fills or consumes the object.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.FIN.Core.GY
{
    public class Recoders
    {
        /// <summary>
        /// Id is a long while the other identifiers, such as Account_info_id and System_subject_id,
        /// are strings, so they cannot be compared to it without conversion.
        /// </summary>
        public long Id { get; set; }
        public string Account { get; set; }
        public int Type { get; set; }
        public decimal Amount { get; set; }
        public string Finance_code { get; set; }
        public string Account_date { get; set; }
        public int Approve_status { get; set; }
        public string Approve_date { get; set; }
        public string Shop_code { get; set; }
        public string Platform_no { get; set; }
        public string Alipay_order_no { get; set; }
        public string Platform_subject_id { get; set; }
        public string Platform_subject_name { get; set; }
        public string Account_info_id { get; set; }
        public string Account_code { get; set; }
        public string Account_name { get; set; }
        public string System_subject_id { get; set; }
        public string System_subject_name { get; set; }
        public string Drp_type { get; set; }
        public string Vip_code { get; set; }
        public string Vip_name { get; set; }
    }
}
