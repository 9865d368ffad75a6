/*
 * Deletes old planned orders as a scheduled job, one batch per run. Run checks the licence and
 * that no planning run is active, then reads a retention in months and a batch size from the
 * schedule's JSON parameters. It can narrow the candidates to planned orders matched by a saved
 * filter scheme. It then selects planned orders with a listed release status, no row in
 * T_PLN_PLANORDER_LK and a creation date more than the retention ago, caps them at the batch size
 * and passes them to the delete service. GetFilterObject2 and CreateFilterField2 rebuild a filter
 * object from form metadata and the saved scheme, which Run turns into a SQL condition.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.PreInsertData;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.BacksageSchedule
{
	public class DeleteClosedPOSchedule : IScheduleService
	{
		/// <summary>
		/// Every early return leaves the orders untouched; only the running-plan case writes to
		/// schedule.Notes, and bad parameters are only logged.
		/// </summary>
		public void Run(Context ctx, Schedule schedule)
		{
			if (!MFGLicenseVerifier.HavePLNLicense(ctx))
			{
				return;
			}
			IPLNCommonService service = AppServiceContext.GetService<IPLNCommonService>();
			// While a planning run is active, the job appends a message to schedule.Notes, with a
			// hint about clearing leftover run conflicts, and stops without deleting.
			if (service.IsMrpRunning(ctx))
			{
				string text = ResManager.LoadKDString("正在计划运算，不允许执行本操作！", "015098000020955", SubSystemType.MFG);
				text += ResManager.LoadKDString("若是历史残留运算冲突，请到运算日志查询点击“清除冲突”菜单以排除运算冲突。", "015099000029293", SubSystemType.MFG);
				schedule.Notes += text;
				return;
			}
			JSONObject jsonObject = KDObjectConverter.DeserializeObject<JSONObject>(schedule.Parameters);
			if (jsonObject == null)
			{
				return;
			}
			// Defaults of 12 months and 5000 orders apply when a key is absent from the
			// parameters.
			long closedPOReserveMonth = 12L;
			long closedPOEveryTimeDelCount = 5000L;
			string reserveMonthText = string.Empty;
			string delCountText = string.Empty;
			string schemeId = string.Empty;
			// A value that does not parse makes long.TryParse write 0, so ReserveMonth "abc" gives
			// 0. The check below then rejects it and the run stops instead of falling back to 12.
			if (jsonObject.TryGetValue<string>("ReserveMonth", "12", out reserveMonthText))
			{
				long.TryParse(reserveMonthText, out closedPOReserveMonth);
			}
			if (jsonObject.TryGetValue<string>("EveryTimeDelCount", "5000", out delCountText))
			{
				long.TryParse(delCountText, out closedPOEveryTimeDelCount);
			}
			// A retention below one month or a non-positive batch size aborts the run with an info
			// log only.
			if (closedPOReserveMonth < 1L || closedPOEveryTimeDelCount <= 0)
			{
				LoggerWithContext.Info(ctx, "PLN", $"DeleteClosedPOSchedule param Exception! reserveMonth({closedPOReserveMonth}) can not less than 1, and EveryTimeDelCount({closedPOEveryTimeDelCount}) can not less than 0.");
				return;
			}
			List<long> inPlanOrderIds = new List<long>();
			// With a filter scheme, only planned orders matching that scheme are candidates. If
			// the scheme yields no filter text or no rows, nothing is deleted.
			if (jsonObject.TryGetValue<string>("SchSelSchemeId", string.Empty, out schemeId) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeId))
			{
				QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
				{
					FormId = "PLN_PLANORDER"
				};
				queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FID"));
				queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FDemandOrgId"));
				// The scheme is rebuilt into a filter object for the plan order form and rendered
				// as a SQL condition, evaluated against the current time.
				string schemeFilterSql = GetFilterObject2(ctx, "PLN_PLANORDER", schemeId).GetFilterSQLString(ctx, DateTime.Now).Trim();
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeFilterSql))
				{
					queryBuilderParemeter.FilterClauseWihtKey = schemeFilterSql;
					DynamicObjectCollection dynamicObjectCollection = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, queryBuilderParemeter);
					// Only the FID of each matched row is kept as a candidate.
					inPlanOrderIds = dynamicObjectCollection.Select((DynamicObject s) => s.GetDynamicValue<long>("FID")).ToList();
				}
				if (ListUtils.IsEmpty(inPlanOrderIds))
				{
					return;
				}
			}
			StringBuilder stringBuilder = new StringBuilder();
			List<SqlParam> list = new List<SqlParam>();
			stringBuilder.AppendLine(" SELECT DISTINCT T0.FID FROM T_PLN_PLANORDER T0 ");
			if (!ListUtils.IsEmpty(inPlanOrderIds))
			{
				// Duplicate IDs are dropped before the array is bound as @PkIds, and the inner
				// join then limits the closed-order query to these IDs.
				long[] array = inPlanOrderIds.Distinct().ToArray();
				stringBuilder.AppendFormat(" INNER JOIN {0} TT ON TT.FID=T0.FID ", StringUtils.GetSqlWithCardinality(array.Length, "@PkIds", 1)).AppendLine();
				list.Add(new SqlParam("@PkIds", KDDbType.Int64Stream, array));
			}
			// An order qualifies when its release status is one of the listed codes, it has no row
			// in T_PLN_PLANORDER_LK, and more than closedPOReserveMonth month boundaries lie
			// between its creation date and now. With 12, an order created 13 calendar months back
			// counts and one created 12 months back does not. The month count is formatted
			// straight into the SQL as a number.
			stringBuilder.AppendFormat(" \r\nLEFT JOIN T_PLN_PLANORDER_LK T0LK ON T0LK.FID=T0.FID \r\nWHERE T0.FRELEASESTATUS IN('3','4','5','8') AND T0LK.FID IS NULL \r\nAND DATEDIFF(M, T0.FCREATEDATE, GETDATE())>{0} ", closedPOReserveMonth);
			List<object> closedPlanOrderIds = new List<object>();
			// Without a scheme there are no parameters, so the plain query runs; both branches
			// read rows the same way.
			if (ListUtils.IsEmpty(list))
			{
				using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, stringBuilder.ToString()))
				{
					while (dataReader.Read())
					{
						closedPlanOrderIds.Add(dataReader["FID"]);
						// The batch size doubles as a countdown, so with 5000 reading stops after
						// the 5000th ID. With no ORDER BY, which IDs fall within the batch is up
						// to the database.
						closedPOEveryTimeDelCount--;
						if (closedPOEveryTimeDelCount <= 0)
						{
							break;
						}
					}
				}
			}
			else
			{
				using (IDataReader closedOrderReader = DBUtils.ExecuteReader(ctx, stringBuilder.ToString(), list))
				{
					while (closedOrderReader.Read())
					{
						closedPlanOrderIds.Add(closedOrderReader["FID"]);
						closedPOEveryTimeDelCount--;
						if (closedPOEveryTimeDelCount <= 0)
						{
							break;
						}
					}
				}
			}
			if (ListUtils.IsEmpty(closedPlanOrderIds))
			{
				return;
			}
			// The collected IDs are deleted through the delete service, using the plan order's
			// dynamic object type.
			FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDER") as FormMetadata;
			OperateOption option = OperateOption.Create();
			OperateOptionUtils.SetIgnoreWarning(option, ignoreWarning: true);
			OperateOptionUtils.SetValidateFlag(option, validateFlag: false);
			IDeleteService deleteService = AppServiceContext.GetService<IDeleteService>();
			deleteService.Delete(ctx, closedPlanOrderIds.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType());
		}

		/// <summary>
		/// Builds a filter object for the form. Its filter fields come from the form's query select
		/// fields that have an appearance in the first layout, and its setting comes from the saved
		/// record in BOS_FilterScheme. If that record is missing or its Scheme text is empty,
		/// Setting is left as created.
		/// </summary>
		protected FilterObject GetFilterObject2(Context ctx, string formId, string schemeId)
		{
			FilterObject filterObject = new FilterObject();
			ICommonFilterService service = Kingdee.BOS.App.ServiceHelper.GetService<ICommonFilterService>();
			FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, formId) as FormMetadata;
			FilterMetaData filterMetaData = service.GetFilterMetaData(ctx, "");
			filterObject.FilterMetaData = filterMetaData;
			QueryInfo queryInfo = formMetadata.BusinessInfo.GetQueryInfo();
			LayoutInfo layoutInfo = formMetadata.LayoutInfos[0];
			// A select field with no appearance in the layout gets no filter field.
			foreach (SelectField selectField in queryInfo.SelectFields)
			{
				string realKey = selectField.RealKey;
				FieldAppearance fieldAppearance = layoutInfo.GetFieldAppearance(realKey);
				if (fieldAppearance != null)
				{
					FilterField field = CreateFilterField2(ctx, selectField, fieldAppearance);
					filterObject.AddField(field);
				}
			}
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeId))
			{
				FormMetadata obj = AppServiceContext.MetadataService.Load(ctx, "BOS_FilterScheme") as FormMetadata;
				DynamicObjectType dynamicObjectType = obj.BusinessInfo.GetDynamicObjectType();
				DynamicObject dynamicObject = AppServiceContext.ViewService.LoadSingle(ctx, schemeId, dynamicObjectType);
				if (!ObjectUtils.IsNullOrEmpty(dynamicObject))
				{
					FilterScheme filterScheme = new FilterScheme(dynamicObject);
					if (!StringUtils.IsEmpty(filterScheme.Scheme))
					{
						DcxmlSerializer dcxmlSerializer = new DcxmlSerializer(new PreInsertDataDcxmlBinder());
						// The scheme text is deserialized as a SchemeEntity, and only its
						// FilterSetting is used.
						SchemeEntity schemeEntity = dcxmlSerializer.DeserializeFromString(filterScheme.Scheme, null) as SchemeEntity;
						filterObject.Setting = schemeEntity.FilterSetting;
					}
				}
			}
			return filterObject;
		}

		/// <summary>
		/// Maps one select field to a filter field. Key, entity, sequence and element types come
		/// from fieldAppearance. Compare group, default comparison and editors come from
		/// refFieldAppearance when one is given; GetFilterObject2 passes none, so all of these come
		/// from fieldAppearance.
		/// </summary>
		protected FilterField CreateFilterField2(Context ctx, SelectField selectField, FieldAppearance fieldAppearance, FieldAppearance refFieldAppearance = null)
		{
			FieldAppearance fieldAppearance2 = fieldAppearance;
			if (refFieldAppearance != null)
			{
				fieldAppearance2 = refFieldAppearance;
			}
			FilterField filterField;
			// Lookup-style select fields become a FilterLookUpField carrying the referenced lookup
			// and a display field name, and each of the three variants reads its own pair of
			// properties.
			if (selectField is SelectComplexLookUpField)
			{
				filterField = new FilterLookUpField();
				((FilterLookUpField)filterField).LookUpField = ((SelectComplexLookUpField)selectField).LookUpField;
				((FilterLookUpField)filterField).SrcFieldName = ((SelectComplexLookUpField)selectField).DispalyFieldName2;
			}
			else if (selectField is SelectLookUpField)
			{
				filterField = new FilterLookUpField();
				((FilterLookUpField)filterField).LookUpField = ((SelectLookUpField)selectField).LookUpField;
				((FilterLookUpField)filterField).SrcFieldName = ((SelectLookUpField)selectField).DispalyFieldName;
			}
			else if (selectField is SelectFlexLookUpField)
			{
				filterField = new FilterLookUpField();
				((FilterLookUpField)filterField).LookUpField = ((SelectFlexLookUpField)selectField).LookUpField2;
				((FilterLookUpField)filterField).SrcFieldName = ((SelectFlexLookUpField)selectField).DispalyFieldName2;
			}
			else
			{
				filterField = new FilterField();
			}
			filterField.Key = fieldAppearance.Key;
			filterField.Caption = selectField.Caption;
			filterField.FieldName = selectField.Key;
			filterField.Seq = fieldAppearance.Field.ListTabIndex;
			filterField.EntityKey = fieldAppearance.Field.EntityKey;
			filterField.FieldType = selectField.FieldType;
			filterField.CompareGroupID = fieldAppearance2.Field.ConditionType;
			filterField.DefaultCompareID = fieldAppearance2.Field.DefaultCondition;
			if (refFieldAppearance != null)
			{
				filterField.SubFieldSeq = refFieldAppearance.Tabindex;
			}
			filterField.Editor = fieldAppearance2.CreateFilterEditorControl();
			filterField.QuickFilterEditor = fieldAppearance2.CreateQuickFilterEditorControl();
			filterField.EntityCaption = fieldAppearance.Field.Entity.Name;
			filterField.ElementTypeID = fieldAppearance.ElementType;
			filterField.QuickFilterElementTypeID = fieldAppearance.GetQuickFilterElementType();
			// Without a region on the context, the mask step is skipped and the field is returned
			// as built.
			if (ctx.Region == null)
			{
				return filterField;
			}
			// For date-time fields the editor gets a mask. It is the appearance's own Mask when
			// the field does not use region settings (empty if there is none); otherwise it is a
			// fixed year-month-day pattern.
			if (fieldAppearance2.Field is DateTimeField)
			{
				string value = "";
				if (!(fieldAppearance2.Field as DateTimeField).IsUseRegion)
				{
					if (fieldAppearance.Mask != null)
					{
						value = fieldAppearance.Mask;
					}
				}
				else
				{
					value = ((!(fieldAppearance2.Field is DateField)) ? "yyyy-MM-dd" : "yyyy-MM-dd");
				}
				filterField.Editor.Put("mask", value);
			}
			return filterField;
		}
	}
}
