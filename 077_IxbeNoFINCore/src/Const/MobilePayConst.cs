/*
 * Holds column names for a mobile payment header and, in the nested class, for its detail rows, as
 * string constants.
 */
namespace IxbeNo.FIN.Core.Const
{
    public class MobilePayConst
    {
        public const string FID = "FID";

        public const string FQRCODE = "FQRCODE";

        public const string FAMOUNT = "FAMOUNT";

        public const string FCOUNT = "FCOUNT";

        public const string FSUBMITTYPE = "FSUBMITTYPE";

        public const string FDATE = "FDATE";

        public const string FUSERID = "FUSERID";

        public const string FSTATE = "FSTATE";

        /// <summary>
        /// The detail class repeats FID with the same value as the header's FID, next to its own
        /// FENTRYID.
        /// </summary>
        public class MobilePayDetailConst
        {
            public const string FENTRYID = "FENTRYID";

            public const string FID = "FID";

            public const string FBILLID = "FBILLID";

            public const string FBILLENTRYID = "FBILLENTRYID";

            public const string FBILLTYPE = "FBILLTYPE";

            public const string FPAYAMOUNT = "FPAYAMOUNT";
        }
    }
}
