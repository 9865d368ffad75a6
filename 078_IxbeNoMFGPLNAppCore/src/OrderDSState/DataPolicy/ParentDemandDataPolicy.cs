/*
 * Finds the parent demands behind the reservation link rows already stored in ODSSOption.RLDatas
 * and records them. The policy depends on RLDatas having been filled first, for example by
 * RLDataPolicy, and does nothing while that list is empty. The service's results are appended to
 * ParentDemandDatas. ParentDemandDataGroups is then rebuilt from the whole list, so earlier
 * entries are regrouped together with the new ones.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy
{
	public class ParentDemandDataPolicy : AbstractDataPolicy
	{
		public override void OnExecute()
		{
			base.OnExecute();
			// Runs after the base execution, so any state that the base sets up is in place before
			// the lookup.
			ParentDemandDatas();
		}

		private void ParentDemandDatas()
		{
			// Nothing is queried without reservation link rows, and the parent lists keep whatever
			// they already held.
			if (ListUtils.IsEmpty(ODSSOption.RLDatas))
			{
				return;
			}
			IOrderDSStateService service = AppServiceContext.GetService<IOrderDSStateService>();
			IEnumerable<DynamicObject> reserveLinkParentInfos = service.GetReserveLinkParentInfos(Context, ODSSOption.RLDatas);
			// An empty result leaves both ParentDemandDatas and ParentDemandDataGroups unchanged.
			if (!ListUtils.IsEmpty(reserveLinkParentInfos))
			{
				ODSSOption.ParentDemandDatas.AddRange(reserveLinkParentInfos);
				// Rows are grouped under a key of the form "form|inter|entry", for example
				// F1|1001|2002. Grouping comes before ToDictionary, so rows that share a key end
				// up in one group and never cause a duplicate-key error.
				ODSSOption.ParentDemandDataGroups = (from g in ODSSOption.ParentDemandDatas
					group g by string.Format("{0}|{1}|{2}", g.GetDynamicValue<string>("FPARENTFORMID", null), g.GetDynamicValue<string>("FPARENTINTERID", null), g.GetDynamicValue<string>("FPARENTENTRYID", null)) into d
					select d).ToDictionary((IGrouping<string, DynamicObject> d) => d.Key);
			}
		}
	}
}
