/*
 * Ties a warning id and code to an operation id.
 */
namespace Kingdee.BOS.Core.RealTimeWarn
{
    public class WarnOperationInfo
    {
        public string Id { get; set; }
        public string Code { get; set; }
        public string OperationId { get; set; }
    }
}
