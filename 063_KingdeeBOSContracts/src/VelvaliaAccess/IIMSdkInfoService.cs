/*
 * Declares the IM SDK server contract; both calls take a Context and return NormalResult.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.BusinessEntity.VelvaLia;

namespace Kingdee.BOS.Contracts.VelvaliaAccess
{
    /// <summary> IM SDK模块服务器后台服务 </summary>
    public interface IIMSdkInfoService
    {
        /// <summary>
        /// Omitting time passes 0.
        /// </summary>
        NormalResult GetIMSdkTicket(Context ctx, string privatevalue, string flag, string bizNo, long time = 0);

        NormalResult GetTeamName(Context ctx, string ticket);
    }
}
