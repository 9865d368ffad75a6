using System;

namespace Kingdee.BOS.ProductModel
{
    /// <summary>
    /// 产品中的一个应用（如平台 BOS）的许可信息
    /// </summary>
    [Serializable]
    public class KDApplication
    {
        /// <summary>演示（免费）版</summary>
        public bool IsDemoVersion { get; set; }

        private RulesContainer _rulesContainer = new RulesContainer();

        /// <summary>应用的许可规则</summary>
        public RulesContainer RulesContainer
        {
            get { return this._rulesContainer; }
            set { this._rulesContainer = value ?? new RulesContainer(); }
        }
    }

    /// <summary>
    /// 许可中的应用组
    /// </summary>
    [Serializable]
    public class KDApplicationGroup
    {
        /// <summary>应用组标识（如 "EKanban"）</summary>
        public string Id { get; set; }
    }

    /// <summary>
    /// 许可类型. The tree gives no numbers for them: 0, 1, 2 in the order named, chosen without evidence.
    /// </summary>
    public enum ProductLicType
    {
        /// <summary>商业版</summary>
        Commercial = 0,
        /// <summary>云版</summary>
        Cloud = 1,
        /// <summary>SaaS 试用</summary>
        SaasTrial = 2,
        /// <summary>专版. 3 is the next free number, chosen without evidence.</summary>
        Dedicated = 3,
        /// <summary>普版. 4 is the next free number, chosen without evidence.</summary>
        Normal = 4,
        /// <summary>伙伴版. 5 is the next free number, chosen without evidence.</summary>
        BizPartner = 5,
        /// <summary>商业版（同Commercial）</summary>
        COMM = Commercial,
        /// <summary>云版（同Cloud）</summary>
        CLOUD = Cloud,
    }

    /// <summary>
    /// 产品版本号
    /// </summary>
    public class ProductVersionInfo
    {
        /// <summary>主版本号与次版本号，如 "8.1.520" 为 8.1</summary>
        public decimal Version { get; set; }
    }

    public static class ProductVersion
    {
        /// <summary>
        /// The version of a main version text ("8.1", "8.1.520.11"): its first two numbers as a decimal (8.1); 0 when the
        /// text has no number.
        /// </summary>
        public static ProductVersionInfo GetVersion(string mainVersion)
        {
            ProductVersionInfo info = new ProductVersionInfo();
            if (string.IsNullOrWhiteSpace(mainVersion))
            {
                return info;
            }
            string[] parts = mainVersion.Trim().TrimStart('V', 'v').Split('.');
            decimal major;
            if (!decimal.TryParse(parts[0], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out major))
            {
                return info;
            }
            decimal minor = 0m;
            if (parts.Length > 1 && decimal.TryParse(parts[1], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out minor) && minor > 0)
            {
                decimal scale = 1m;
                for (decimal m = minor; m >= 1m; m = decimal.Floor(m / 10m))
                {
                    scale *= 10m;
                }
                minor = minor / scale;
            }
            info.Version = major + minor;
            return info;
        }
    }
}
