namespace IxbeNo.Core.Mobile.Objects.RFM
{
    /// <summary>
    /// RFM平均值
    /// </summary>
    public class RFMAvgValue
    {
        /// <summary>
        /// R分均值
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rValue")]
        public double RValue { get; set; }

        /// <summary>
        /// F分均值
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fValue")]
        public double FValue { get; set; }

        /// <summary>
        /// M分均值
        /// </summary>
        [Newtonsoft.Json.JsonProperty("mValue")]
        public double MValue { get; set; }
    }
}
