/*
 * A message payload, stored as a string-keyed dictionary that also carries its own Id, a new GUID
 * for each instance. Convert copies each top-level entry of a parsed JSON object into a new
 * instance. On a parse error it logs the error and returns whatever was copied so far, under a
 * fresh Id.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class MessageData : Dictionary<string,object>
    {
        [JsonProperty]
        public string Id { get; private set; }

        public MessageData()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string ToJstring()
        {
            return KDObjectConverter.SerializeObject(this);
        }

        public static MessageData Convert(string strJson)
        {
            var data = new MessageData();
            try
            {
                var jsonObject = JSONObject.Parse(strJson);
                foreach (var item in jsonObject)
                {
                    // A JSON key named "Id" becomes an ordinary dictionary entry; it does not
                    // replace the Id property.
                    data[item.Key] = item.Value;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("MSGC",string.Format("the json string convert to message data is error.",strJson),ex);
            }

            return data;
        }
    }
}
