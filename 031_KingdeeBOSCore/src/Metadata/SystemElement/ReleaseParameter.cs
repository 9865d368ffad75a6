/*
 * Typed view over a release parameter row. Scalar properties map directly to DataEntity keys.
 * ObjectTypeId wraps the referenced object row, and the flag properties turn stored values into
 * "1" or "0" text. GetCustomParams parses the CustomParams JSON text once and keeps the result in
 * customParams.
 */
using System;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.SystemElement
{
    public class ReleaseParameter : DynamicObjectView
    {
        /// <summary>
        /// Parsed form of CustomParams, filled on the first GetCustomParams call and reused
        /// afterwards; a later change to CustomParams does not refresh it.
        /// </summary>
        private JSONObject customParams;
        public ReleaseParameter(DynamicObject obj) : base(obj) { }
        public static implicit operator ReleaseParameter(DynamicObject obj)
        {
            return new ReleaseParameter(obj);
        }


        public String Id
        {
            get { return (String)DataEntity["Id"]; }
            set { DataEntity["Id"] = value; }
        }

        public String PubClassId
        {

            get { return (String)DataEntity["PubClassId"]; }
            set { DataEntity["PubClassId"] = value; }
        }


        public String ClassId
        {

            get { return (String)DataEntity["ClassId"]; }
            set { DataEntity["ClassId"] = value; }
        }

        public String ObjectTypeId_Id
        {
            get { return (String)DataEntity["ObjectTypeId_Id"]; }
            set { DataEntity["ObjectTypeId_Id"] = value; }
        }
        public ObjectType ObjectTypeId
        {
            // The referenced row is stored as a DynamicObject and converted to ObjectType on each
            // read.
            get { return (ObjectType)(DynamicObject)DataEntity["ObjectTypeId"]; }
            set
            {
                // Null clears the reference; otherwise only the view's underlying DataEntity is
                // stored.
                if (value == null)
                {
                    DataEntity["ObjectTypeId"] = null;
                    return;
                }
                DataEntity["ObjectTypeId"] = value.DataEntity;
            }
        }

        public String IsDomain
        {
            // Any value whose text is not false, ignoring case, reads as "1": True gives "1" and
            // False gives "0".
            get { return !DataEntity["IsDomain"].ToString().ToLowerInvariant().Equals("false") ? "1" : "0"; }
            set { DataEntity["IsDomain"] = value; }
        }
        /// <summary>
        /// 获取动态领域自定义参数值
        /// </summary>
        /// <returns></returns>
        public JSONObject GetCustomParams()
        {
            if (customParams == null)
            {
                System.Web.Script.Serialization.JavaScriptSerializer obj = new System.Web.Script.Serialization.JavaScriptSerializer();
                customParams = obj.Deserialize<JSONObject>(CustomParams);
            }
            return customParams;
        }


        public String CustomParams
        {
            // A missing value reads as empty text rather than null.
            get { return DataEntity["FCustomParams"] == null ? "" : DataEntity["FCustomParams"].ToString(); }
            set { DataEntity["FCustomParams"] = value; }
        }

        /// <summary>
        /// 是否需要账簿参数 1：需要
        /// </summary>
        public String IsAcctBook
        {
            // Same rule as IsDomain: stored text other than false, ignoring case, reads as "1".
            get { return !DataEntity["IsAcctBook"].ToString().ToLowerInvariant().Equals("false") ? "1" : "0"; }
            set { DataEntity["IsAcctBook"] = value; }
        }

        /// <summary>
        /// 是否为会计政策参数 1：是
        /// </summary>
        public String IsAcctpolicy
        {
            get { return !DataEntity["IsAcctpolicy"].ToString().ToLowerInvariant().Equals("false") ? "1" : "0"; }
            set { DataEntity["IsAcctpolicy"] = value; }
        }




    }
}
