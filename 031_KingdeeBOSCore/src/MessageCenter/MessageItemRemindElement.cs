/*
 * Describes one message reminder and flattens it into a JSONObject through ToParas. Width, Height
 * and SourceName are held on the object but never written to that JSON.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
    using Kingdee.BOS.JSON;
    using System;

    [Serializable]
    public class MessageItemRemindElement
    {
        public MessageItemRemindElement()
        {
            // IsCallbackUrl starts as true, so ToParas emits "true" unless a caller clears it.
            this.IsCallbackUrl = true;
        }

        public JSONObject ToParas()
        {
            JSONObject jsonobject = new JSONObject();
            // A null RemindTypes is replaced by an empty array, so "remindType" is always an
            // array.
            MessageRemindType[] types = this.RemindTypes;
            if (types == null)
            {
                types = new MessageRemindType[0];
            }
            jsonobject["remindType"] = types;
            jsonobject["key"] = this.Key;
            string title = this.Title;
            if (title == null)
            {
                title = "";
            }
            // 0x7d0 is 2000 and 0x7cf is 1999. A title of exactly 2000 characters is kept whole,
            // while a 2500-character title is cut to its first 1999 characters.
            if (title.Length > 0x7d0)
            {
                title = title.Substring(0, 0x7cf);
            }
            // Content is written as given, with no null replacement or length limit, unlike the
            // title.
            jsonobject["content"] = this.Content;
            jsonobject["msgTitle"] = title;
            jsonobject["msgLevel"] = this.Level;
            jsonobject["msgLevelColor"] = this.LevelColor;
            jsonobject["msgLevelContent"] = this.LevelContent;
            // The flag is sent as the text "true" or "false", not as a JSON boolean.
            jsonobject["callbackUrl"] = this.IsCallbackUrl ? "true" : "false";
            // The style enum is written as its integer value.
            jsonobject["msgStyle"] = (int)this.MsgStyle;
            jsonobject["objectTypeId"] = this.ObjectTypeId;
            jsonobject["msgBackImage"] = this.ImageBase64;
            return jsonobject;
        }

        public string Key { get; set; }

        public MesssageItemStyle MsgStyle { get; set; }

        public int Level { get; set; }

        public string LevelColor { get; set; }

        public string LevelContent { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public MessageRemindType[] RemindTypes { get; set; }

        public bool IsCallbackUrl { get; set; }

        public string ObjectTypeId { get; set; }

        public string ImageBase64 { get; set; }

        public string SourceName { get; set; }
    }
}
