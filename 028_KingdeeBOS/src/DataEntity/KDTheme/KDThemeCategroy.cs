/*
 * Serializable data types for user themes: a user theme holds categories, and each category holds
 * item definitions that pair a target key with a current and a default colour.
 * KDThemeItemInfo.Parse builds one item from a JSON token. It reads each field through GetValue,
 * which falls back to a given default when the key is absent or when IsEmpty judges the token
 * empty. Any failure while parsing yields an empty item instead of an exception.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.DataEntity.KDTheme
{
    #region 皮肤分类信息

    /// <summary>
    /// 皮肤分类信息
    /// </summary>
    [System.Serializable]
    public class KDThemeCategroy
    {
        /// <summary>
        /// 分类编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 皮肤配置项定义集合
        /// </summary>
        public List<KDThemeItemInfo> ThemeItemInfos { get; set; }
    }

    /// <summary>
    /// 皮肤配置项定义
    /// </summary>
    [System.Serializable]
    public class KDThemeItemInfo
    {
        /// <summary>
        /// 物理序列ID
        /// </summary>
        public int EntryId { get; set; }

        /// <summary>
        /// 样式定义标识 
        /// </summary>
        public string TargetKey { get; set; }

        /// <summary>
        /// 样式定义名称
        /// </summary>
        public string TargetName { get; set; }

        /// <summary>
        /// 样式定义分类
        /// </summary>
        public string CategroyId { get; set; }

        /// <summary>
        /// 当前自定义颜色值
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// 默认颜色值 
        /// </summary>
        public string DefColor { get; set; }

        /// <summary>
        /// 是否透明
        /// </summary>
        public bool IsTransparent { get; set; }

        /// <summary>
        /// 是否允许透明
        /// </summary>
        public bool AllowTransparent { get; set; }

        /// <summary>
        /// 资源图片url
        /// </summary>
        public string PosImgeUrl { get; set; }

        /// <summary>
        /// A null token gives an item whose properties all hold type defaults (strings null,
        /// EntryId 0). IsTransparent, AllowTransparent and PosImgeUrl are never read, so they keep
        /// their defaults even when parsing succeeds.
        /// </summary>
        public static KDThemeItemInfo Parse(Newtonsoft.Json.Linq.JToken value)
        {
            if (value == null)
            {
                return new KDThemeItemInfo();
            }
            try
            {
                // The token is turned into text and parsed again as an object, so a token that is
                // not a JSON object throws and is caught below.
                Newtonsoft.Json.Linq.JObject jobj = Newtonsoft.Json.Linq.JObject.Parse(value.ToString());
                jobj.Value<string>("EntryId");
                jobj.Value<string>("TargetName");
                return new KDThemeItemInfo()
                {
                    EntryId = GetValue(jobj, "EntryId", 0),
                    TargetKey = GetValue(jobj, "TargetKey", ""),
                    TargetName = GetValue(jobj, "TargetName", ""),
                    Color = GetValue(jobj, "Color", ""),
                    DefColor = GetValue(jobj, "DefColor", ""),
                    CategroyId = GetValue(jobj, "CategroyId", "")
                };
            }
            catch (System.Exception)
            {
                // Any failure discards the whole item. For example, an EntryId of "abc" cannot
                // become an int, so even a valid Color comes back null instead of the empty string
                // that a missing key gives.
                return new KDThemeItemInfo();
            }
        }

        /// <summary>
        /// Returns defaultValue when the key is absent (lookup is exact, including case) or its
        /// token is empty; otherwise the token is converted with Value&lt;T&gt;. Example:
        /// {"EntryId":null} gives 0, and {"EntryId":12} gives 12.
        /// </summary>
        private static T GetValue<T>(Newtonsoft.Json.Linq.JObject jobj, string key, T defaultValue)
        {
            Newtonsoft.Json.Linq.JToken value;
            if (jobj.TryGetValue(key, out value))
            {
                if (!IsEmpty(value))
                {
                    return value.Value<T>();
                }
                else
                {
                    return defaultValue;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// A token counts as empty when it is missing, JSON null, an array with no items, an object
        /// with no properties, or any other token whose text is "{}", "[]" or blank. Example:
        /// "Color":"  " yields the default "", while "EntryId":0 is not empty and gives 0.
        /// </summary>
        private static bool IsEmpty(Newtonsoft.Json.Linq.JToken value)
        {
            bool isEmpty = (value == null) || value.Type == Newtonsoft.Json.Linq.JTokenType.Null;
            if (isEmpty)
            {
                return isEmpty;
            }
            if (value is Newtonsoft.Json.Linq.JArray)
            {
                isEmpty = ((Newtonsoft.Json.Linq.JArray)value).Count <= 0;
            }
            else if (value is Newtonsoft.Json.Linq.JObject)
            {
                isEmpty = ((Newtonsoft.Json.Linq.JObject)value).Properties().Count() <= 0;
            }
            else
            {
                // For a string value this text is the raw string without quotes, so a string
                // holding "{}" also counts as empty.
                string valueStr = value.ToString();
                isEmpty = valueStr.Equals("{}") || valueStr.Equals("[]") || string.IsNullOrWhiteSpace(valueStr);
            }
            return isEmpty;
        }
    }

    #endregion

    #region 用户皮肤定义

    /// <summary>
    /// 用户皮肤定义
    /// </summary>
    [System.Serializable]
    public class KDUserTheme
    {
        /// <summary>
        /// 预置皮肤FID
        /// </summary>
        public const long KDSysDefaultFID = -100;

        /// <summary>
        /// 主键
        /// </summary>
        public long FID { get; set; }

        /// <summary>
        /// 皮肤名称
        /// </summary>
        public string FName { get; set; }

        /// <summary>
        /// 是否默认
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// 预置默认皮肤
        /// </summary>
        public bool IsSysDefaultTheme { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreateTime { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public System.DateTime? ModifyTime { get; set; }

        /// <summary>
        /// 单据状态
        /// </summary>
        public string BillStatus { get; set; }

        /// <summary>
        /// 禁用状态
        /// </summary>
        public bool ForbidStatus { get; set; }

        /// <summary>
        /// 是否系统预置
        /// </summary>
        public bool IsSysPreset { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserId { get; set; }

        /// <summary>
        /// 是否分配
        /// </summary>
        public bool IsFromAllocation { get; set; }

        /// <summary>
        /// 皮肤所有者名称
        /// </summary>
        public string CreateUserName { get; set; }

        /// <summary>
        ///皮肤分类及配置集合
        /// </summary>
        public System.Collections.Generic.List<KDThemeCategroy> KDThemeCategroys { get; set; }

        /// <summary>
        /// 使用的客户端类型
        /// </summary>
        public string UseClientType { get; set; }
    }
    #endregion
}
