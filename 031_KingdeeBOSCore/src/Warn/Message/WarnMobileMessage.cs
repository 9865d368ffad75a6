/*
 * Builds a mobile card message from a list of style entries and turns it into a JSON object
 * holding the id, title, content and a style array.
 */
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    [Serializable]
    public class WarnMobileMessage
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public bool IsMobileStyleByAppSelf { get; set; }

        public List<WarnMobileMessageStyle> Styles { get; set; }

        /// <summary>
        /// Each style becomes a new object with six properties set from the source, so later edits
        /// to the caller's list or its items do not reach this message; a null list throws in the
        /// loop.
        /// </summary>
        public WarnMobileMessage(List<WarnMobileMessageStyle> styles)
        {
            Styles = new List<WarnMobileMessageStyle>();
            foreach (var item in styles)
            {
                var copy = new WarnMobileMessageStyle();

                copy.Key = item.Key;
                copy.IsTitle = item.IsTitle;
                copy.Caption = item.Caption;
                copy.ForeColor = item.ForeColor;
                copy.StyleKey = item.StyleKey;
                copy.VariableType = item.VariableType;

                Styles.Add(copy);
            }
        }

        /// <summary>
        /// Key, IsTitle and Value are always written, while Caption, ForeColor and StyleKey appear
        /// only when they are not blank; IsMobileStyleByAppSelf and VariableType are not written.
        /// </summary>
        public JSONObject ToJson()
        {
            var jo = new JSONObject();
            jo["ID"] = Id;
            jo["Title"] = Title;
            jo["Content"] = Content;
            var ja = new JSONArray();
            foreach (var style in Styles)
            {
                var jObj = new JSONObject();

                jObj["Key"] = style.Key;
                jObj["IsTitle"] = style.IsTitle;
                if (!string.IsNullOrWhiteSpace(style.Caption)) jObj["Caption"] = style.Caption;
                if (!string.IsNullOrWhiteSpace(style.ForeColor)) jObj["ForeColor"] = style.ForeColor;
                if (!string.IsNullOrWhiteSpace(style.StyleKey)) jObj["StyleKey"] = style.StyleKey;
                jObj["Value"] = style.DisplayValue;

                ja.Add(jObj);
            }
            jo["Styles"] = ja;

            return jo;
        }
    }
}
