/*
 * An immutable pair made of a field's Cvp provider ID and a raw value. It is passed to
 * CvpUtils.EnCvp, which returns its Value as it is.
 */
namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 字段值保护（Cvp）的一次转换：提供者标识与原值
    /// </summary>
    public class CvpSetting
    {
        public CvpSetting(string cvpProviderId, string value)
        {
            this.CvpProviderId = cvpProviderId;
            this.Value = value;
        }

        /// <summary>
        /// 字段的Cvp提供者标识
        /// </summary>
        public string CvpProviderId { get; private set; }

        /// <summary>
        /// 原值
        /// </summary>
        public string Value { get; private set; }
    }
}
