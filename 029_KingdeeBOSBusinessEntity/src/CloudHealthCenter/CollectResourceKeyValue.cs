/*
 * Key/value pair tagged with a category key. Clone returns a new instance holding the same three
 * string references.
 */
namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    public class CollectResourceKeyValue
    {
        public string Key { get; set; }
        public string CateoryKey { get; set; }
        public string Value { get; set; }
        public CollectResourceKeyValue Clone()
        {
            return new CollectResourceKeyValue()
            {
                Key = this.Key,
                CateoryKey = this.CateoryKey,
                Value = this.Value,
            };

        }
    }
}
