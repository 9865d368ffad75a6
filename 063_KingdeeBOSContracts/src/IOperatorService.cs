using System.Collections.Generic;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Looks up operator ids that report to the given posts. The reportType string selects which
    /// reporting line is followed, and each call is scoped to the session in ctx.
    /// </summary>
    public interface IOperatorService
    {
        /// <summary>
        ///  获取下属操作人直接下级的id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reportType"></param>
        /// <param name="posts"></param>
        /// <returns></returns>
        List<long> GetDirectSubOperators(Context ctx, string reportType, List<long> posts);

        /// <summary>
        /// 获取下属操作人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reportType"></param>
        /// <param name="posts"></param>
        /// <returns></returns>
        List<long> GetAllSubOperators(Context ctx, string reportType, List<long> posts);
    }
}
