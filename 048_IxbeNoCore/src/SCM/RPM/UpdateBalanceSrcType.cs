/*
 * Lists balance update source types as single-digit text codes "1" through "8". The members are
 * mutable static strings rather than constants.
 */
namespace IxbeNo.Core.SCM.RPM
{
    public class UpdateBalanceSrcType
    {
        public static string Init = "1";
        public static string Adjust = "2";
        public static string Settlement = "3";
        public static string SubmitAndAudit = "4";
        public static string DeleteAndUnAudit = "5";
        public static string Close = "6";
        public static string UnClose = "7";

        public static string ReInit = "8";
    }
}
