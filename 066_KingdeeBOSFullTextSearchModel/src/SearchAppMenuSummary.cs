/*
 * A search result for a menu entry that adds icon, name, app and cloud to the type and action
 * inherited from SearchSummary.
 */
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 菜单
    /// </summary>
    [Serializable()]
    public class SearchAppMenuSummary : SearchSummary
    {
        /// <summary>
        /// Sets type to the AppMenu name at construction, so the serialized result identifies
        /// itself as a menu hit; the Type setter can still change it later.
        /// </summary>
        public SearchAppMenuSummary()
        {
            type = SearchTypeEnum.AppMenu.ToString();
        }

        private string icon;

        private string name;

        private string app;

        private string cloud;

        /// <summary>
        /// Prints only the four menu fields and leaves out type and action.
        /// </summary>
        public override string ToString()
        {
            return "{icon=" + icon + ", name=" + name + ", app=" + app + ", cloud=" + cloud + "}";
        }


        /// <summary>
        /// 图标
        /// </summary>
        [JsonProperty("icon")]
        public virtual string Icon
        {
            get { return icon; }
            set { icon = value; }
        }


        /// <summary>
        /// 菜单名
        /// </summary>
        [JsonProperty("name")]
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }


        /// <summary>
        /// 应用名称
        /// </summary>
        [JsonProperty("app")]
        public virtual string App
        {
            get { return app; }
            set { app = value; }
        }


        /// <summary>
        /// 组织类型,与前端格式一致
        /// </summary>
        [JsonProperty("cloud")]
        public virtual string Cloud
        {
            get { return cloud; }
            set { cloud = value; }
        }

    }
}
