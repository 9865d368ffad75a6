/*
 * Two calls: log in by user name and password, and fetch a user's token as JSON.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.JSON;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Contracts
{
    public interface IWeiboService
    {
        ResultInfo LoginWeibo(Context ctx, string userName,string passWord);
        JSONObject GetUserToken(Context ctx, string userName);
    }
}
