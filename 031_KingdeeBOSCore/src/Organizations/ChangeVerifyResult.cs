/*
 * Outcome returned by ChangeVerify: a Successed flag and a Message value.
 */
namespace Kingdee.BOS.Core.Organizations
{
    public class ChangeVerifyResult
    {
        public bool Successed { get; set; }

        public bool Message { get; set; }
    }
}
