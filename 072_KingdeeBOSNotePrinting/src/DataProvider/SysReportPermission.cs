/*
 * Answers whether the current user may view a report field, either without regard to organization
 * or for a given organization id. Each mode loads its permission data from PermissionServiceHelper
 * once, on first use, through a lazily filled field. It then memoizes every per-field answer in a
 * concurrent dictionary, so repeated checks skip the list scans. Both loads describe the report to
 * the service with the same business object built from RptForm and SubSystemId, so those values
 * must be set before any check.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
	/// <summary>
	/// 报表权限
	/// </summary>
	internal class SysReportPermission
	{
		/// <summary>
		/// 上下文
		/// </summary>
		public readonly Context Ctx;

		/// <summary>
		/// 当前报表子系统Id
		/// </summary>
		public readonly string SubSystemId;

		/// <summary>
		/// 界面元数据
		/// </summary>
		public readonly Form RptForm;

		/// <summary>
		/// Only stores the arguments; no permission data is fetched until the first
		/// IsAllowViewField call.
		/// </summary>
		public SysReportPermission(Context ctx, string sysSystemId, Form rptForm)
		{
			this.Ctx = ctx;
			this.SubSystemId = sysSystemId;
			this.RptForm = rptForm;
		}

		#region 无组织机制的字段权限部分
		/// <summary>
		/// 无查看权限的字段列表
		/// </summary>
		private List<string> NotAllowFieldList
		{
			get
			{
				if (notAllowViewFieldList == null)
					notAllowViewFieldList = LoadNormalFieldAllow();

				return notAllowViewFieldList;
			}
		}
		/// <summary>
		/// 无组织机制的字段权限
		/// </summary>
		private List<string> notAllowViewFieldList;

		/// <summary>
		/// 获取无组织机制的字段权限
		/// </summary>
		/// <returns></returns>
		private List<string> LoadNormalFieldAllow()
		{
			// The form id serves as both Id and pkId of the business object passed to the
			// permission service.
			var pm = new BusinessObject()
			{
				Id = this.RptForm.Id,
				pkId = this.RptForm.Id,
				PermissionControl = this.RptForm.SupportPermissionControl,
				SubSystemId = this.SubSystemId
            };
			var notAllowFieldList = new List<BusinessObject>() { pm };
			// The service result is indexed by the form id, giving the field keys this user may
			// not view under the default-allow rule.
			var fieldAuthList = PermissionServiceHelper.GetNotAllowFieldList(Ctx, notAllowFieldList, FieldInv.DefaultAllow)[this.RptForm.Id];
			// A null list is replaced by an empty one, which makes every field viewable.
			if (fieldAuthList == null)
				fieldAuthList = new List<string>();
			return fieldAuthList;
		}

		/// <summary>
		/// 无组织机制的字段权限校验缓存
		/// </summary>
		private ConcurrentDictionary<string, bool> NormalFieldAllow
		{
			get
			{
				if (this.normalFieldAllow == null)
					this.normalFieldAllow = new ConcurrentDictionary<string, bool>();
				return this.normalFieldAllow;
			}
		}
		/// <summary>
		/// 无组织机制的字段权限校验缓存
		/// </summary>
		private ConcurrentDictionary<string, bool> normalFieldAllow;

		/// <summary>
		/// 字段是否有查看权限
		/// </summary>
		/// <param name="fieldKey"></param>
		/// <returns></returns>
		internal bool IsAllowViewField(string fieldKey)
		{
			bool isAllow = true;
			// A cached answer is returned directly. The cache key is compared case-sensitively, so
			// keys that differ only in case are stored separately but get the same answer.
			if (NormalFieldAllow.TryGetValue(fieldKey, out isAllow))
				return isAllow;

			// The blocked-field lookup ignores case, so a requested "Amount" matches a stored
			// "AMOUNT" and yields false.
			if (NotAllowFieldList.Contains(fieldKey, StringComparer.OrdinalIgnoreCase))
			{
				isAllow = false;
			}
			else
			{
				isAllow = true;
			}

			NormalFieldAllow[fieldKey] = isAllow;
			return isAllow;
		}
		#endregion

		#region 有组织机制的字段权限
		/// <summary>
		/// 字段权限状态
		/// </summary>
		private List<FieldAuthResult> FieldAuthResults
		{
			get
			{
				if (fieldAuthResults == null)
					fieldAuthResults = LoadFieldAuthResults();
				return fieldAuthResults;
			}
		}
		/// <summary>
		/// 字段权限状态
		/// </summary>
		private List<FieldAuthResult> fieldAuthResults;

		/// <summary>
		/// 获取字段权限状态
		/// </summary>
		/// <returns></returns>
		private List<FieldAuthResult> LoadFieldAuthResults()
		{
			var pm = new BusinessObject()
			{
				Id = this.RptForm.Id,
				pkId = this.RptForm.Id,
				PermissionControl = this.RptForm.SupportPermissionControl,
				SubSystemId = this.SubSystemId
			};

			// Gives one result per organization, each able to tell whether a field is allowed in
			// that organization.
			var fieldAuthList = PermissionServiceHelper.GetAllowFieldList(Ctx, pm, FieldInv.DefaultAllow);
			if (fieldAuthList == null)
				fieldAuthList = new List<FieldAuthResult>();
			return fieldAuthList;
		}

		/// <summary>
		/// 指定组织下的字段权限
		/// </summary>
		private ConcurrentDictionary<long, ConcurrentDictionary<string, bool>> OrgFieldAllow
		{
			get
			{
				if (this.orgFieldAllow == null)
					this.orgFieldAllow = new ConcurrentDictionary<long, ConcurrentDictionary<string, bool>>();
				return this.orgFieldAllow;
			}
		}
		/// <summary>
		/// 指定组织下的字段权限
		/// </summary>
		private ConcurrentDictionary<long, ConcurrentDictionary<string, bool>> orgFieldAllow;

		/// <summary>
		/// 字段是否有查看权限
		/// </summary>
		/// <param name="fieldKey"></param>
		/// <returns></returns>
		internal bool IsAllowViewField(long orgVal, string fieldKey)
		{
			//组织和字段内部已经缓存权限校验，加快校验速度
			if (OrgFieldAllow.ContainsKey(orgVal) && OrgFieldAllow[orgVal].ContainsKey(fieldKey))
			{
				return OrgFieldAllow[orgVal][fieldKey];
			}
			else
			{
				//组织下的字段默认有权限，NULL表示未存储的组织
				bool? isCurOrgAllow = null;

				// Organization ids of zero or below skip the scan and fall through to the default
				// of allowed; for example, orgVal 0 yields true.
				if (orgVal > 0)
				{
					// Only the first result whose organization id equals orgVal decides. An
					// organization with no result leaves the value null, and it is then treated as
					// allowed.
					foreach (var item in FieldAuthResults)
					{
						if (orgVal != item.Org.Id)
							continue;

						isCurOrgAllow = item.FieldAllow(fieldKey);
						break;
					}
				}

				//组织下未存储的权限，默认有权限
				if (isCurOrgAllow == null)
					isCurOrgAllow = true;

				//缓存组织
				if (!OrgFieldAllow.ContainsKey(orgVal))
				{
					// The inner dictionary for an organization is created on its first check, and
					// each later field answer is added under it.
					OrgFieldAllow[orgVal] = new ConcurrentDictionary<string, bool>();
				}
				OrgFieldAllow[orgVal][fieldKey] = isCurOrgAllow.Value;
				return isCurOrgAllow.Value;
			}
		}
		#endregion
	}
}
