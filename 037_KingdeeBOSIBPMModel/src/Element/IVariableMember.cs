namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 变量成员
	/// </summary>
	public interface IVariableMember
	{
		/// <summary>
		/// 关联bd的表单id
		/// </summary>
		string RefBDFormId { get; set; }

		/// <summary>
		/// bd类型
		/// </summary>
		ParticipantType ParticipantType { get; set; }
		/// <summary>
		/// 包裹类型的Id 区分no2bd
		/// </summary>
		string IdWarpper { get; set; }

		/// <summary>
		/// 类型标识
		/// </summary>
		/// <returns></returns>
		string MemberTypeId();
	}
}
