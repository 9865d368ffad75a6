/*
 * A base class for one channel of a message template. It stores the ids and the channel number,
 * exposes its variables through overridable methods, and round-trips itself through JSON with
 * KDObjectConverter. Subclasses override GetMessageVariables; table variables are then derived
 * from that result unless a subclass overrides GetTableMessageVariables too.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    using Kingdee.BOS.Core.MessageCenter.Variable;
    using Kingdee.BOS.JSON;
    using System;

    [Serializable]
    public class MessageTemplateChannelInfo
    {
        public MessageTemplateChannelInfo()
        {
            // Content counts as valid by default; the property is virtual so subclasses may
            // override it.
            this.IsValidContent = true;
        }

        public virtual MessageVariableCollection GetMessageVariables()
        {
            // The base type has no variables, so it returns an empty collection.
            return new MessageVariableCollection();
        }

        public virtual MessageVariableCollection GetTableMessageVariables()
        {
            // Table variables are derived by MessageVariableHelper from whatever the virtual
            // GetMessageVariables returns, so a subclass's override feeds this method.
            MessageVariableCollection messageVariables = this.GetMessageVariables();
            return MessageVariableHelper.GetTableMessageVariableCollection(messageVariables);
        }

        public virtual JSONObject ToJsonObject()
        {
            // Serializes the object to a JSON string and then parses that string back into a
            // JSONObject.
            string json = KDObjectConverter.SerializeObject(this);
            return JSONObject.Parse(json);
        }
        /// <summary>
        /// Deserializes into this instance's runtime type (this.GetType()), so call it on an
        /// instance of the wanted subclass; the result is a new object and this instance is left
        /// unchanged. A null input gives null. A failed deserialization is logged under MSG with
        /// the type name and the JSON, and also gives null.
        /// </summary>
        public virtual MessageTemplateChannelInfo Convert(JSONObject jsObj)
        {
            if (jsObj == null)
            {
                return null;
            }
            string json = jsObj.ToString();
            try
            {
                return KDObjectConverter.DeserializeObject(json, this.GetType()) as MessageTemplateChannelInfo;
            }
            catch (Exception ex)
            {
                Kingdee.BOS.Log.Logger.Error("MSG", string.Format("the json string convert to message template channel info obj is error.type:{0},json string:{1}", this.GetType().FullName, json), ex);
                return null;
            }
        }


        public string Id { get; set; }

        public string TempId { get; set; }

        public int MessageChannel { get; set; }

        public virtual bool IsValidContent { get; set; }

 
    }
}
