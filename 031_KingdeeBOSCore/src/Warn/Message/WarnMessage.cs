/*
 * Carries one warning's data and output: its settings, mobile card options, the warning rows,
 * receivers, formatted items and the per-channel message collections. The rows arrive either as an
 * array of dynamic objects or as a report DataTable; each setter records whether the data is empty
 * and which source was set last, and WarnResulCount counts from that source. The constructor
 * creates the style list, the default template key and the user and send collections so callers
 * can fill them directly; the other reference properties stay null until assigned.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace Kingdee.BOS.Core.Warn.Message
{
    public class WarnMessage
    {
        public WarnMessageSetting MessageSetting { get; set; }
        /// <summary>
        /// 向移动是否发送提醒信息
        /// </summary>
        public bool IsSendMobileMessage { get; set; }
        /// <summary>
        /// 私钥参数
        /// </summary>
        public string MobilePubAcctPrivateKey { get; set; }
        /// <summary>
        /// 公众号Code
        /// </summary>
        public string MobilePubAcctCode { get; set; }

        /// <summary>
        /// 服务器请求地址
        /// </summary>
        public string MobileServiceHost { get; set; }
        /// <summary>
        /// 自定义轻应用（原生页面轻应用【微应用】URL）
        /// </summary>
        public string MobileCustomLightAppUrl { get; set; }
        /// <summary>
        /// 移动手机卡片消息标题
        /// </summary>
        public string MobileTitle { get; set; }
        /// <summary>
        /// 移动手机卡片消息内容
        /// </summary>
        public string MobileContent { get; set; }

        /// <summary>
        /// 是否是自由模式的轻应用
        /// </summary>
        public bool IsMobileStyleByAppSelf { get; set; }

        /// <summary>
        /// 模板标识
        /// </summary>
        public string MobileStyleTemplateKey { get; set; }
        /// <summary>
        /// 移动手机卡片消息样式列表
        /// </summary>
        public List<WarnMobileMessageStyle> MobileStyles { get; set; }

        public Dictionary<string,string> WarnSolutionVariableValues { get; set; }
        public IEnumerable<WarnMessageVeriable> MessageVariablies { get; set; }


        public WarnMessage()
        {
            this.MobileStyles = new List<Message.WarnMobileMessageStyle>();
            this.MobileStyleTemplateKey = Message.MobileStyleTemplateKey.Simple;
            this.UserWarnMessageCollection = new UserWarnMessageCollection();
            this.SendWarnMessageCollection = new SendWarnMessageCollection();
            this.SendLightAppMessageCollection = new SendLightAppMessageCollection();
            this.SendDisplayWarnMessageCollection = new SendDisplayWarnMessageCollection();
            this.SendWarnCardMessageCollection = new SendWarnCardMessageCollection();
        }

        public DynamicObject[] WarnObjectDynamicObjects
        {
            get { return warnObjectDynamicObjects; }
            // Setting this marks the message as non-report even when the value is null, so
            // whichever of the two data setters runs last decides which source WarnResulCount
            // reads.
            set
            {
                warnObjectDynamicObjects = value;
                // A null or zero-length array marks the data as empty, and WarnResulCount then
                // returns 0 without touching the array.
                IsWarnDataEmpty = value == null || value.Count() == 0;
                IsBeloneReport = false;
            }
        }

        public DataTable WarnObjectSysReportData
        {
            get { return warnObjectSysReportData; }
            set
            {
                warnObjectSysReportData = value;
                // A table with zero rows counts as empty just like a null table; an object array
                // set earlier stays stored but is no longer read.
                IsWarnDataEmpty = value == null || value.Rows.Count == 0;
                IsBeloneReport = true;
            }
        }

        /// <summary>
        /// Example: setting a report table with 3 rows gives 3; if the object array is then set to
        /// null, IsWarnDataEmpty turns true and the result is 0, although the table is still
        /// stored.
        /// </summary>
        public int WarnResulCount
        {
            get
            {
                if (IsWarnDataEmpty)
                    return 0;
                if (!IsBeloneReport)
                    return WarnObjectDynamicObjects.Count();
                else
                    return WarnObjectSysReportData.Rows.Count;
            }
        }

        /// <summary>
        /// Only the two data setters change this; before either is called it is false.
        /// </summary>
        public bool IsBeloneReport { get; private set; }

        public bool IsWarnDataEmpty { get; private set; }

        public string MergeTileValue { get; set; }
        /// <summary>
        /// Warning person
        /// </summary>
        public List<UserMember> ReceiverList { get; set; }
        /// <summary>
        /// Formatted Warning  Informations
        /// </summary>
        public List<WarnMessageItem> MessageEntityList { get; set; }

        /// <summary>
        /// 数据权限下看到内务的用户，一个用户一条记录Collection
        /// </summary>
        public UserWarnMessageCollection UserWarnMessageCollection { get; set; }
        
        /// <summary>
        /// 每节点的数据权限下的预警数据Collection
        /// </summary>
        public WarnObjectDataCollection WarnObjectDataCollection { get; set; }

        public SendWarnMessageCollection SendWarnMessageCollection { get; set; }
        public SendLightAppMessageCollection SendLightAppMessageCollection { get; set; }
        public SendDisplayWarnMessageCollection SendDisplayWarnMessageCollection { get; set; }
        public SendWarnCardMessageCollection SendWarnCardMessageCollection { get; set; }

        private DynamicObject[] warnObjectDynamicObjects;

        private DataTable warnObjectSysReportData;
    
        public LocaleValue FormatMergeTitle { get; set; }

        public Dictionary<string, object> SolutionVariableValues { get; set; }

        public Dictionary<string, string> MapFields { get; set; }

        /// <summary>
        /// 对于报表预警，记录同个用户的多行预警数据的 IN 语句
        /// </summary>
        public string Note { get; set; }

        
        /// <summary>
        /// Unlike WarnResulCount, this is not computed from the warning data; it holds whatever a
        /// caller assigns.
        /// </summary>
        public int WarnResulBillCount { get; set; }
    }
}
