using Kingdee.BOS.Core.Base.Organization.PlugIn;

namespace Kingdee.BOS.Core.Base.Organization
{
	/// <summary>
	/// 获取结果类
	/// </summary>
	public class ChangeOrgResult
	{
		/// <summary>
		/// Every result is Optional until a check sets a stricter control type.
		/// </summary>
		public ChangeOrgResult()
		{
			this.ControlType = ControlType.Optional;
		}
		/// <summary>
		/// 对象类型
		/// </summary>
		public string ObjectType
		{
			get;
			set;
		} = null;
		/// <summary>
		/// 字段名称
		/// </summary>
		public string OrgFieldName
		{
			get;
			set;
		} = null;
		/// <summary>
		/// 单据编码
		/// </summary>
		public string RecordNumber
		{
			get;
			set;
		} = null;
		/// <summary>
		/// 描述
		/// </summary>
		public string Description
		{
			get;
			set;
		} = null;
		/// <summary>
		/// 控制类型
		/// </summary>
		public ControlType ControlType
		{
			get;
			set;
		}
	}
}
