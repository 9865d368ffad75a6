using IxbeNo.Core.MFG.ENG;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// The JSON names on each property are fixed camelCase keys, so renaming a C# property does not
    /// change the payload but changing an attribute string does. Buttons starts null rather than
    /// empty, so check it before iterating. The one-to-ten button count in the comment is not
    /// enforced here. Splash is an int flag rather than bool. On each MenuButton, a null
    /// LightAppJumpArgs means no light-app jump is configured.
    /// </summary>
    public class SupplydemandAdWords
    {
        /// <summary>
        /// 标题
        /// </summary>
        [Newtonsoft.Json.JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Base64图片
        /// </summary>
        [Newtonsoft.Json.JsonProperty("imageBase")]
        public string ImageBase { get; set; }

        /// <summary>
        /// image url
        /// </summary>
        [Newtonsoft.Json.JsonProperty("imageURL")]
        public string ImageURL { get; set; }

        /// <summary>
        /// 广告内容
        /// </summary>
        [Newtonsoft.Json.JsonProperty("content")]
        public string Content { get; set; }

        /// <summary>
        /// adwords 是否发送vip消息
        /// </summary>
        [Newtonsoft.Json.JsonProperty("splash")]
        public int Splash { get; set; }

        /// <summary>
        /// 广告积压天数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("splashDays")]
        public int SplashDays { get; set; }

        /// <summary>
        /// 按钮个数1~10个
        /// </summary>
        [Newtonsoft.Json.JsonProperty("buttons")]
        public List<MenuButton> Buttons { get; set; }

    }

    /// <summary>
    /// 菜单按钮
    /// </summary>
    public class MenuButton
    {
        /// <summary>
        /// 轻应用ID
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// 唯一标识
        /// </summary>
        [Newtonsoft.Json.JsonProperty("key")]
        public string Key { get; set; }

        /// <summary>
        /// url 链接：点击按钮跳转的三方链接 start with http
        /// </summary>
        [Newtonsoft.Json.JsonProperty("url")]
        public string Url { get; set; }


        /// <summary>
        /// 按钮名称
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }


        /// <summary>
        /// 系统唤起信息
        /// </summary>
        [Newtonsoft.Json.JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        [Newtonsoft.Json.JsonProperty("enable")]
        public bool Enable { get; set; }

        /// <summary>
        /// 轻应用跳转配置。为null时无配置
        /// </summary>
        [Newtonsoft.Json.JsonProperty("lightAppJumpArgs")]
        public LightAppJumpArgs LightAppJumpArgs { get; set; }
    }
}
