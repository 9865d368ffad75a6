/*
 * One tax output item: data text, title and file path, tied to the organization and tax number it
 * belongs to.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.TaxManagement
{
    public class TaxData
    {
        public BisOrgTaxNumberInfo BisOrgTaxNumberInfo { get; set; }
        public string Data { get; set; }
        public string Title { get; set; }
        public string FilePath { get; set; }
    }
}
