/*
 * Serves a scripted, step-by-step chat for a robot task. ExecuteFromCloudHub reads the task's JSON
 * Parameter and counts the entries in its inputkeys array, then picks a canned reply by that
 * count. The count works as the conversation step, so each keyword the client adds moves the chat
 * to the next stage. Steps zero to two keep IsContinue true, while three or more keywords set it
 * false and end the exchange. The non-cloud Execute entry point does nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.Robot;
using Kingdee.BOS.BusinessEntity.Robot;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.Web.AI
{
    /// <summary>
    /// 演示机器人的交互处理
    /// </summary>
    [Description("演示机器人的交互处理")]
    public class DemoInter : IRobotTaskWorker
    {
        #region IRobotTaskWorker 成员

        /// <summary>
        /// 非云端机器人任务执行
        /// </summary>
        /// <param name="view">视图</param>
        /// <param name="taskObj">任务实体</param>
        public void Execute(IDynamicFormView view, RobotTask taskObj)
        {
        }

        /// <summary>
        /// 云端机器人任务执行
        /// </summary>
        /// <param name="ctx">上线文</param>
        /// <param name="taskObj">任务实体</param>
        /// <returns></returns>
        public RobotReplyMessage ExecuteFromCloudHub(Context ctx, RobotTask taskObj)
        {
            // TaskType is set before the branching, so every reply carries "1", including the
            // empty one for four or more keywords.
            RobotReplyMessage replyMsg = new RobotReplyMessage();
            replyMsg.TaskType = "1";

            // Parameter must be a JSON object with an "inputkeys" member; that member is turned
            // back into text and parsed again as an array.
            JSONObject jsonObj = KDObjectConverter.DeserializeObject<JSONObject>(taskObj.Parameter);
            JSONArray keywords = KDObjectConverter.DeserializeObject<JSONArray>(jsonObj["inputkeys"].ToString());
            // Zero keywords is the opening step: the user is asked which period to query.
            if (keywords.Count == 0)
            {
                replyMsg.IsContinue = true;
                replyMsg.MessageType = "html";
                // This plain sentence is replaced by the HTML block below, so the final Message is
                // markup, which matches the "html" MessageType.
                replyMsg.Message = "请问，需要查询哪天的资金余额呢？本周？本月？上周";

                #region 多Button显示效果
                string stext = string.Empty;
                stext += "<div>";
                stext += "<div class='mui-content-padded'>";
                stext += "<h5 style='margin-top: 10px;'>Hi，请问，需要查询哪天的资金余额呢？本周？本月？上周</h5>	";
                // All three buttons share the kwbutton class, and their labels repeat the three
                // choices offered in the heading.
                stext += "<button type='button' class='mui-btn kwbutton mui-btn-outlined'>本周</button>";
                stext += "<button type='button' class='mui-btn kwbutton mui-btn-primary mui-btn-outlined'>本月</button>";
                stext += "<button type='button' class='mui-btn kwbutton mui-btn-success mui-btn-outlined'>上周</button>";
                stext += "</div>";
                stext += "</div>";
                replyMsg.Message = stext;
                #endregion
            }
            else if (keywords.Count == 1)
            {
                replyMsg.IsContinue = true;

                #region 单一文字跳转页面效果
                // One keyword: a text prompt plus a relative link to a mobile form page,
                // serialized to JSON so MessageType must be "json".
                RobotMessageTextWithUrl textWithUrl = new RobotMessageTextWithUrl(
                    "你好，请直接输入需要查询的银行账号",
                    "../../mobile/dform.aspx?formId=BOS_DemoMobileHtml&pageId=&formType=mobile");

                replyMsg.Message = KDObjectConverter.SerializeObject(textWithUrl);
                replyMsg.MessageType = "json";
                #endregion

            }
            else if (keywords.Count == 2)
            {
                replyMsg.IsContinue = true;

                #region 文字列表显示效果
                // Two keywords: a text-and-image card with three list buttons, each using the same
                // string as label and value.
                RobotMessageTextWithListButton textWithList = new RobotMessageTextWithListButton();
                textWithList.text = "Hi，请问，需要查询哪天的资金余额呢？本周？本月？上周";
                textWithList.image = "../../images/mobile/scm_demo002.jpg";
                textWithList.list = new List<RobotMessageTextWithValue>();
                textWithList.list.Add(new RobotMessageTextWithValue("本周", "本周"));
                textWithList.list.Add(new RobotMessageTextWithValue("本月", "本月"));
                textWithList.list.Add(new RobotMessageTextWithValue("上周", "上周"));
                replyMsg.Message = KDObjectConverter.SerializeObject(textWithList);
                replyMsg.MessageType = "json";
                #endregion
            }
            else if (keywords.Count == 3)
            {
                // Three keywords: IsContinue false makes this the closing reply with the fixed
                // result list.
                replyMsg.IsContinue = false;

                #region 文字列表显示最终结果
                RobotMessageTextWithListText textWithList = new RobotMessageTextWithListText();
                textWithList.text = "好的，您的资金余额目前有567934.23元";
                textWithList.image = "../../images/mobile/scm_demo002.jpg";
                textWithList.list = new List<RobotMessageTextWithValue>();
                textWithList.list.Add(new RobotMessageTextWithValue("1 高新园支行账号4567809", "高新园支行账号4567809"));
                textWithList.list.Add(new RobotMessageTextWithValue("2 红岭支行账号3456780", "红岭支行账号3456780"));
                replyMsg.Message = KDObjectConverter.SerializeObject(textWithList);
                replyMsg.MessageType = "json";
                #endregion
            }
            else
            {
                // Four or more keywords end the chat with no Message and no MessageType set.
                replyMsg.IsContinue = false;
            }
            return replyMsg;
        }

        #endregion

    }
}
