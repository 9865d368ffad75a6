/*
 * License and service details of a management center, carried as a data contract. The only logic
 * is in the ServiceEndDate setter, which keeps ServiceEndDateString in step with the date and
 * LicType.
 */
using System;

namespace Kingdee.BOS.Install.Core
{
    [Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class MCInfo
    {
        /// <summary>
        /// License type codes. In this class only LICTYPE_DEMO is tested, against LicType in the
        /// ServiceEndDate setter.
        /// </summary>
        public const string LICTYPE_PD = "1";

        public const string LICTYPE_DEMO = "2";

        public const string LICTYPE_TEM = "3";
        [System.Runtime.Serialization.DataMemberAttribute]
        public string MachineKey { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RegNo { get; set; }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerInfo { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InService { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime LicEndDate { get; set; }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime ServiceStartDate { get; set; }

        /// <summary>
        /// Starts at DateTime.MinValue without going through the setter, so ServiceEndDateString
        /// stays null until ServiceEndDate is assigned.
        /// </summary>
        private DateTime _ServiceEndDate = DateTime.MinValue;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BOSDllVersion { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime ServiceEndDate
        {
            get { return _ServiceEndDate; }
            set
            {
                _ServiceEndDate = value;
                // The text is derived at assignment time and reads LicType as it is at that
                // moment, so LicType must be set first to take effect; setting LicType later does
                // not redo the text. Example: a date whose year is above 1900 with LicType "1"
                // gives the short date in the current culture, while DateTime.MinValue (year 1) or
                // LicType "2" gives an empty string.
                if (_ServiceEndDate.Year > 1900 && LicType != LICTYPE_DEMO)
                {
                    ServiceEndDateString = _ServiceEndDate.ToShortDateString().ToString();
                }
                else
                {
                    ServiceEndDateString = "";
                }
            }
        }

        /// <summary>
        /// It has its own setter, so any direct assignment, including one during deserialization,
        /// replaces the derived text.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ServiceEndDateString { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LicType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCloudPublic { get; set; }
    }
}
