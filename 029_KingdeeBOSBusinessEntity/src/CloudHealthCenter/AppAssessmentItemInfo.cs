/*
 * Data holder for application-server assessment results. Each public string indicator after OSByte
 * is paired with a private HealthIndicatorStatus auto-property of the same name plus "_Status";
 * only members of this class can read or set those statuses.
 */
namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    public class AppAssessmentItemInfo
    {
        /// <summary>
        /// 操作系统
        /// </summary>
        public string OS { get; set; }
        /// <summary>
        /// 操作系统类型
        /// </summary>
        public string OSByte { get; set; }

        /// <summary>
        /// Private, so serializers and callers that work only through public members never see it.
        /// Only code inside this class can set or read it.
        /// </summary>
        private HealthIndicatorStatus OSByte_Status { get; set; }

        public string IISRecoveryInterval { get; set; }
        private HealthIndicatorStatus IISRecoveryInterval_Status { get; set; }

        public string IISRecoveryTime { get; set; }

        private HealthIndicatorStatus IISRecoveryTime_Status { get; set; }

        public string IISFastFaultStart { get; set; }

        private HealthIndicatorStatus IISFastFaultStart_Status { get; set; }
    }
}
