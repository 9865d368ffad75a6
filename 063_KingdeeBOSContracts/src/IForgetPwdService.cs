using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.ForgetPassword;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 忘记密码服务接口
    /// </summary>
    public interface IForgetPwdService
    {
        /// <summary>
        /// 保存忘记密码的用户验证信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fuser"></param>
        void SaveForgetPwdUser(Context ctx, ForgetPwdUserInfo fuser);

        /// <summary>
        /// 根据guid获取忘记密码的用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        ForgetPwdUserInfo GetFuserByGuid(Context ctx, string guid);

        /// <summary>
        ///验证之后要更新手机号或者邮箱已验证过, 告诉服务器不在弹出验证窗口
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        bool UpdateCheckedPhoneOrMail(Context ctx, string guid, string phoneOrMail);

        /// <summary>
        /// 查询某手机号某天发送短信次数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="phone"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        int GetSendPhoneCodeTimes(Context ctx, string phone, DateTime time);

        /// <summary>
        /// 查询某邮箱某天发送消息次数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mail"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        int GetSendMailCodeTimes(Context ctx, string mail, DateTime time);

        /// <summary>
        /// 之前是否已经验证过的手机或者邮箱checked
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="guid"></param>
        /// <param name="phoneOrMail"></param>
        /// <returns></returns>
        bool IsPhoneOrMailChecked(Context ctx, string guid, string phoneOrMail);

        /// <summary>
        /// 保存验证手机的token
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="token"></param>
        /// <param name="guid">对应的忘记密码的用户guid</param>
        void SavePhoneToken(Context ctx, TokenInfo token, string guid);

        /// <summary>
        /// 保存邮件的token
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="token"></param>
        /// <param name="guid"></param>
        void SaveMailToken(Context ctx, TokenInfo token, string guid);

        /// <summary>
        /// 根据guid返回手机或者邮箱的Token验证信息
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="style"></param>
        /// <param name="phoneOrMail"></param>
        List<TokenInfo> GetPhoneOrMailTokenList(Context ctx, string guid,string style,string phoneOrMail);

        /// <summary>
        ///根据guid更新一组验证信息为已验证 
        /// </summary>
        /// <param name="guid"></param>
        bool UpdateCheckedToken(Context ctx,string guid);

        /// <summary>
        /// 更新成功Token
        /// </summary>
        /// <returns></returns>
        bool UpdateSuccessToken(Context ctx, string guid);

        /// <summary>
        /// 之前是否已经验证过的一组Token 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        bool IsTokenChecked(Context ctx, string guid);

        /// <summary>
        /// 修改密码后，更新忘记密码统计数据
        /// </summary>
        /// <param name="toStatistic"></param>
        void ResetPwdStatistic(Context ctx, ForgetPwdStatistic toStatistic);
    }
}
