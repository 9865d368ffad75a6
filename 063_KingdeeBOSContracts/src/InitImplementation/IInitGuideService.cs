/*
 * Declares operations for initialization guides and their steps: listing guides, reading and
 * setting guide and step status as strings, and tracking basic data status. Most calls identify
 * the guide by guideFormId plus an orgID that defaults to 1.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.InitImplementation;

namespace Kingdee.BOS.Contracts.InitImplementation
{
    public interface IInitGuideService
    {
        List<InitGuideStatus> GetGuides(Context ctx);

        string GetGuideStatus(Context ctx, string guideFormId, int orgID = 1);

        void SetGuideStepStatus(Context ctx, string guideFormId, string stepId, string status, int orgID = 1);

        List<InitGuideStepStatus> GetGuideSteps(Context ctx, string guideFormId, int orgID = 1);
        void SetGuideStatus(Context ctx, string guideFormId, string status, int orgID = 1);

        void UpdateBasicDataDataSituation(Context ctx, string guideFormId, int orgID = 1);

        /// <summary>
        /// Unlike the guide-level calls, this one addresses a basic data record directly by its
        /// integer pkId.
        /// </summary>
        void UpdateBasicDataStatus(Context ctx, int pkId, string status);

        bool IsFinishBasicDataStatus(Context ctx, string guideFormId, int orgID = 1);

        string GetPermissionItemId(Context ctx, string basicDataFormid);
        /// <summary>  
        /// 插入大数据记录
        /// </summary>  
        void InsertBigDataCollection(Context ctx, string initName , int orgID = 1 , string orgName = "");
        /// <summary>  
        /// 获取引导图
        /// </summary>  
        int GetGuideId(Context ctx, string guideFormId, int orgID = 1);

    }
}
