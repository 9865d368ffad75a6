/*
 * Base for tax-data plugins: callers set Context and call the public GetData, which forwards to
 * the subclass's GetTaxData; GetOrgFilterStr returns an empty filter unless overridden.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.TaxManagement
{
	public abstract class AbstractTaxManagementPlugin
	{
		public virtual string GetOrgFilterStr()
		{
			return string.Empty;
		}

		protected abstract TaxDatas GetTaxData(GetTaxDataArgs getTaxDataArgs);

		public Context Context { get; set; }

		public TaxDatas GetData(GetTaxDataArgs getTaxDataArgs)
		{
			return this.GetTaxData(getTaxDataArgs);
		}
	}

	public class GetTaxDataArgs
	{
		public TaxAdministration TaxAdministration { get; set; }
	}

}
