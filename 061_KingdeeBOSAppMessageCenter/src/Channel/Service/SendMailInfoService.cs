/*
 * Reads a user's mail account setting from the BAS_MAILACCOUNTSETTING form through IViewService,
 * filtered on FUSERID. GetSendMailInfo returns a MailInfo with account name and address. With no
 * setting row, it falls back to user name "Administrator" and no address. GetUserSendEmail returns
 * only the address, or an empty string.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.Warn;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Channel.Service
{
    public class SendMailInfoService : ISendMailInfoService
	{
		public virtual MailInfo GetSendMailInfo(Kingdee.BOS.Context ctx, long senderId)
		{
			MailInfo mailInfo = new MailInfo();
			// These defaults are what the caller receives when the user has no mail account row.
			mailInfo.UserName = "Administrator";
			mailInfo.UserID = senderId;
			IViewService viewService = ServiceFactory.GetViewService(ctx);
			var selector = new List<SelectorItemInfo>();
			selector.Add(new SelectorItemInfo("FACCOUNT"));
			selector.Add(new SelectorItemInfo("FEmailAddress"));
			selector.Add(new SelectorItemInfo("FSENDMAILSERVER"));
			selector.Add(new SelectorItemInfo("FUserName"));
			selector.Add(new SelectorItemInfo("FPassword"));
			OQLFilter oqlFilter = new OQLFilter();
			// senderId is a long, so the filter is plain numeric text; 1001 gives "FUSERID =1001
			// ".
			oqlFilter.Add(new OQLFilterHeadEntityItem
			{
				FilterString = string.Format("FUSERID ={0} ", senderId)
			});
			DynamicObject[] array = viewService.Load(ctx, "BAS_MAILACCOUNTSETTING", selector, oqlFilter);
			if (array != null && array.Length > 0)
			{
				// When several rows match, only the first is used.
				DynamicObject dynamicObject = array[0];
				mailInfo.UserName = ObjectUtils.GetString(dynamicObject["FAccount"]);
				mailInfo.UserEMail = ObjectUtils.GetString(dynamicObject["FEmailAddress"]);
			}
			return mailInfo;
		}

		protected virtual string GetUserSendEmail(Kingdee.BOS.Context ctx, long userId)
		{
			string result = string.Empty;
			IViewService viewService = ServiceFactory.GetViewService(ctx);
			var selector = new List<SelectorItemInfo>();
			selector.Add(new SelectorItemInfo("FACCOUNT"));
			selector.Add(new SelectorItemInfo("FEmailAddress"));
			selector.Add(new SelectorItemInfo("FSENDMAILSERVER"));
			selector.Add(new SelectorItemInfo("FUserName"));
			selector.Add(new SelectorItemInfo("FPassword"));
			OQLFilter oqlFilter = new OQLFilter();
			oqlFilter.Add(new OQLFilterHeadEntityItem
			{
				FilterString = string.Format("FUSERID ={0} ", userId)
			});
			DynamicObject[] array = viewService.Load(ctx, "BAS_MAILACCOUNTSETTING", selector, oqlFilter);
			if (array != null && array.Length > 0)
			{
				DynamicObject dynamicObject = array[0];
				// Convert.ToString turns a null field into an empty string, so the result is never
				// null.
				result = Convert.ToString(dynamicObject["FEmailAddress"]);
			}
			return result;
		}
	}
}
