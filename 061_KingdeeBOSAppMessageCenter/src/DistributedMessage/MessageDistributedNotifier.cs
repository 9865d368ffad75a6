/*
 * Forwards saved message ids to the distributed message service so that
 * MessageNotifierDistributedMessageHandler can run the notification elsewhere. Notify first asks
 * IsCanDistributed, then splits the ids into batches and publishes each batch as one comma-joined
 * string. IsCanDistributed returns true when the app setting "_isMessageDistribute" is "true".
 * Otherwise it returns true only when the deployment is not public cloud, a fact it looks up once
 * and caches in a static field.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.DistributedMessage;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DistributedMessage;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.MessageCenter.Log;

namespace Kingdee.BOS.App.MessageCenter.DistributedMessage
{
    /// <summary>
    /// 消息通知者。消息分布式通知给分布式消息服务。
    /// </summary>
    public class MessageDistributedNotifier : IMessageDistributedNotifier
    {
        /// <summary>
        /// Static and lazily filled, so the data-center lookup runs at most once per process (for
        /// the first context seen) and is then shared by every instance.
        /// </summary>
        private static bool? _isPublicCloud;

        /// <summary>
        /// Notify the specified ctx and messages.
        /// 将消息通知。
        /// </summary>
        /// <param name="ctx">The CTX.</param>
        /// <param name="messageItems">The message items.</param>
        public void Notify(Context ctx, List<MessageItem> messageItems)
        {
            if (!IsCanDistributed(ctx))
            {
                return;
            }

            if (ListUtils.IsEmpty(messageItems))
            {
                return;
            }

            // The ids are sent as strings, but the handler keeps only the tokens that parse as
            // long.
            List<string> msgIds = messageItems.Select(c => c.Id).ToList();
            int batchCount = 20;
            BatchActionUtils.BacthDo(msgIds, batchCount, (batchIds) =>
            {
                if (ListUtils.IsEmpty(batchIds))
                {
                    return;
                }
                var batchIdsString = string.Join(",", batchIds.ToList());
                // The handler's full type name names the class that should process the published
                // payload.
                string strClass = typeof(MessageNotifierDistributedMessageHandler).FullName;
                ICachedDistributedMessageService service = ServiceFactory.GetCachedDistributedMessageService(string.Empty);
                service.PublishHandleMessage(ctx, strClass, batchIdsString);
            });
        }

        /// <summary>
        /// Is The can Distributed.
        /// </summary>
        /// <returns>bool.</returns>
        private bool IsCanDistributed(Context ctx)
        {
            if (KDConfiguration.Current.GetAppSettingItemValue("_isMessageDistribute") == "true")
            {
                return true;
            }

            if (!_isPublicCloud.HasValue)
            {
                // Preset to false so that a failed lookup counts as not public cloud and
                // distribution stays allowed.
                _isPublicCloud = false;
                try
                {
                    IDataCenterService dcService = ServiceFactory.GetDataCenterService(string.Empty);
                    _isPublicCloud = dcService.IsDeployAsPublicCloud(ctx);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, "get it is deploy as public cloud in message distributed is error.");
                }
            }

            if (_isPublicCloud.Value)
            {
                return false;
            }

            return true;
        }
    }
}
