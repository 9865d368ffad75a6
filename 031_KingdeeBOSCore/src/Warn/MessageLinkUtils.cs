/*
 * Turns tags in warning message templates into link placeholders and back, and stores link items
 * as JSON objects in an array under the "_LinkData" key of a message's JSON.
 * ReplaceContentFormatByLinkTag first rewrites a tag such as "{Amount}" to "#{LINKAmountLINK}#",
 * and GetLinkContent later swaps that placeholder for "{value}". CreateLinkItem builds items,
 * AddItemToJsonObject appends them, and GetLinkItemInJsonObject reads them back.
 * ReplaceLinkContent, TryReplaceLinkTextContent and IsContainLinkKeyInContent use those items to
 * map between the "{text}" and "{key}" forms of each link.
 */
using System;
using System.Linq;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 消息中心超链接工具类
    /// </summary>
    public class MessageLinkUtils
    {

        /// <summary>
        /// Key in a message's JSON under which the array of link items is stored and looked up.
        /// </summary>
        public const string LINK_DATA_KEY = "_LinkData";

        #region Link Item Key
        public const string LINK_ITEM_KEY = "key";

        public const string LINK_ITEM_TEXT = "text";

        public const string LINK_ITEM_XTYPE = "xtype";

        public const string LINK_ITEM_PARAMETER = "parameter";
        #endregion

        //链接显示占位符
        private static string TEXT_LINK_SUFFIX = "LINK}#";
        /// <summary>
        /// Prefix and suffix that wrap a tag's name; both must stay in step with GetLinkTag's
        /// callers, since placeholders are found by exact string match.
        /// </summary>
        private static string TEXT_LINK_PREFIX = "#{LINK";

        public static string GetLinkTag(string tag)
        {
            // Braces are trimmed from both ends, so "{Amount}" gives "#{LINKAmountLINK}#". A null
            // tag is formatted as empty and gives "#{LINKLINK}#".
            if (tag != null)
            {
                tag = tag.Trim('{', '}');
            }
            return string.Format("{0}{1}{2}", TEXT_LINK_PREFIX, tag, TEXT_LINK_SUFFIX);
        }

        /// <summary>
        /// 转换链接中Key为预警扫描需要格式
        /// </summary>
        public static string GetLinkKey(string tagVal)
        {
            // The doubled braces are literal, so "F_Amt" becomes "{F_Amt}".
            return string.Format("{{{0}}}", tagVal);
        }

        /// <summary>
        /// 替换ContentFomat中的非上下文特性替换标签为链接替换标签
        /// </summary>
        public static string ReplaceContentFormatByLinkTag(string contentFomart, string tag)
        {
            // Replaces the tag exactly as passed, braces included, so for the content "Total
            // {Amount}" and the tag "{Amount}" the result is "Total #{LINKAmountLINK}#". Blank
            // content is returned unchanged. The tag must be non-empty, because string.Replace
            // rejects a null or empty old value.
            var linkTag = MessageLinkUtils.GetLinkTag(tag);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(contentFomart))
            {
                return contentFomart;
            }
            return contentFomart.Replace(tag, linkTag);
        }

        /// <summary>
        /// 替换标题模版中的非上下文特性替换标签为链接替换标签
        /// </summary>
        public static LocaleValue ReplaceContentFormatByLinkTag(LocaleValue contentFomart, string tag)
        {
            // Builds a new LocaleValue with every language entry of the input, replacing the tag
            // only in non-blank entries; the input is not modified.
            var linkTag = MessageLinkUtils.GetLinkTag(tag);
            var retLocal = new LocaleValue();
            foreach (var item in contentFomart)
            {
                var content = item.Value;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
                {
                    content = content.Replace(tag, linkTag);
                }
                retLocal[item.Key] = content;
            }
            return retLocal;
        }

        /// <summary>
        /// 将预警链接项Item放入Json对象
        /// </summary>
        public static void AddItemToJsonObject(JSONObject linkItem, JSONObject json)
        {
            if (linkItem == null)
            {
                throw new ArgumentNullException("linkItem");
            }
            // An item with no entries is ignored and json is left as it is; this check comes
            // before the json null check, so an empty item with a null json also returns quietly.
            if (linkItem == null || linkItem.Count < 1)
            {
                return;
            }
            if (json == null)
            {
                throw new ArgumentNullException("json");
            }

            JSONArray linkArray = null;
            object linkDataArrayObj = null;
            if (json.TryGetValue(LINK_DATA_KEY, out linkDataArrayObj))
            {
                linkArray = linkDataArrayObj as JSONArray;
            }
            else
            {
                linkArray = new JSONArray();
                json[LINK_DATA_KEY] = linkArray;
            }
            if (linkArray == null)
            {
                linkArray = new JSONArray();
            }

            linkArray.Add(linkItem);
        }

        /// <summary>
        /// 获取预警链接项
        /// </summary>
        public static JSONArray GetLinkItemInJsonObject(JSONObject json)
        {
            // A null json yields null. A missing or non-array entry yields a new empty array that
            // is not stored in json, so callers can iterate without a null check.
            if (json == null)
            {
                return null;
            }
            JSONArray linkArray = null;
            object linkDataArrayObj = null;
            if (json.TryGetValue(LINK_DATA_KEY, out linkDataArrayObj))
            {
                linkArray = linkDataArrayObj as JSONArray;
            }
            
            if (linkArray == null)
            {
                linkArray = new JSONArray();
            }

            return linkArray;
        }

        /// <summary>
        /// 创建JSON格式的预警链接项
        /// </summary>
        /// <param name="key">对应的key</param>
        /// <param name="text">显示的文本</param>
        /// <param name="parameter">显示的业务对象上对应的业务标识，不填，则打开浏览查询</param>
        public static JSONObject CreateLinkItem(string key, string text, JSONObject parameter = null)
        {
            JSONObject linkItem = new JSONObject();
            linkItem[LINK_ITEM_KEY] = key;
            linkItem[LINK_ITEM_TEXT] = text;
            // Every item gets the fixed xtype "link"; a null parameter is stored as a null value
            // under the parameter key.
            linkItem[LINK_ITEM_XTYPE] = "link"; //超链接固定值
            linkItem[LINK_ITEM_PARAMETER] = parameter;
            return linkItem;
        }

       


        /// <summary>
        /// 根据标签获取消息内容中需要替换的值
        /// 
        /// </summary>
        /// <param name="tagVal">目标值</param>
        public static string GetLinkContent(string content, string tag, string tagVal)
        {
            // Reverses ReplaceContentFormatByLinkTag. With the tag "{Amount}" and the value
            // "F_Amt", "#{LINKAmountLINK}#" becomes "{F_Amt}", because the tag goes through the
            // same brace trimming in GetLinkTag.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
            {
                return content;
            }
            var linkTag = GetLinkTag(tag);
            var linkKey = GetLinkKey(tagVal);
            return content.Replace(linkTag, linkKey);
        }

        /// <summary>
        /// 根据标签获取消息内容中需要替换的值
        /// </summary>
        /// <param name="tag">标签</param>
        /// <param name="tagVal">目标值</param>
        public static LocaleValue GetLinkContent(LocaleValue content, string tag, string tagVal)
        {
            // Same placeholder swap applied to each language entry of a new LocaleValue; blank
            // entries are copied as they are.
            var linkTag = GetLinkTag(tag);
            var linkKey = GetLinkKey(tagVal);
            var retLocal = new LocaleValue();
            foreach (var item in content)
            {
                var tempContent = item.Value;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tempContent))
                {
                    tempContent = tempContent.Replace(linkTag, linkKey);
                }
                retLocal[item.Key] = tempContent;
            }
            return retLocal;
        }

        /// <summary>
        /// 根据链接标签，查找链接对象，将消息内容中需要替换的标签
        /// 替换为对应的链接text
        /// </summary>
        public static string ReplaceLinkContent(JSONObject jsKeyValue, string content)
        {
            // For each link item, replaces "{text}" with "{key}" in the content. For example, an
            // item with the key "F_BillNo" and the text "Bill No" turns "{Bill No}" into
            // "{F_BillNo}". Entries that are not objects, or that lack either the key or the text,
            // are skipped.
            string retVal = content;
            if (jsKeyValue == null)
            {
                return retVal;
            }

            var linkArray = GetLinkItemInJsonObject(jsKeyValue);
            if (linkArray == null)
            {
                return retVal;
            }

            foreach (var objTemp in linkArray)
            {
                var itemJson = objTemp as JSONObject;
                if (itemJson == null
                    || !itemJson.ContainsKey(LINK_ITEM_TEXT)
                    || !itemJson.ContainsKey(LINK_ITEM_KEY)
                    )
                {
                    continue;
                }
                string targetKey = itemJson[LINK_ITEM_KEY] as string;
                // A value that is not a string becomes null here and is formatted as "{}".
                string textKey = itemJson[LINK_ITEM_TEXT] as string;
                string linkKeyText = string.Format("{{{0}}}", targetKey);
                string linkText = string.Format("{{{0}}}", textKey);
                retVal = retVal.Replace(linkText, linkKeyText);

            }
            return retVal;
        }

        /// <summary>
        /// 根据链接标签，查找链接对象，将消息内容中需要替换的标签
        /// 替换为对应的链接text
        /// </summary>
        public static bool TryReplaceLinkTextContent(JSONObject jsKeyValue, string content, out string replaceVal)
        {
            // Works in the opposite direction to ReplaceLinkContent, turning each "{key}" into
            // "{text}", and returns true if any key placeholder was found. A null json or blank
            // content returns false with the content passed back unchanged.
            bool isContainLinkKey = false;
            replaceVal = content;
            if (jsKeyValue == null)
            {
                return isContainLinkKey;
            }
            if (string.IsNullOrEmpty(content))
            {
                return isContainLinkKey;
            }
            if (string.IsNullOrEmpty(content.Trim()))
            {
                return isContainLinkKey;
            }
            var linkArray = GetLinkItemInJsonObject(jsKeyValue);
            if (linkArray == null)
            {
                return isContainLinkKey;
            }

            foreach (var objTemp in linkArray)
            {
                var itemJson = objTemp as JSONObject;
                if (itemJson == null
                    || !itemJson.ContainsKey(LINK_ITEM_TEXT)
                    || !itemJson.ContainsKey(LINK_ITEM_KEY)
                    )
                {
                    continue;
                }
                string targetKey = itemJson[LINK_ITEM_KEY] as string;
                string textKey = itemJson[LINK_ITEM_TEXT] as string;
                string linkKeyText = string.Format("{{{0}}}", targetKey);
                string linkText = string.Format("{{{0}}}", textKey);
                // Containment is tested against the original content, not against replaceVal, so a
                // replacement made for an earlier item does not affect whether a later item
                // matches.
                if (content.Contains(linkKeyText))
                {
                    replaceVal = replaceVal.Replace(linkKeyText, linkText);
                    isContainLinkKey = true;
                }

            }
            return isContainLinkKey;
        }

        /// <summary>
        /// 判断消息内容是否是链接
        /// </summary>
        public static bool IsContainLinkKeyInContent(JSONObject jsKeyValue, string content)
        {
            // Runs the same "{key}" test as TryReplaceLinkTextContent without changing the
            // content; the loop keeps going after a match, but the result stays true.
            bool isContainLinkKey = false;
            if (jsKeyValue == null)
            {
                return isContainLinkKey;
            }

            var linkArray = GetLinkItemInJsonObject(jsKeyValue);
            if (linkArray == null)
            {
                return isContainLinkKey;
            }

            foreach (var objTemp in linkArray)
            {
                var itemJson = objTemp as JSONObject;
                if (itemJson == null
                    || !itemJson.ContainsKey(LINK_ITEM_TEXT)
                    || !itemJson.ContainsKey(LINK_ITEM_KEY)
                    )
                {
                    continue;
                }
                string targetKey = itemJson[LINK_ITEM_KEY] as string;
                string textKey = itemJson[LINK_ITEM_TEXT] as string;
                string linkKeyText = string.Format("{{{0}}}", targetKey);
                string linkText = string.Format("{{{0}}}", textKey);
                if (content.Contains(linkKeyText))
                {
                    isContainLinkKey = true;
                }
            }
            return isContainLinkKey;
        }
    }
}
