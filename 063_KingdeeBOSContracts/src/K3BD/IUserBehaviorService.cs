/*
 * Declares user behaviour operations: storing whether the user agreed to the experience plan,
 * recording search clicks, and reading or deleting search data.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Contracts.K3BD
{
    public interface IUserBehaviorService
    {
        void SaveUserExperiencePlan(Context ctx, bool agree);

        bool IsAgreed(Context ctx);

        ResultInfo InsertUserClick(Context ctx, UserSearchInfo searchInfo);


        List<UserSearchInfo> GetTopSearch(Context ctx);

        JSONArray GetSearchMenuData(Context ctx);

        ResultInfo DeleteSearch(Context ctx);
    }
}
