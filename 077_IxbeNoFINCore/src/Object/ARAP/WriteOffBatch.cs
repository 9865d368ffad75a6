/*
 * Carries one write-off batch record as public fields that the constructor fills in parameter
 * order; every value except the decimal famount is a string. The [Serializable] attribute lets
 * runtime serializers include all these fields.
 */
using System;

namespace IxbeNo.FIN.Core.Object.ARAP
{
    [Serializable]
    public class WriteOffBatch
    {
        public string fid;
        public string fbillno;
        public string fincustomerId;

        public string fincustomerName;
        public decimal famount;
        public string foutcustomerId;
        public string fremark;
        /// <summary>
        /// Each argument is copied to the field of the same name; none is checked, so nulls are
        /// stored as given.
        /// </summary>
        public WriteOffBatch(string fid, string fbillno,string fincustomerId,string fincustomerName,decimal famount, string foutcustomerId,string fremark)
        {
            this.fid = fid;
            this.fbillno = fbillno;
            this.fincustomerId = fincustomerId;
            this.fincustomerName = fincustomerName;
            this.famount = famount;
            this.foutcustomerId = foutcustomerId;
            this.fremark = fremark;
        }
    }
}
