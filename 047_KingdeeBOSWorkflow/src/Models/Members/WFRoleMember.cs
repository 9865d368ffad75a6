/*
 * Workflow role participant that resolves the department and organization of the current bill from
 * stored field keys. SetMemberWrapper evaluates DepartmentKey and then OrgKey as braced
 * expressions, writing the results into BillDepartmentId and BillOrgId. Either side gets "0" when
 * its key or name is blank. A failed evaluation is rethrown as a KDException whose message names
 * the field.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Models.Member;
using Kingdee.BOS.Workflow.Kernel;

namespace Kingdee.BOS.Workflow.Models.Members
{
	[Serializable]
	[DataEntityType]
	public class WFRoleMember : BaseMember, ISetMemberWrapper
	{
		[SimpleProperty]
		public string DepartmentKey { get; set; }

		[SimpleProperty]
		public string DepartmentName { get; set; }

		[SimpleProperty]
		public string OrgKey { get; set; }

		[SimpleProperty]
		public string OrgName { get; set; }

		public string BillDepartmentId { get; set; }

		public string BillOrgId { get; set; }

		public WFRoleMemberType WFRoleMemberType { get; set; }

		public bool IsFilterByDept { get; set; }

		public bool IsFilterByOrg { get; set; }

		public bool IncludeSubs { get; set; }

		public void SetMemberWrapper(BOSExpressionContext expContext)
		{
			// Both key and name must be non-blank; otherwise "0" is stored and no expression is
			// evaluated.
			if (string.IsNullOrWhiteSpace(DepartmentKey) || string.IsNullOrWhiteSpace(DepartmentName))
			{
				BillDepartmentId = "0";
			}
			else
			{
				try
				{
					BillDepartmentId = new DynamicText("{" + DepartmentKey + "}").Parse(expContext);
				}
				catch (Exception innerEx)
				{
					string text = ResManager.LoadKDString("参与人解析失败：解析工作流角色的部门数据失败，请联系流程管理员检查当前节点的参与人设置是否存在异常。异常字段：", "00215572000007237", SubSystemType.WF);
					// Example: DepartmentName "Sales" with key "FDeptId" appends "Sales(FDeptId)。"
					// to the localized message; the original exception is kept as the inner
					// exception.
					text = $"{text}{DepartmentName}({DepartmentKey})。";
					throw new KDException("WF", text, innerEx);
				}
			}
			if (string.IsNullOrWhiteSpace(OrgKey) || string.IsNullOrWhiteSpace(OrgName))
			{
				BillOrgId = "0";
				// Returning here skips only the organization step; the department has already been
				// set.
				return;
			}
			try
			{
				// Not reached when the department evaluation threw, so BillOrgId then keeps its
				// earlier value.
				BillOrgId = new DynamicText("{" + OrgKey + "}").Parse(expContext);
			}
			catch (Exception innerEx2)
			{
				string errorMessage = ResManager.LoadKDString("参与人解析失败：解析工作流角色的组织数据失败，请联系流程管理员检查当前节点的参与人设置是否存在异常。异常字段：", "00215572000008473", SubSystemType.WF);
				errorMessage = $"{errorMessage}{OrgName}({OrgKey})。";
				throw new KDException("WF", errorMessage, innerEx2);
			}
		}

		public void SetPreMemberWrapper(BOSExpressionContext expContext, long previousUserId, long previousPostId, int previousActId)
		{
			SetMemberWrapper(expContext);
		}

		public override string MemberTypeId()
		{
			return "WFRole";
		}

		public override string MemberTypeName(Context ctx)
		{
			return ResManager.LoadKDString("工作流角色", "00215572030037165", SubSystemType.WF);
		}
	}
}
