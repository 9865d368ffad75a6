// Contract of the timed AR/AP matching service (IxbeNo.FIN.App.Core.Match), implemented by 049's TimelyMatchService.
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Match.Object;

namespace IxbeNo.FIN.App.Core.Match
{
    /// <summary>
    /// Declares the timed AR/AP matching operations: running matches for scheduled match records,
    /// reading the bill data a match covers, and fetching match records and their result messages
    /// for given ids and match type.
    /// </summary>
    public interface ITimelyMatchService
    {
        IOperationResult RunByTimelyMatch(Context ctx, List<DynamicObject> autoTimeMatch, bool isAuto);
        Dictionary<long, MatchBillData> GetMatchBillData(Context ctx, FilterParameter filterPara, DynamicObject timeMatch);
        DynamicObjectCollection GetTimelyMatchs(Context ctx, string fid);
        DynamicObjectCollection GetResultMsg(Context ctx, List<long> timelyMatchIds, string matchType);
    }
}
