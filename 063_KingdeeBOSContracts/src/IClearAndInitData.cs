/*
 * Contract for a check-then-execute clear-and-initialise routine, with authorization codes
 * verified by a separate call.
 */
using Kingdee.BOS.BusinessEntity.ClearAndInitData;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.Contracts
{
    public interface IClearAndInitData
    {
        CheckResult Check(CheckArgs checkArgs, Context ctx);
        ExcuteResult Excute(ExcuteArgs excuteArgs,Context ctx);
        bool VerifyAuthCode(Context ctx,string authCode);
    }
}
