/*
 * Id and name list answer for mobile clients, serialized whole by Json.NET. Data comes either from
 * rows converted through IdNameData's implicit operator or from a ready list passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
    /// <summary>
    /// id,name的结果值
    /// </summary>
    public class IdNameListModel : IMobileJsonConvert
    {
        public string Message { get; set; }

        public int Result { get; set; }

        public List<IdNameData> Data { get; set; }

        public IdNameListModel(string msg, int result, DynamicObjectCollection collection)
        {
            Message = msg;
            Result = result;
            Data = this.BuiltIdNameData(collection);
        }

        /// <summary>
        /// The list is stored as given, so a null list serializes as null Data.
        /// </summary>
        public IdNameListModel(string msg, int result, List<IdNameData> datas)
        {
            Message = msg;
            Result = result;
            Data = datas;
        }

        private List<IdNameData> BuiltIdNameData(DynamicObjectCollection collection)
        {
            List<IdNameData> lstDatas = new List<IdNameData>();
            // Each row is converted in collection order; an empty collection gives an empty list.
            List<DynamicObject> lstObject = collection.ToList();
            foreach (var item in lstObject)
            {
                IdNameData data = (IdNameData)item;
                lstDatas.Add(data);
            }
            return lstDatas;
        }

        /// <summary>
        /// config is not read, so callers may omit it.
        /// </summary>
        public string ConvertDataToJson(BillMobileDataConfig config = null)
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    [Serializable]
    public class IdNameData
    {
        public string Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// FId may be of any type because ToString is called on it, but it must not be null; FName
        /// must be a string or null for the cast to succeed.
        /// </summary>
        public static implicit operator IdNameData(DynamicObject obj)
        {
            IdNameData idName = new IdNameData
            {
                Id = obj["FId"].ToString(),
                Name = (string)obj["FName"]
            };
            return idName;
        }
    }
}
