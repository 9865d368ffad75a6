/*
 * Mobile workflow circulation detail page built on MobWorkflowBillDetailBasePlugIn. OnInitialize
 * keeps the messageid open parameter. AfterCreateNewData loads that message and sends its sender,
 * title and content to the client script. The page replaces the tab menu with two fixed entries,
 * and button clicks open forms with the message id passed along.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
	/// <summary>
	/// 工作流移动传阅详情界面插件7.2
	/// </summary>
	[Description("工作流移动传阅详情界面插件7.2")]
	public class XWFPassRoundDetail : MobWorkflowBillDetailBasePlugIn
	{
		/// <summary>
		/// 传阅消息Id
		/// </summary>
		private string _messageId = string.Empty;

		#region WorkflowBillDetailPlugIn

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="e"></param>
		public override void OnInitialize(InitializeEventArgs e)
		{
			base.OnInitialize(e);
			Object objMessageId = e.Paramter.GetCustomParameter("messageid");
			if (objMessageId != null)
			{
				_messageId = Convert.ToString(objMessageId);
			}
		}

		/// <summary>
		/// 重写创建后方法
		/// </summary>
		/// <param name="e"></param>
		public override void AfterCreateNewData(EventArgs e)
		{
			base.AfterCreateNewData(e);
			this.InitPassRound();
		}
		#endregion //WorkflowBillDetailPlugIn


		/// <summary>
		/// 扩展方法
		/// </summary>
		protected void InitPassRound()
		{
			// Nothing is sent to the client when no message id was passed or the message cannot be
			// loaded.
			if (!StringUtils.IsEmpty(_messageId))
			{
				var messageDyn = (Message)BusinessDataServiceHelper.LoadSingle(this.Context, _messageId, Message.MessageDynamicObjectType, null);
				if (messageDyn != null)
				{
					JSONObject msgJsonObj = new JSONObject();
					// kdid names the layout control the client script targets, and the sender id
					// is resolved to a user name on the server.
					msgJsonObj["kdid"] = "FPASSROUNDLAYOUT";
					msgJsonObj["sender"] = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetUserName(this.Context, messageDyn.SenderId);
					msgJsonObj["title"] = messageDyn.Title;
					msgJsonObj["content"] = messageDyn.Content;
					this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillPassRound", msgJsonObj);
				}
			}
		}

		protected override void InitBillDetailData()
		{
			// Cleared before base initialization, overriding the true set by the base
			// CreateBillDetailProvider. The bottom menu is switched on only after base
			// initialization has run.
			this.BillDetailProvider.IsInitTabMenuList = false;
			base.InitBillDetailData();
			this.BillDetailProvider.IsShowBottomMenu = true;
		}

		/// <summary>
		/// 重写按钮点击方法，传递自定义参数Id
		/// </summary>
		/// <param name="e"></param>
		public override void ButtonClick(ButtonClickEventArgs e)
		{
			// base.ButtonClick is not called here. The form opens only when the provider allows
			// it, and the message id is added under the key messageId.
			var para = this.BillDetailProvider.GetMobileShowParameter(e.Key);
			para.CustomParams.Add("messageId", this._messageId);
			if (this.BillDetailProvider.IsShowFormOnButtonClick)
			{
				base.ShowFormOnButtonClick(e, para, this.ApprovalFormBackAction);
			}
		}

		protected override void LoadTabMenuInPage()
		{
			List<BaseTabMenu> tabMenuList = new List<BaseTabMenu>();
			// Two click-type entries, reply and continue circulation, are stored on the provider.
			// They are then serialized into the value property of the FTABMENUFIELD control.
			BaseTabMenu tabMenu1 = new BaseTabMenu();
			tabMenu1.Id = "FPassRoundReply";
			tabMenu1.Key = "FPassRoundReply";
			tabMenu1.Caption = new LocaleValue(ResManager.LoadKDString("回复传阅", "00215573030033977", SubSystemType.BOS));
			tabMenu1.Type = "click";
			tabMenuList.Add(tabMenu1);

			BaseTabMenu tabMenu2 = new BaseTabMenu();
			tabMenu2.Id = "FPassRoundContinue";
			tabMenu2.Key = "FPassRoundContinue";
			tabMenu2.Caption = new LocaleValue(ResManager.LoadKDString("继续传阅", "002406030033937", SubSystemType.BOS));
			tabMenu2.Type = "click";
			tabMenuList.Add(tabMenu2);

			this.BillDetailProvider.TabMenuList = tabMenuList;
			string result = Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu.BaseMenuManager.ParseToString(this.BillDetailProvider.TabMenuList);
			View.GetControl("FTABMENUFIELD").SetCustomPropertyValue("value", result);
		}
	}
}
