/*
 * Holds one condition string, tied to an object type and a warning by id.
 */
namespace Kingdee.BOS.BusinessEntity.Warn
{
    public class WarnSqlRptCondition
    {
        public string Id { get; set; }
        public string Condition { get; set; }
        public string ObjectTypeId { get; set; }
        public string WarnId { get; set; }
    }
}
