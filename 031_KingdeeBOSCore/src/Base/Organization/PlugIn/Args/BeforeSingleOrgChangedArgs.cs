/*
 * Event data for BeforeSingleOrgChanged hooks: one bill's DynamicObject and its BusinessInfo,
 * read-only after construction, and a Cancel flag.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Base.Organization.PlugIn.Args
{
	/// <summary>
	/// 变更前参数
	/// </summary>
	public class BeforeSingleOrgChangedArgs
	{
		public BeforeSingleOrgChangedArgs(DynamicObject dataEntity, BusinessInfo billBusinessInfo)
		{
			this.BillDataEntity = dataEntity;
			// Explicitly starts false, which matches the bool default. The proxy passes the object
			// on without reading the flag.
			this.Cancel = false;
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
		/// <summary>
		/// 取消操作
		/// </summary>
		public bool Cancel
		{
			get;
			set;
		}

		public BusinessInfo BillBusinessInfo
		{
			get;
			private set;
		}
	}
}
