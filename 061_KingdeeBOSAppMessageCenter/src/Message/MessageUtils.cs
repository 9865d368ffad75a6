/*
 * Static helpers shared by the message-center code. They load business objects and form metadata
 * through the platform's view and metadata services, turn channel send results into result lists,
 * and work with multi-language LocaleValue maps. They also decrypt stored content, turn a
 * message-setting model into channel numbers, and tell from the web application's virtual path
 * whether the request runs in one named application. None of the helpers keep state; each call
 * uses only the service factory and its inputs.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.App.OSS.Cipher;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.BusinessEntity.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 消息Util
    /// </summary>
    public static class MessageUtils
    {
        /// <summary>
        /// 根据ID获取动态实体
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="pkId"></param>
        /// <returns></returns>
        public static DynamicObject GetBusinessData(Context ctx, BusinessInfo businessInfo, object pkId)
        {
            // A view service is fetched on each call; the dynamic object type comes from the
            // business info, so pkId must be a key of that form.
            var viewService = ServiceFactory.GetViewService(ctx);
            var dataObj = viewService.LoadSingle(ctx, pkId, businessInfo.GetDynamicObjectType());
            return dataObj;
        }

        /// <summary>
        /// 根据ID获取动态实体
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="pkId"></param>
        /// <returns></returns>
        public static DynamicObject[] GetBusinessDatas(Context ctx, BusinessInfo businessInfo, object[] pkId)
        {
	        // Batch form of GetBusinessData: one Load call for all keys instead of one LoadSingle
	        // per key.
	        IViewService viewService = ServiceFactory.GetViewService(ctx);
	        DynamicObject[] dataObj = viewService.Load(ctx, pkId, businessInfo.GetDynamicObjectType());
	        return dataObj;
        }

        public static FormMetadata GetBusinessFormMeta(Context ctx, string strObjctTypeId)
        {
            var metaDataService = ServiceFactory.GetMetaDataService(ctx);
            // A loaded object that is not FormMetadata becomes null through the as cast.
            var result = metaDataService.Load(ctx, strObjctTypeId, true) as FormMetadata;
            return result;
        }
        

        /// <summary>
        /// 获取主分类Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subSystemId"></param>
        /// <returns></returns>
        public static string GetTopClassId(Context ctx, string subSystemId)
        {
            if (StringUtils.IsEmpty(subSystemId))
            {
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// 转换结果
        /// </summary>
        /// <param name="messageChannelSendResult"></param>
        /// <returns></returns>
        public static List<SendMessageItemResult> ConvertSendMessageItemResults(MessageChannelSendResult messageChannelSendResult)
        {
            // Only SuccessedItems become results, so failed items never appear; an empty success
            // list gives an empty list, not null.
            var itemResults = new List<SendMessageItemResult>();
            if (!ListUtils.IsEmpty(messageChannelSendResult.SuccessedItems))
            {
                foreach (var item in messageChannelSendResult.SuccessedItems)
                {
                    itemResults.Add(new SendMessageItemResult() { Id = item.Id.ToString(), MessageChannel = item.MessageChannel, MessageType = item.MsgType, ReceiverId = item.ReceiverId });
                }

            }
            return itemResults;
        }

        /// <summary>
        /// Same mapping as the method above, but into MessageItemSendResultInfo objects.
        /// </summary>
        public static List<MessageItemSendResultInfo> ConvertMessageItemSendResults(MessageChannelSendResult messageChannelSendResult)
        {
            var itemResults = new List<MessageItemSendResultInfo>();
            if (!ListUtils.IsEmpty(messageChannelSendResult.SuccessedItems))
            {
                foreach (var item in messageChannelSendResult.SuccessedItems)
                {
                    itemResults.Add(new MessageItemSendResultInfo() { Id = item.Id.ToString(), MessageChannel = item.MessageChannel, MessageType = item.MsgType, ReceiverId = item.ReceiverId });
                }

            }
            return itemResults;
        }

        /// <summary>
        /// Flattens every channel's list into one result list, so the same item stored under two
        /// channels yields two entries.
        /// </summary>
        public static List<SendMessageItemResult> ConvertSendMessageItemResults(MessageItemInfoChannelCollection messageItemInfoCollections)
        {
            var itemResults = new List<SendMessageItemResult>();
            foreach (var kv in messageItemInfoCollections)
            {
                foreach (var item in kv.Value)
                {
                    itemResults.Add(new SendMessageItemResult() { Id = item.Id.ToString(), MessageChannel = item.MessageChannel, MessageType = item.MsgType, ReceiverId = item.ReceiverId });
                }
            }
            return itemResults;
        }

        /// <summary>
        /// 获取多语言的值
        /// </summary>
        /// <param name="localeValue"></param>
        /// <returns></returns>
        public static List<int> GetLcids(LocaleValue localeValue)
        {
            // Adds each language id key once, in the order the map yields them; a null map gives
            // an empty list.
            var result = new List<int>();
            if (localeValue != null)
            {
                foreach (var kv in localeValue)
                {
                    if (!result.Contains(kv.Key))
                    {
                        result.Add(kv.Key);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 多语言截取
        /// </summary>
        /// <param name="localeValue"></param>
        /// <param name="length">截取长度</param>
        /// <returns></returns>
        public static LocaleValue SubString(LocaleValue localeValue, int length)
        {
            // Each language's text is passed to StringUtils.SubStr from position 0 with the given
            // length, keeping its key; a null map gives an empty LocaleValue.
            var result = new LocaleValue();
            if (localeValue != null)
            {
                foreach (var kv in localeValue)
                {
                    var str = StringUtils.SubStr(kv.Value, 0, length, "");
                    result[kv.Key] = str;
                }
            }
            return result;
        }

        /// <summary>
        /// 大数据解密
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string BigDataDecryptor(string input)
        {
            // Input is split on the U+0002 control character; the last part is Base64 text
            // decrypted to UTF-8, and the parts before it are joined with spaces in front of it.
            // Any failure, such as bad Base64 or a non-numeric first part, returns the input
            // unchanged.
            try
            {
                var result = string.Empty;
                var files = input.Trim().Split('\u0002');
                var length = files.Length;
                var contentStr = files[length - 1];

                var cipherProperties = new CipherProperties();
                Ciphers.GetDecryptor(cipherProperties);
                ICipher encryptAlgorithm = Ciphers.GetDecryptor(cipherProperties);
                var content = Encoding.UTF8.GetString(encryptAlgorithm.TransformFinalBlock(Convert.FromBase64String(contentStr)));

                for (int i = 0; i < length - 1; i++)
                {
                    var strUnit = files[i];
                    // With three or more parts, the first part is read as milliseconds since the
                    // Unix epoch and shown as local time in yyyy-MM-dd HH:mm:ss; with two it stays
                    // as text. E.g. parts T, B, C give " <time of T> B <decrypted C>", with a
                    // leading space because result starts empty; a single part gives " <decrypted
                    // text>".
                    if (i == 0 && length > 2)
                    {
                        var da = Convert.ToInt64(strUnit);
                        var dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        dt = dt.AddMilliseconds(da).ToLocalTime();
                        strUnit = dt.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    result = string.Format("{0}{1}{2}", result, " ", strUnit);
                }
                result = string.Format("{0} {1}", result, content);
                return result;
            }
            catch (Exception)
            {
                return input;
            }
        }

        /// <summary>
        /// 获取发送渠道
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static List<int> GetChannelList(MessageSetModel model)
        {
            // The order of the checks fixes the output order: message center, mobile, mail, light
            // app. Each enabled flag adds one channel number, so all four off give an empty list.
            var result = new List<int>();
            if (model.IsSendCenterMsg)
            {
                result.Add((int)MessageChannelType.MessageCenter);
            }
            if (model.IsSendMobileMsg)
            {
                result.Add((int)MessageChannelType.Mobile);
            }
            if (model.IsSendMailMsg)
            {
                result.Add((int)MessageChannelType.Mail);
            }
            if (model.IsSendLightAppMsg)
            {
                result.Add((int)MessageChannelType.LightApp);
            }

            return result;
        }

        /// <summary>
        /// Reads HttpRuntime.AppDomainAppVirtualPath and starts from true. MessageNotifyHandler
        /// writes to the cross-process queue only when this returns false.
        /// </summary>
        public static bool IsAlleTraRequest()
        {
            bool isalleTraReq = true;
            if(!ObjectUtils.IsNullOrEmpty(System.Web.HttpRuntime.AppDomainAppVirtualPath))
            {
                // Leading and trailing slashes are stripped, so "/AlleTra" and "AlleTra/" both
                // compare as AlleTra.
                string appDomain = System.Web.HttpRuntime.AppDomainAppVirtualPath.Trim('/');

                // Because of the "== false", this is true for "AlleTraApp" and for any name other
                // than "AlleTra". Only a virtual path of "AlleTra", or no virtual path at all,
                // keeps the result true.
                if (StringUtils.EqualsIgnoreCase(appDomain, "AlleTraApp") || StringUtils.EqualsIgnoreCase(appDomain, "AlleTra")==false)
                {
                    // The trimmed name is logged at Info level only on the false path.
                    LogHelper.Info($"TRACEINFO appDomain: {appDomain}");
                    isalleTraReq = false;
                }
            }

            return isalleTraReq;
        }
    }

}
