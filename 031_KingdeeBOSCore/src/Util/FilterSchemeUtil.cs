/*
 * Filters a list of saved filter schemes so that only one default-named scheme stays visible
 * beside the ordinary ones. The view overload reads its switches from the view and its open
 * parameters, then hands off to the core overload, which uses IsDefaultScheme to recognise default
 * names. The other helpers decide which views use preset defaults or count as normal bill lists,
 * set column default visibility, and flag the filter as dirty in the view session.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.CrossReport;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Util
{
	public static class FilterSchemeUtil
	{
		public static List<FilterScheme> GetSchemeList(List<FilterScheme> allSchemes, SchemeEntity currentScheme, bool bGetCustomDefaultScheme, bool enablePresetDefaultScheme)
		{
			// A default-named current scheme that is still in the list wins: every other
			// default-named scheme and the custom default are dropped.
			if (currentScheme != null && FilterSchemeUtil.IsDefaultScheme(currentScheme.Name) && allSchemes.Exists((FilterScheme p) => StringUtils.EqualsIgnoreCase(p.Id, currentScheme.SchemeID)))
			{
				allSchemes = (from p in allSchemes
					where (!p.SchemeName.Equals(SchemeEntity.DEFAULT_SCHEME_NAME_CUSTOM) && !FilterSchemeUtil.IsDefaultScheme(p.SchemeName)) || StringUtils.EqualsIgnoreCase(p.Id, currentScheme.SchemeID)
					select p).ToList<FilterScheme>();
			}
			else
			{
				FilterScheme defScheme = null;
				// In preset mode the first name match is taken in this order: custom default,
				// enterprise preset, then preset.
				if (enablePresetDefaultScheme)
				{
					defScheme = allSchemes.FirstOrDefault((FilterScheme p) => StringUtils.EqualsIgnoreCase(p.SchemeName, SchemeEntity.DEFAULT_SCHEME_NAME_CUSTOM));
					if (defScheme == null)
					{
						defScheme = allSchemes.FirstOrDefault((FilterScheme p) => StringUtils.EqualsIgnoreCase(p.SchemeName, SchemeEntity.DEFAULT_SCHEME_NAME_PRESET_ENT));
					}
					if (defScheme == null)
					{
						defScheme = allSchemes.FirstOrDefault((FilterScheme p) => StringUtils.EqualsIgnoreCase(p.SchemeName, SchemeEntity.DEFAULT_SCHEME_NAME_PRESET));
					}
				}
				else if (bGetCustomDefaultScheme)
				{
					// This name match is an exact Equals, while the preset branch ignores case.
					defScheme = (from p in allSchemes
						where p.SchemeName.Equals(SchemeEntity.DEFAULT_SCHEME_NAME_CUSTOM)
						select p).FirstOrDefault<FilterScheme>();
				}
				// The plain default scheme is the fallback in every mode.
				if (defScheme == null)
				{
					defScheme = (from p in allSchemes
						where p.SchemeName.Equals(SchemeEntity.DEFAULT_SCHEME_NAME)
						select p).FirstOrDefault<FilterScheme>();
				}
				// With no default found, the list is returned unchanged and keeps all its
				// default-named entries.
				if (defScheme != null)
				{
					// Example: from {Default, Preset, CustomDefault, A} in preset mode,
					// CustomDefault is chosen and only CustomDefault and A remain.
					allSchemes = (from p in allSchemes
						where StringUtils.EqualsIgnoreCase(p.Id, defScheme.Id) || (!FilterSchemeUtil.IsDefaultScheme(p.SchemeName) && !StringUtils.EqualsIgnoreCase(p.SchemeName, SchemeEntity.DEFAULT_SCHEME_NAME_CUSTOM))
						select p).ToList<FilterScheme>();
				}
			}
			return allSchemes;
		}

		/// <summary>
		/// For list views the argument is replaced by the auto-save parameter, so it only takes
		/// effect for other views.
		/// </summary>
		public static List<FilterScheme> GetSchemeList(this IDynamicFormView view, List<FilterScheme> allSchemes, SchemeEntity currentScheme, bool enableCustomDefaultScheme = false)
		{
			if (view is IListView)
			{
				enableCustomDefaultScheme = ParameterUtils.GetIsAutoSaveDefaultScheme((IListView)view);
			}
			object obj = view.OpenParameter.GetCustomParameter("MyselfOnly");
			// Only the exact lowercase string "true" forces preset mode, whatever the view type.
			if (obj != null && obj.ToString() == "true")
			{
				return FilterSchemeUtil.GetSchemeList(allSchemes, currentScheme, enableCustomDefaultScheme, true);
			}
			return FilterSchemeUtil.GetSchemeList(allSchemes, currentScheme, enableCustomDefaultScheme, IsEnablePresetDefaultScheme(view));
		}

		public static bool IsDefaultScheme(string schemeName)
		{
			return StringUtils.EqualsIgnoreCase(schemeName, SchemeEntity.DEFAULT_SCHEME_NAME) || StringUtils.EqualsIgnoreCase(schemeName, SchemeEntity.DEFAULT_SCHEME_NAME_PRESET) || StringUtils.EqualsIgnoreCase(schemeName, SchemeEntity.DEFAULT_SCHEME_NAME_PRESET_ENT);
		}

		public static bool IsEnablePresetDefaultScheme(this IDynamicFormView view)
		{
			if (view != null && view is IListView)
			{
				IListView listView = (IListView)view;
				// List types 1 and 2 turn preset defaults on; other list types go on to the
				// report-view check.
				if (listView.OpenParameter.ListType == 1 || listView.OpenParameter.ListType == 2)
				{
					return true;
				}
			}
			return view != null && (view is ISysReportView || view is ICrossReportView || view is ISQLReportView);
		}

		public static bool IsNormalBillList(this IDynamicFormView view)
		{
			if (view != null && view is IListView)
			{
				IListView listView = (IListView)view;
				// Only forms of element type 100 or 400 qualify, and then only for list type 1
				// with EnableCustomDefaultScheme equal to "true" in any case.
				if (listView.BillBusinessInfo.GetForm().ElementType != 100 && listView.BillBusinessInfo.GetForm().ElementType != 400)
				{
					return false;
				}
				if (listView.OpenParameter == null)
				{
					return false;
				}
				object customParameter = listView.OpenParameter.GetCustomParameter("EnableCustomDefaultScheme");
				if (listView.OpenParameter.ListType == 1 && customParameter != null && StringUtils.EqualsIgnoreCase(customParameter.ToString(), "true"))
				{
					return true;
				}
			}
			return false;
		}

		public static void SetColumnDefaultVisible(this ColumnField columnfield, string[] keyList)
		{
			// The key is uppercased before lookup, so keyList entries must be uppercase to match;
			// a flex sub-field is also hidden when its parent key is listed.
			if (keyList != null && keyList.Contains(columnfield.Key.ToUpperInvariant()))
			{
				columnfield.DefaultVisible = false;
				return;
			}
			if (keyList != null && columnfield.IsFlexSubField && keyList.Contains(columnfield.FlexParentFieldKey.ToUpperInvariant()))
			{
				columnfield.DefaultVisible = false;
				return;
			}
			columnfield.DefaultVisible = true;
		}

		public static void SetFilterDirty(this IDynamicFormView view)
		{
			view.Session["FilterDirty"] = true;
		}
	}
}
