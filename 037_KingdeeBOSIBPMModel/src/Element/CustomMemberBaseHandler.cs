/*
 * Adapts the generic member handler to CustomMember by writing the handler's CustomMemberTypeId
 * onto each member read from a form row or picked for a combination rule. Subclasses can also
 * carry one extra string per row by overriding GetExtProperty and SetExtProperty.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 自定义参与人处理器基类
	/// </summary>
	public class CustomMemberBaseHandler : BaseHandler<CustomMember>
	{
		/// <summary>
		/// 自定义参与人标识
		/// </summary>
		public string CustomMemberTypeId { get; set; }

		protected override void GetReceiverProperty(CustomMember member, DynamicObject activeRow)
		{
			base.GetReceiverProperty(member, activeRow);
			// Every member read by this handler gets the same type id, the one set on the handler.
			member.CustomMemberTypeId = this.CustomMemberTypeId;
			member.ExtProperty = this.GetExtProperty(activeRow);
		}

		protected virtual string GetExtProperty(DynamicObject activeRow)
		{
            return string.Empty;
		}

		protected override void SetReceiverProperty(IDynamicFormView view, CustomMember member, int rowIndex)
		{
			base.SetReceiverProperty(view, member, rowIndex);
			this.SetExtProperty(view, member, rowIndex);
		}

		protected virtual void SetExtProperty(IDynamicFormView view, CustomMember member, int rowIndex)
		{
		}

		public override void SetMemberRowValue(CombinationMemberRow memberRow, object f8ReturnData)
		{
			// When SimpleMember is false the returned data is taken as a CombinationMemberRow
			// whose member and remark are copied; in both branches the type id is then written
			// onto the member object itself.
			if (this.SimpleMember)
			{
				base.SetMemberRowValue(memberRow, f8ReturnData);
			}
			else
			{
				CombinationMemberRow tempMRow = f8ReturnData as CombinationMemberRow;
				memberRow.Member = tempMRow.Member;
				memberRow.Remark = tempMRow.Remark;
			}
			(memberRow.Member as CustomMember).CustomMemberTypeId = this.CustomMemberTypeId;
		}
	}
}
