/*
 * Builds lookup filters for base data fields whose target form is chosen per row by a separate
 * type field. Every filter path first calls GetItemClassFormId, which finds the type field and
 * reads the selected form id from the row or from the common filter rows.
 * BuildCoreFilterWithTypeId then uses that form's own filter if one is configured, and otherwise
 * falls back to the base filter. The id and number paths add a primary key, number or name
 * equality to that filter. The type field is cached on the instance after the first successful
 * lookup.
 */
using Kingdee.BOS.Core.BasedataController.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace Kingdee.BOS.Core.BasedataController
{
	/// <summary>
	/// 多类别基础资料控制器
	/// </summary>
	[Serializable]
	public class ItemClassController : AbstractBasedataController
	{
		#region 属性

		/// <summary>
		/// Set by GetTypeField and reused by later calls on this instance; a null result is not
		/// kept, so the lookup is repeated until a type field is found.
		/// </summary>
		private Kingdee.BOS.Core.Metadata.FieldElement.ItemClassTypeField _typeField;
		#endregion

		#region IBaseDataController

		public override string BuildCoreFilterWithId(BuildCoreFilterWithIdArgs e)
		{
			BOSDynamicRow entityRow = GetDynamicRow(e.Model, e.ActiveRow, e.Field);
			ItemClassTypeField typeField = null;
			// Outputs the type field, and the lookup object of the resolved form supplies the
			// column names used below.
			string itemClassFormId = GetItemClassFormId(e.Model, e.Field, entityRow, out typeField);
			Kingdee.BOS.Core.Metadata.LookUpObject lookUpObject = typeField.GetLookUpObject(itemClassFormId);

			// For example, a PkFieldName of FID with an Id of 100 gives "FID = 100", which is
			// joined after the type filter.
			string filter = string.Format("{0} = {1}", lookUpObject.PkFieldName, e.Id);
			string typeFilter = BuildCoreFilterWithTypeId(new BuildCoreFilterArgs(e.Model, e.Field, e.ActiveRow), typeField, itemClassFormId, entityRow);
			return StringUtils.JoinFilterString(typeFilter, filter, "AND");
		}

		public override string BuildCoreFilterWithNumber(BuildCoreFilterWithNumberArgs e)
		{
			string filter = string.Empty;
			BOSDynamicRow entityRow = GetDynamicRow(e.Model, e.ActiveRow, e.Field);
			ItemClassTypeField typeField = null;
			string itemClassFormId = GetItemClassFormId(e.Model, e.Field, entityRow, out typeField);
			Kingdee.BOS.Core.Metadata.LookUpObject lookUpObject = typeField.GetLookUpObject(itemClassFormId);

			#region 使用名称还是编码做过滤

			bool isUseNumber = true;

			// A SrcFindFieldName of FName, in any letter case, switches matching to the name
			// column; an empty value or any other name matches on number.
			if (!string.IsNullOrWhiteSpace(e.Field.SrcFindFieldName) && e.Field.SrcFindFieldName.EqualsIgnoreCase("FName"))
			{
				isUseNumber = false;
			}

			// Single quotes are doubled so the value stays inside its SQL literal, for example A'B
			// becomes A''B, and a null number becomes an empty string, which gives "= ''".
			string number = (e.Number ?? string.Empty).Replace("'", "''");

			if (isUseNumber)
			{
				filter = string.Format("{0} = '{1}'", lookUpObject.NumberFieldName, number);
			}
			else
			{
				filter = string.Format("{0} = '{1}'", lookUpObject.NameFieldName, number);
			}

			#endregion

			string typeFilter = BuildCoreFilterWithTypeId(new BuildCoreFilterArgs(e.Model, e.Field, e.ActiveRow), typeField, itemClassFormId, entityRow);

			return StringUtils.JoinFilterString(typeFilter, filter, "AND");
		}

		public override string BuildCoreFilter(BuildCoreFilterArgs e)
		{
			ItemClassTypeField typeField = null;
			BOSDynamicRow entityRow = GetDynamicRow(e.Model, e.ActiveRow, e.Field);
			// Only this path passes ControlKey, so the filter-panel-specific row search applies
			// here; the id and number paths use the empty default.
			string itemClassFormId = GetItemClassFormId(e.Model, e.Field, entityRow, out typeField, e.ControlKey);

			string filter = BuildCoreFilterWithTypeId(e, typeField, itemClassFormId, entityRow);

			return filter;
		}

		private string BuildCoreFilterWithTypeId(BuildCoreFilterArgs e, ItemClassTypeField typeField, string itemClassFormId, BOSDynamicRow dynamicRow)
		{
			// With a type field, the referenced base data configuration for the chosen form can
			// supply its own filter string, which BuildCoreFilterByString evaluates against the
			// row; without it, the base filter is used.
			if (typeField != null)
			{
				Kingdee.BOS.Core.Metadata.FieldElement.ItemClassTypeRefBaseData refBaseData = typeField.GetRefBaseData(itemClassFormId);
				if (refBaseData != null)
				{
					return BuildCoreFilterByString(e.Model, refBaseData.Filter, dynamicRow);
				}
				else
				{
					return base.BuildCoreFilter(e);
				}
			}
			return base.BuildCoreFilter(e);
		}

		private string GetItemClassFormId(IDynamicFormModel model, Field activeField, BOSDynamicRow dynamicRow, out ItemClassTypeField typeField, string controlKey = "")
		{
			typeField = GetTypeField(model, activeField);
			string itemClassFormId = string.Empty;

			// Without a type field, this returns an empty string and typeField stays null.
			if (typeField != null)
			{
				ICommonFilterModel filterModel = model as ICommonFilterModel;
				if (filterModel != null)
				{
					// In a common filter model, a non-empty control field value on the model's
					// data object takes priority over any filter row.
					if (model.DataObject != null)
					{
						itemClassFormId = model.GetValue(activeField.ControlFieldKey) as string;
						if (!ObjectUtils.IsNullOrEmpty(itemClassFormId))
						{
							return itemClassFormId;
						}
					}

					// The default is a case-sensitive match on the main filter rows; a recognised
					// controlKey replaces it with a case-insensitive search in the filter grid,
					// batch filter or quick filter rows, while a null batch or quick object, or an
					// unknown key, keeps the default.
					FilterRow filterRow = filterModel.FilterObject.FilterRows.Where(p => p.FilterField.FieldName == activeField.ControlFieldKey).FirstOrDefault();

					if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(controlKey))
					{
						if (controlKey.Equals(CommonFilterConst.ControlKey_FilterGrid, StringComparison.OrdinalIgnoreCase))
						{
							filterRow = filterModel.FilterObject.FilterRows.FirstOrDefault(item => item.FilterField.FieldName.EqualsIgnoreCase(activeField.ControlFieldKey));
						}
						else if (controlKey.Equals(CommonFilterConst.ControlKey_BatchFilterGrid, StringComparison.OrdinalIgnoreCase))
						{
							if (filterModel.BatchFilterObject != null)
							{
								filterRow = filterModel.BatchFilterObject.FilterRows.FirstOrDefault(item => item.FilterField.FieldName.EqualsIgnoreCase(activeField.ControlFieldKey));
							}
						}
						else if (controlKey.Equals(CommonFilterConst.ControlKey_QkFilterPanel, StringComparison.OrdinalIgnoreCase))
						{
							if (filterModel.QuickFilterObject != null)
							{
								filterRow = filterModel.QuickFilterObject.FilterRows.FirstOrDefault(item => item.FilterField.FieldName.EqualsIgnoreCase(activeField.ControlFieldKey));
							}
						}
					}

					if (filterRow != null)
					{
						// A filter value that is not a string gives null.
						itemClassFormId = filterRow.Value as string;
					}
				}
				else
				{
					// Outside filter models, the form id is read from the row's value under the
					// type field's own key.
					itemClassFormId = dynamicRow.GetFieldValue(typeField.Key) as string;
				}
			}

			return itemClassFormId;
		}

		private ItemClassTypeField GetTypeField(IDynamicFormModel model, Field activeField)
		{
			#region 优先缓存，防止多次调用服务端

			if (_typeField != null)
			{
				return _typeField;
			}

			#endregion

			// The field's ControlField reference is preferred; if it is set but is not an
			// ItemClassTypeField, the result is null and no lookup by ControlFieldKey happens.
			if (activeField.ControlField != null)
			{
				_typeField = activeField.ControlField as ItemClassTypeField;
				return _typeField;
			}

			_typeField = model.BillBusinessInfo.GetField(activeField.ControlFieldKey) as ItemClassTypeField;
			return _typeField;
		}

		#endregion

	}
}
