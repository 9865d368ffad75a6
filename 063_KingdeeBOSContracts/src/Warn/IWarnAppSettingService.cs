using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Warn.LlightApp;

namespace Kingdee.BOS.Contracts.Warn
{
    /// <summary> 预警轻应用服务契约 </summary>
    public interface IWarnAppSettingService
    {
        /// <summary> 根据解决方案获取轻应用 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="warnSoluctionId">解决方案id</param>
        /// <returns>轻应用</returns>
        WarnLightAppSetting GetWarnLightAppSettingBySoluctionId(Context ctx, string warnSoluctionId);

        /// <summary> 根据解决方案获取轻应用id </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="warnSoluctionId">解决方案id</param>
        /// <returns>轻应用id</returns>
        int GetLightAppFidBySoluctionId(Context ctx, string warnSoluctionId);

        /// <summary> 获取轻应用 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lightAppSettingId">轻应用id</param>
        /// <returns>轻应用</returns>
        WarnLightAppSetting GetWarnLightAppSetting(Context ctx, int lightAppSettingId);

        /// <summary> 获取轻应用头部 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lightAppSettingId">轻应用id</param>
        /// <returns>轻应用</returns>
        WarnLightAppSetting GetWarnLightAppSettingHead(Context ctx, int lightAppSettingId);

        /// <summary> 获取轻应用字段 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lightAppSettingId">轻应用id</param>
        /// <param name="warnVariableFields">消息变量名</param>
        /// <returns>轻应用字段</returns>
        WarnLightAppDetialSetting GetWarnLightAppDetialSetting(Context ctx, int lightAppSettingId, List<WarnNameVariableField> warnVariableFields);

        /// <summary> 获取轻应用明细界面生成显示的字段集合 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lightAppSettingId">轻应用id</param>
        /// <param name="warnVariableFields">预警变量名</param>
        /// <returns>轻应用显示字段集合</returns>
        List<LightAppDisplayField> GetWarnLightAppDisplayFields(Context ctx, int lightAppSettingId, List<WarnNameVariableField> warnVariableFields);

        /// <summary> 获取指定字段集合 </summary>
        /// <param name="fields">字段</param>
        /// <param name="strFields">指定字段</param>
        /// <returns>指定字段集合</returns>
        List<WarnNameVariableField> GetContianFieldList(List<WarnNameVariableField> fields, List<string> strFields);

        /// <summary> 新增轻应用明细 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="model">轻应用设置model</param>
        /// <returns>主键</returns>
        WarnAppSetting AddGetWarnAppSetting(Context ctx, WarnAppSetting model);

        /// <summary> 根据预警Id处理轻应用 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="warnSoluctionId">预警Id</param>
        ResultInfo DeleteWarnAppSettingByWarnId(Context ctx, string warnSoluctionId);

        /// <summary> 解决方案绑定轻应用 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="title">标题</param>
        void AddGetWarnAppTitle(Context ctx, string title, int fid);

        /// <summary> 解决方案绑定轻应用 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="contentformartLocaleValue">动态化显示内容格式</param>
        /// <param name="titleLocaleValue">动态化标题</param>
        void AddGetWarnAppTitle(Context ctx, LocaleValue contentformartLocaleValue, LocaleValue titleLocaleValue, int fid);

        /// <summary> 解决方案绑定轻应用 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="contentformartLocaleValue">动态化显示内容格式</param>
        /// <param name="titleLocaleValue">动态化标题</param>
        void AddGetWarnAppTitle(Context ctx, string contentformartLocaleValue, LocaleValue titleLocaleValue, int fid);
    }
}
