/*
 * Turns slot values from a natural-language request into bill data. BuildFieldMaps resolves each
 * slot to a form field through the slot-to-field map. It converts the slot text to that field's
 * property type with MapNlpValue. MapProperty then writes the resulting map into a view at row 0,
 * after resetting the first entry it touches. OpenWebView creates an import bill view for a new or
 * existing record to receive such values. ToggleCurrentOrganizationInfo switches to an
 * organization the user has rights in, and GetNativeAIRedirectUrl builds a sign-in redirect
 * template carrying the user's token.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.VelvaLia;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.Mobile.Utils
{
	/// <summary>
	///  用于苍穹NLP应用插件集合。提供构建实体字段对应关系之类的工具
	/// </summary>
	public static class NLPUtils
	{
		/// <summary>
		/// 返回实体字段对应关系集合，值已按字段类型转换
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formMetadata"></param>
		/// <param name="slotValues"></param>
		/// <param name="slotFieldMaps"></param>
		/// <returns></returns>
		public static Dictionary<string, object> BuildFieldMaps(Context ctx, FormMetadata formMetadata, IDictionary<string, string> slotValues, IDictionary<string, string> slotFieldMaps)
		{
			// Returned empty, never null, when either input dictionary is null or empty.
			var fieldMaps = new Dictionary<string, object>();
			Field field;
			Type fieldType;
			if (slotValues != null && slotValues.Any() && slotFieldMaps != null && slotFieldMaps.Any())
			{
				var slotKeys = slotFieldMaps.Keys.ToArray();
				// Duplicate keys keep their first value, and slots are ordered by their key's
				// position in slotFieldMaps: map keys [date, amount] with slots {amount, date} are
				// processed as date, then amount. Slots absent from the map get index -1 and sort
				// first, but are skipped below.
				slotValues = slotValues.DistinctBy(x => x.Key)
						.OrderBy(x => Array.IndexOf(slotKeys, x.Key))
						.ToDictionary(x => x.Key, y => y.Value);
				foreach (var item in slotValues)
				{
					if (slotFieldMaps.ContainsKey(item.Key))
					{
						// A slot whose mapped field key is not in the form metadata is dropped
						// without error.
						field = formMetadata.BusinessInfo.GetField(slotFieldMaps[item.Key]);
						if (field != null)
						{
							fieldType = field.GetPropertyType();
							// If two slots map to the same field key, the one later in the
							// ordering overwrites the earlier value.
							fieldMaps[slotFieldMaps[item.Key]] = NLPUtils.MapNlpValue(Convert.ToString(item.Value), fieldType);
						}
					}
				}
			}
			return fieldMaps;
		}

		/// <summary>
		/// 返回实体字段对应关系集合，值已按字段类型转换
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <param name="slotValues"></param>
		/// <param name="slotFieldMaps"></param>
		/// <returns></returns>
		public static Dictionary<string, object> BuildFieldMaps(Context ctx, string formId, IDictionary<string, string> slotValues, IDictionary<string, string> slotFieldMaps)
		{
			FormMetadata formMetadata = FormMetaDataCache.GetCachedFormMetaData(ctx, formId);
			return BuildFieldMaps(ctx, formMetadata, slotValues, slotFieldMaps);
		}

		/// <summary>
		/// 数值类型转换
		/// </summary>
		/// <param name="o"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public static object MapNlpValue(object o, Type type)
		{
			// Reference-data and collection fields get the value back unconverted, so the caller's
			// raw text is passed on as-is.
			if (type.Equals(typeof(DynamicObject)) ||
						type.Equals(typeof(DynamicObjectCollection)))
			{
				return o;
			}

			// 传入值为字符串，这里需要做类型转换
			try
			{
				if (o == null)
				{
					// 基础数据、其他列表，当类型为值类型时，o为null，转换的结果为0，造成赋值错误
					return type.IsValueType ? Activator.CreateInstance(type) : null;
				}

				if (type.IsGenericType)
				{
					var g = type.GetGenericTypeDefinition();
					if (g == typeof(Nullable<>))
					{
						// For Nullable<T> the value is converted to T, e.g. "12" with int? gives a
						// boxed 12.
						return Convert.ChangeType(o, Nullable.GetUnderlyingType(type));
					}
					else
					{
						return Convert.ChangeType(o, type);
					}
				}
				else if (typeof(Enum).IsAssignableFrom(type))
				{
					// Enum values are parsed by member name or numeric text; an unknown name
					// throws and falls to the default below.
					return Enum.Parse(type, Convert.ToString(o));
				}
				// E.g. "3" to Int32 gives 3, while "abc" throws a FormatException that the catch
				// turns into 0.
				return Convert.ChangeType(o, type);
			}
			catch
			{
				// 转换失败时返回类型的默认值
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
		}

		/// <summary>
		/// 向单据视图中赋值
		/// </summary>
		/// <param name="billView"></param>
		/// <param name="fieldMaps"></param>
		public static void MapProperty(IDynamicFormView billView, Dictionary<string, object> fieldMaps)
		{
			// With nothing to map, no entry rows are cleared or created.
			if (fieldMaps == null || !fieldMaps.Any())
			{
				return;
			}

			// Takes the first mapped field, in field-list order, that belongs to a top-level entry
			// (not a sub-entry). Only that entry is emptied and given one fresh row, so row index
			// 0 exists for SetValue. Fields from other entries are still written at row 0, but
			// their entries are not reset.
			var firstEntityField = billView.BusinessInfo.GetFieldList()
				   .Where(x => fieldMaps.Keys.Contains(x.Key) && x.Entity is EntryEntity && !(x.Entity is SubEntryEntity)).FirstOrDefault();
			if (firstEntityField != null)
			{
				billView.Model.DeleteEntryData(firstEntityField.EntityKey);
				billView.Model.CreateNewEntryRow(firstEntityField.EntityKey);
			}

			Field field;
			foreach (var item in fieldMaps)
			{
				field = billView.BusinessInfo.GetField(item.Key);
				if (field != null)
				{
					// Each value is followed by the field's update service, in dictionary order,
					// so dependent logic runs before the next field is set.
					billView.Model.SetValue(field.Key, item.Value, 0);
					billView.InvokeFieldUpdateService(field.Key, 0);
				}
			}
		}

		/// <summary>
		/// 以导入视图打开单据，pkid为空时新增，否则编辑
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="meta"></param>
		/// <param name="pkid"></param>
		/// <returns></returns>
		public static IDynamicFormView OpenWebView(Context ctx, FormMetadata meta, object pkid = null)
		{
			BusinessInfo info = meta.BusinessInfo;
			Form form = info.GetForm();
			BillOpenParameter par = new BillOpenParameter(form.Id, null);
			par.SetCustomParameter("formID", form.Id);
			// A null, "0" or blank key opens in AddNew; anything else opens that record in Edit,
			// and the same test drives Status and PkValue below.
			par.SetCustomParameter("status", !IsPrimaryValueEmpty(pkid) ? "Edit" : "AddNew");
			par.SetCustomParameter("PlugIns", form.CreateFormPlugIns());
			par.Context = ctx;
			par.ServiceName = form.ForgaldeRoName;
			par.PageId = Guid.NewGuid().ToString();
			par.FormMetaData = meta;
			par.LayoutId = par.FormMetaData.GetLayoutInfo().Id;
			par.Status = !IsPrimaryValueEmpty(pkid) ? OperationStatus.EDIT : OperationStatus.ADDNEW;
			par.PkValue = !IsPrimaryValueEmpty(pkid) ? pkid : null;
			par.CreateFrom = CreateFrom.Default;
			par.ParentId = 0;
			par.GroupId = "";
			par.DefaultBillTypeId = null;
			par.DefaultBusinessFlowId = null;
			par.SetCustomParameter("ShowConformDialogWhenChangeOrg", false);
			IResourceServiceProvider iResourceServiceProvider = form.GetForgaldeRoProvider(false);
			var assembly = System.Type.GetType("Kingdee.BOS.Web.Import.ImportBillView,Kingdee.BOS.Web");
			// The view type is resolved by name at run time; Initialize must run before LoadData,
			// which fills the view from the prepared parameters.
			IDynamicFormView print = (IDynamicFormView)System.Activator.CreateInstance(assembly);
			(print as IBillViewService).Initialize(par, iResourceServiceProvider);
			(print as IBillViewService).LoadData();
			return print;
		}

		private static bool IsPrimaryValueEmpty(object pk)
		{
			// E.g. 0L gives "0" and counts as empty, "  " counts as empty, and 5 does not.
			return pk == null || pk.ToString() == "0"
				|| string.IsNullOrWhiteSpace(pk.ToString());
		}

		/// <summary>
		/// 切换当前组织为指定组织。未指定组织时取该单据最近创建记录的主业务组织；
		/// 若无权限，则取用户当前组织或第一个有权限的组织
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="info"></param>
		/// <param name="orgId"></param>
		/// <param name="filter"></param>
		/// <param name="perItem"></param>
		public static void ToggleCurrentOrganizationInfo(Context ctx, BusinessInfo info, long orgId, string filter = "", string perItem = "fce8b1aca2144beeb3c6655eaf78bc34")
		{
			OrgField mainOrgField = info.MainOrgField;
			if (mainOrgField == null)
			{
				throw new Exception(string.Format(ResManager.LoadKDString("无法获取{0}的主业务组织，生成{0}失败", "002405000004755", SubSystemType.SCM), info.GetForm().Name));
			}
			// perItem is passed through unchanged to the permission lookup that builds the
			// allowed-organization filter.
			string orgFilter = OrganizationServiceHelper.GetOrgFilter(ctx, mainOrgField, info, 0L, perItem);   // 获取当前用户在该单据所属的模块有权限的组织
			orgFilter = StringUtils.JoinFilterString(orgFilter, filter);  // 过滤组织
			FormMetadata orgMetadata = FormMetaDataCache.GetCachedFormMetaData(ctx, "ORG_Organizations");
			List<SelectorItemInfo> selectors = new List<SelectorItemInfo>
			{
				new SelectorItemInfo(orgMetadata.BusinessInfo.GetForm().PkFieldName)
			};
			// Only the primary key column is loaded, giving the ids of the organizations the user
			// may use for this bill.
			long[] orgIds = (from x in BusinessDataServiceHelper.Load(ctx, orgMetadata.BusinessInfo, selectors, OQLFilter.CreateHeadEntityFilter(orgFilter))
							select x.GetPropertyValue("Id", 0L)).ToArray();
			if (orgIds == null || !orgIds.Any())
			{
				throw new Exception(string.Format(ResManager.LoadKDString("没有生成{0}的权限，请联系管理员。", "002405000004756", SubSystemType.SCM), info.GetForm().Name));
			}
			long targetOrgId = orgId;
			// An orgId of 0 means "choose one": the main organization of the newest bill by
			// FCREATEDATE is taken, approved bills included; with no bills it stays 0.
			if (targetOrgId == 0L)
			{
				var qb = new QueryBuilderParemeter();
				qb.CreateItems(mainOrgField.Key);
				qb.IsShowApproved = true;
				qb.TopRowCount = 1;
				qb.FormId = info.GetForm().Id;
				qb.OrderByClauseWihtKey = " FCREATEDATE DESC ";
				DynamicObjectCollection latestBills = QueryServiceHelper.GetDynamicObjectCollection(ctx, qb);
				if (latestBills != null && latestBills.Any())
					targetOrgId = latestBills.First()
					.GetPropertyValue<long>(mainOrgField.Key, 0);
			}
			// Fallback order is requested id if permitted, else the current organization if
			// permitted, else the first permitted one. E.g. allowed [101,102], request 0, current
			// 102 gives 102.
			if (!orgIds.Contains(targetOrgId))
			{
				if (orgIds.Contains(ctx.CurrentOrganizationInfo.ID))
				{
					targetOrgId = ctx.CurrentOrganizationInfo.ID;
				}
				else
				{
					targetOrgId = orgIds.First();
				}
			}
			// The permitted list is non-empty here, so this only triggers when that list itself
			// yields 0.
			if (targetOrgId == 0L)
			{
				throw new Exception(string.Format(ResManager.LoadKDString("无法获取{0}的主业务组织，生成{0}失败", "002405000004755", SubSystemType.SCM), info.GetForm().Name));
			}  //确保有值
			// The actual switch is delegated, and it is applied to the given context.
			MobBusinessUtils.ToggleCurrentOrganizationInfo(ctx, targetOrgId);
		}

		public static string GetNativeAIRedirectUrl(Context ctx)
		{
			VelvaLiaInfo velvaLiaInfo = VelvaLiaServiceHelper.GetVelvaLiaInfo(ctx);
			if (velvaLiaInfo != null && !string.IsNullOrWhiteSpace(velvaLiaInfo.CloudServiceHost))
			{
				var cloudServiceHost = velvaLiaInfo.CloudServiceHost;
				if (!cloudServiceHost.EndsWith("/"))
				{
					cloudServiceHost += "/";
				}
				var claims = new Dictionary<string, object>();
				claims["token"] = ctx.UserToken;
				// The user token is wrapped as the "token" claim of an encoded web token and
				// passed as tk, together with the light app's appid.
				cloudServiceHost = string.Format("{0}mobile/AIOauth2.aspx?appId={1}&tk={2}", cloudServiceHost, ctx.LightApp.appid, PathUtils.EncodeJsonWebToken(claims));
				// Returns a format template whose {0} the caller fills with the redirect target;
				// an empty string means no cloud host is configured.
				return cloudServiceHost + "&redirectUri={0}";
			}
			return string.Empty;
		}
	}
}
