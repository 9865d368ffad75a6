using Kingdee.BOS.JSON;
using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity.Mobile
{
    /// <summary>
    /// Mobile access strategy: Level, Url and Tips describe how access is handled, and Option
    /// carries extra key-value settings.
    /// </summary>
    public class MobileLicenseStrategy
    {
        /// <summary>
        /// 指引连接
        /// </summary>
        public const string GuideUrl = "https://support.example/questions/185436812310300416/answers/185436812327077632";

        /// <summary>
        /// PC端指引连接
        /// </summary>
        public const string PCGuideUrl = "https://support.example/article/175207561245793280";
        /// <summary>
        /// 访问等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 访问页面
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 访问提示
        /// </summary>
        public string Tips { get; set; }
    
        /// <summary>
        /// 用于控制概率的概率基数
        /// </summary>
        public int ProbabilityBase { get; set; }
    
        /// <summary>
        /// 访问的其他参数,扩展参数,键值对
        /// </summary>
        public JSONObject Option { get; set; }
    }
}
