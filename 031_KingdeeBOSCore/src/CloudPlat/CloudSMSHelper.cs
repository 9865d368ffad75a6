/*
 * Exposes cloud SMS signature and template operations as static methods, each of which hands its
 * request straight to CloudMidServerSMSHelper and returns that helper's ResultInfo without
 * inspecting or changing it. The class keeps no state, so calls may come in any order here. Any
 * validation, null handling or failure reporting comes from the mid-server helper, not from this
 * layer. Signature calls take sign requests and template calls take model requests, while list,
 * approval-status and delete calls share the common CloudSMSRequest type.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform.SMS;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.CloudPlat
{
    /// <summary>
    /// Every method body is a one-line delegation, so changing a signature here means keeping it in
    /// step with the matching CloudMidServerSMSHelper method.
    /// </summary>
    public class CloudSMSHelper
    {
        /// <summary>
        /// 创建签名申请，生成模板样式图片并审核
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudSMSSignAndModInfo> CreateSMSSign(CloudSMSCreateRequest smsInfo)
        {
            // Unlike the signature-only creation call, the result type carries both sign and
            // template information.
            return CloudMidServerSMSHelper.CreateSMSSign(smsInfo);
        }

        /// <summary>
        /// 创建签名申请【仅接口分类为：验证码、短信通知时使用】
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<SignInfo> CreateSMSSignature(CloudSMSSignRequest smsInfo)
        {
            // Shares CloudSMSSignRequest with the update call below, so one request shape serves
            // both creating and editing a signature.
            return CloudMidServerSMSHelper.CreateSMSSignature(smsInfo);
        }

        /// <summary>
        /// 编辑修改签名
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<string> UpdateSMSSignature(CloudSMSSignRequest smsInfo)
        {
            return CloudMidServerSMSHelper.UpdateSMSSignature(smsInfo);
        }

        /// <summary>
        /// 获取指定签名
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudSMSSignInfo> GetSMSSignature(CloudSMSSigleSignRequest smsInfo)
        {
            // The request type is a single-item variant, distinct from the CloudSMSRequest used by
            // the list and approval-status calls.
            return CloudMidServerSMSHelper.GetSMSSignature(smsInfo);
        }

        /// <summary>
        /// 获取签名列表（短信渠道状态审核通过）
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSSignInfo>> GetSMSSignatureList(CloudSMSRequest smsInfo)
        {
            return CloudMidServerSMSHelper.GetSMSSignatureList(smsInfo);
        }

        /// <summary>
        /// 获取签名审核状态列表
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSSignApproveInfo>> GetSMSSignApproveList(CloudSMSRequest smsInfo)
        {
            return CloudMidServerSMSHelper.GetSMSSignApproveList(smsInfo);
        }

        /// <summary>
        /// 删除配置签名
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <param name="signID"></param>
        /// <returns></returns>
        public static ResultInfo<string> DeleteSMSSign(CloudSMSRequest smsInfo, string signID)
        {
            // The signature id travels as a separate argument beside the shared request rather
            // than inside it.
            return CloudMidServerSMSHelper.DeleteSMSSign(smsInfo, signID);
        }



        /// <summary>
        /// 创建模板申请
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<int> CreateSMSModel(CloudSMSModelRequest smsInfo)
        {
            // A created template comes back with an int payload, while template edits and deletes
            // return a string payload.
            return CloudMidServerSMSHelper.CreateSMSModel(smsInfo);
        }

        /// <summary>
        /// 编辑修改模板
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<string> UpdateSMSModel(CloudSMSModelRequest smsInfo)
        {
            return CloudMidServerSMSHelper.UpdateSMSModel(smsInfo);
        }

        /// <summary>
        /// 删除指定模板
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <param name="modelID"></param>
        /// <returns></returns>
        public static ResultInfo<string> DeleteSMSModel(CloudSMSRequest smsInfo, string modelID)
        {
            // Mirrors the signature delete: the template id is passed separately from the shared
            // request.
            return CloudMidServerSMSHelper.DeleteSMSModel(smsInfo, modelID);
        }

        /// <summary>
        /// 获取指定模板
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudSMSModelInfo> GetSMSModel(CloudSMSSigleModelRequest smsInfo)
        {
            return CloudMidServerSMSHelper.GetSMSModel(smsInfo);
        }

        /// <summary>
        /// 获取模板列表（短信渠道状态审核通过）
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSModelInfo>> GetSMSModelList(CloudSMSRequest smsInfo)
        {
            return CloudMidServerSMSHelper.GetSMSModelList(smsInfo);
        }

        /// <summary>
        /// 获取模板审核状态列表
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSModelApproveInfo>> GetSMSModelApproveList(CloudSMSRequest smsInfo)
        {
            return CloudMidServerSMSHelper.GetSMSModelApproveList(smsInfo);
        }

        /// <summary>
        /// 同步初始值到中间服务器
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="syncInfo"></param>
        /// <returns></returns>
        public static ResultInfo<object> SyncInitValueToMidServer(Context ctx, CloudSmsSyncInitValueInfo syncInfo)
        {
            // Only syncInfo is forwarded; ctx is not passed on or read in this method.
            return CloudMidServerSMSHelper.SyncInitValueToMidServer(syncInfo);
        }
    }
}
