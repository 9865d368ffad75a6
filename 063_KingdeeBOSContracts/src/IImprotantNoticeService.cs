using Kingdee.BOS.Core.Cloud;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 重要通知提示服务
    /// </summary>
    public interface IImprotantNoticeService
    {
        /// <summary>
        /// Returns the important notices current for this context as a DataTable; the columns are
        /// set by the implementation.
        /// </summary>
        DataTable GetCurrentImportantNoticeList(Context ctx);

        /// <summary>
        /// 设置重要通知发布状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="value"></param>
        /// <param name="fid"></param>
        /// <returns></returns>
        int SetPublishStatus(Context ctx, int value, string fid);

        /// <summary>
        /// 获取新功能列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="MainConsoleType"></param>
        /// <returns></returns>
        List<NewFunItem> GetNewFunData(Context ctx, string MainConsoleType);

        /// <summary>
        /// 获取公告栏摘要信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="MainConsoleType"></param>
        /// <returns></returns>
        List<AnnouncementSimpleItem> GetAnnouncementSimpleItems(Context ctx, string MainConsoleType);

        /// <summary>
        /// 获取公告栏详情
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="AnnouncementId"></param>
        /// <returns></returns>
        AnnouncementItem GetAnnouncementDetail(Context ctx, long AnnouncementId);
    }
}
