using Kingdee.BOS.BusinessEntity.InformationCenter;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 信息接口
    /// </summary>
    public interface IInformationService
    {

        /// <summary>
        /// 获取云平台信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        Platform LoadPlatform(Context ctx);

        /// <summary>
        /// 同步消息
        /// </summary>
        /// <param name="ctx"></param>
        void SynchroInfomations(Context ctx);
        /// <summary>
        /// 获取消息窗
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        MessageWindowInformation QueryMessageWindowInformation(Context ctx);

        /// <summary>
        /// 获取消息窗
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        /// <param name="category">分类</param>
        MessageWindowInformation QueryMessageWindowInformation(Context ctx, InformationCategory category);

        /// <summary>
        /// 获取卡片
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="category">类别</param>
        /// <param name="number">个数</param>
        /// <param name="onlyOnce">只拉取一次，需要用户点击时触发为true</param>
        /// <returns></returns>
        List<CardInformation> QueryCardInformations(Context ctx, InformationCategory category, int number, bool onlyOnce = false);

        /// <summary>
        /// 获取卡片
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="category">类别</param>
        /// <param name="selectedPath">已选择路径，根据业务对象推算给出最相关的一项</param>
        /// <param name="number">个数</param>
        /// <param name="onlyOnce">只拉取一次，需要用户点击时触发为true</param>
        /// <returns></returns>
        List<CardInformation> QueryCardInformations(Context ctx, InformationCategory category, SelectedPath selectedPath, int number, bool onlyOnce = false);

        /// <summary>
        /// 关闭公告
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info_id">消息Id</param>
        /// <param name="shield_type">屏蔽类型</param>
        /// <param name="shield_duration">屏蔽时长</param>
        /// <param name="unit">单位</param>
        /// <param name="shield_reason">关闭原因</param>
        /// <returns></returns>
        bool CloseAD(Context ctx, string info_id, Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto.ShieldType shield_type, int shield_duration, Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto.ShieldUnit unit, string shield_reason);
    }
}
