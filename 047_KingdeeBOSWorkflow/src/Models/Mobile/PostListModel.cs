/*
 * Post list answer for mobile clients. Rows become PostData through its implicit operator, and the
 * whole model, message and result code included, is serialized with Json.NET.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Members;
using Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
    /// <summary>
    /// 岗位列表
    /// </summary>
    public class PostListModel : IMobileJsonConvert
    {
        public string Message { get; set; }

        public int Result { get; set; }

        public List<PostData> Data { get; set; }

        public PostListModel(string msg, int result, DynamicObjectCollection collection)
        {
            this.Message = msg;
            this.Result = result;
            this.Data = this.BuiltPostData(collection);
        }

        private List<PostData> BuiltPostData(DynamicObjectCollection collection)
        {
            List<PostData> lstDatas = new List<PostData>();
            // collection must not be null; row order is kept.
            List<DynamicObject> lstObject = collection.ToList();
            foreach (var item in lstObject)
            {
                PostData data = (PostData)item;
                lstDatas.Add(data);
            }
            return lstDatas;
        }

        /// <summary>
        /// config defaults to null and is not read.
        /// </summary>
        public string ConvertDataToJson(BillMobileDataConfig config = null)
        {
            return JsonConvert.SerializeObject(this);
        }        
    }

    [Serializable]
    public class PostData
    {
        public string PostId { get; set; }
        public string Name { get; set; }
        public string OrgName { get; set; }
        public string DeptName { get; set; }

        /// <summary>
        /// Example: a row with FPostId 1001, FName "Clerk", FUseOrgId_FName "Head office" and
        /// FDept_FName "Finance" gives PostId "1001" and the three names unchanged. FPostId must be
        /// non-null because ToString is called on it; the other three must be strings or null.
        /// </summary>
        public static implicit operator PostData(DynamicObject obj)
        {
            PostData postData = new PostData
            {
                PostId = obj["FPostId"].ToString(),
                Name = (string)obj["FName"],
                OrgName = (string)obj["FUseOrgId_FName"],
                DeptName = (string)obj["FDept_FName"]
            };
            return postData;
        }
    }
}
