/*
 * Event data for AfterSingleOrgChanged hooks: one bill's DynamicObject and its BusinessInfo, set
 * once in the constructor and read-only afterwards. It has no cancel flag.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Base.Organization.PlugIn.Args
{
	public class AfterSingleOrgChangedArgs
	{
		public AfterSingleOrgChangedArgs(DynamicObject dataEntity, BusinessInfo billBusinessInfo)
		{
			this.BillDataEntity = dataEntity;
			this.BillBusinessInfo = billBusinessInfo;
		}


		/// <summary>
		/// 单据dynamicObject
		/// </summary>
		public DynamicObject BillDataEntity
		{
			get;
			private set;
		}

		public BusinessInfo BillBusinessInfo
		{
			get;
			private set;
		}
	}
}
