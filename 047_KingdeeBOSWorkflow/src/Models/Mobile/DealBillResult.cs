/*
 * Holds the reply to a mobile bill action and builds its JSON as Message, Result and a nested Data
 * object.
 */
using Kingdee.BOS.JSON;
using Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
    /// <summary>
    /// Only Result and Message are set in the constructor; the next-deal properties start at their
    /// defaults.
    /// </summary>
    public class DealBillResult : IMobileJsonConvert
    {
        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 返回结果
        /// </summary>
        public int Result { get; set; }

        /// <summary>
        /// 下一步流程处理状态
        /// </summary>
        public int NeedNextDeal { get; set; }

         /// <summary>
         /// 待处理任务
         /// </summary>
        public string NextDeal { get; set; } 
               
        public DealBillResult(int result, string msg)
        {
            this.Result = result;
            this.Message = msg;
        }
  
        /// <summary>
        /// 转换为Json字符串
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public string ConvertDataToJson(BillMobileDataConfig config = null)
        {
            // The output is assembled as a Kingdee JSONObject rather than by serializing this
            // instance.
            JSONObject json = new JSONObject();
            json.Add("Message", this.Message);
            json.Add("Result", this.Result);


            var dataJsonObj = new JSONObject();
            // Data always carries NeedNextDeal 0 and NextDeal as a single space, whatever the
            // properties hold.
            dataJsonObj.Add("NeedNextDeal", 0);
            dataJsonObj.Add("NextDeal", " ");
            json.Add("Data", dataJsonObj);
            return JsonConvert.SerializeObject(json);
        }
    }
}
