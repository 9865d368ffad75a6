/*
 * Maps control appearance types to the control classes that wrap them, and builds a control
 * instance for a given appearance. A static table is filled once. Directly referenced types go in
 * first, then mobile types resolved by assembly-qualified name, skipping any pair where either
 * name fails to resolve. CreateWebControl picks the appearance type, or for a proxy field the type
 * of its control field. It looks that type up, climbing base types until an entry is found, and
 * instantiates the match. RepalceControlType lets callers overwrite an entry after the table is
 * built.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class ControlFactory
	{
	    /// <summary>
	    /// Runs once before ControlFactory is first used. Every registration uses Dictionary.Add,
	    /// which throws ArgumentException on a repeated key. An exception here makes later access
	    /// to the class throw TypeInitializationException, so changing an existing key's control
	    /// goes through RepalceControlType instead.
	    /// </summary>
	    static ControlFactory()
		{
			// Entry for the root appearance type. Because lookup climbs base types, any appearance
			// derived from ControlAppearance without a closer entry falls back to the plain
			// Control wrapper.
			ControlFactory._controlType.Add(typeof(ControlAppearance), typeof(Control));
			ControlFactory._controlType.Add(typeof(PanelAppearance), typeof(Panel));
			ControlFactory._controlType.Add(typeof(ContainerAppearance), typeof(Container));
			ControlFactory._controlType.Add(typeof(ButtonAppearance), typeof(Button));
			ControlFactory._controlType.Add(typeof(FieldAppearance), typeof(FieldEditor));
			ControlFactory._controlType.Add(typeof(ComboFieldAppearance), typeof(ComboFieldEditor));
			ControlFactory._controlType.Add(typeof(PrivateComboFieldAppearance), typeof(PrivateComboFieldEditor));
			ControlFactory._controlType.Add(typeof(DecimalFieldAppearance), typeof(DecimalFieldEditor));
			ControlFactory._controlType.Add(typeof(TabControlAppearance), typeof(TabControl));
			ControlFactory._controlType.Add(typeof(TreeViewAppearance), typeof(TreeView));
			ControlFactory._controlType.Add(typeof(ListViewAppearance), typeof(ListView));
			// Several appearance types share one control class, which is allowed because only keys
			// must be unique.
			ControlFactory._controlType.Add(typeof(TreeEntryEntityAppearance), typeof(TreeEntryGrid));
			ControlFactory._controlType.Add(typeof(EntryEntityAppearance), typeof(TreeEntryGrid));
			ControlFactory._controlType.Add(typeof(GanttChartEntityAppearance), typeof(EntryGanttGrid));
			ControlFactory._controlType.Add(typeof(FilterGridAppearance), typeof(FilterGrid));
			ControlFactory._controlType.Add(typeof(EntitySelectAppearance), typeof(EntitySelect));
			ControlFactory._controlType.Add(typeof(SortAppearance), typeof(SortSet));
			ControlFactory._controlType.Add(typeof(FilterSummaryAppearance), typeof(SummarySet));
			ControlFactory._controlType.Add(typeof(FieldShowHideAppearance), typeof(FieldShowHide));
			ControlFactory._controlType.Add(typeof(StatusFilterAppearance), typeof(StatusFilter));
			ControlFactory._controlType.Add(typeof(LargeTextEditAppearance), typeof(LargeTextEditor));
			ControlFactory._controlType.Add(typeof(SplitContainerAppearance), typeof(SplitContainer));
			ControlFactory._controlType.Add(typeof(NaviBarAppearance), typeof(NaviBar));
			ControlFactory._controlType.Add(typeof(WorkflowChartPanelAppearance), typeof(WorkflowChart));
			ControlFactory._controlType.Add(typeof(WorkflowDynamicTextAppearance), typeof(WorkflowDynamicText));
			ControlFactory._controlType.Add(typeof(ExpressionFieldAppearance), typeof(ExpressionEditor));
			ControlFactory._controlType.Add(typeof(QkFilterFieldPanelAppearance), typeof(QuickFilter));
			ControlFactory._controlType.Add(typeof(FlowDesignerAppearance), typeof(FlowDesigner));
			ControlFactory._controlType.Add(typeof(ProgressBarAppearance), typeof(ProgressBar));
			ControlFactory._controlType.Add(typeof(CalendarAppearance), typeof(Calendar));
			ControlFactory._controlType.Add(typeof(TipButtonAppearance), typeof(TipButton));
			ControlFactory._controlType.Add(typeof(WizardTitleAppearance), typeof(WizardTitle));
			ControlFactory._controlType.Add(typeof(OrgChartPanelAppearance), typeof(OrgChart));
			ControlFactory._controlType.Add(typeof(SQLFilterPanelAppearance), typeof(SQLFilterGrid));
			ControlFactory._controlType.Add(typeof(SingleRowEntityAppearance), typeof(SingleEntryGrid));
			ControlFactory._controlType.Add(typeof(ProductsPanelAppearance), typeof(ProductsPanel));
			ControlFactory._controlType.Add(typeof(SearchMenuPanelAppearance), typeof(GroupSearchMenuPanel));
			ControlFactory._controlType.Add(typeof(ToolBarCtrlAppearance), typeof(ToolBarCtrl));
			ControlFactory._controlType.Add(typeof(MultiLangTextFieldAppearance), typeof(MultiLangFieldEditor));
			ControlFactory._controlType.Add(typeof(SerialPortAppearance), typeof(SerialPortControl));
			ControlFactory._controlType.Add(typeof(ChartContainerAppearance), typeof(ChartControlContainer));
			ControlFactory._controlType.Add(typeof(ChartAppearance), typeof(ChartControl));
			ControlFactory._controlType.Add(typeof(RichEditFieldAppearance), typeof(RichEdit));
			ControlFactory._controlType.Add(typeof(StatusTrackerAppearance), typeof(StatusTracker));
			ControlFactory._controlType.Add(typeof(ColPagerAppearance), typeof(ColPager));
			ControlFactory._controlType.Add(typeof(DoublePanelAppearance), typeof(DoublePanel));
			ControlFactory._controlType.Add(typeof(PropertyValueBarFieldAppearance), typeof(PropertyValueBar));
			ControlFactory._controlType.Add(typeof(SwitchBarAppearance), typeof(SwitchBar));
			ControlFactory._controlType.Add(typeof(IntegerFieldAppearance), typeof(IntegerFieldEditor));
			ControlFactory._controlType.Add(typeof(PictureScrollAppearance), typeof(PictureScroll));
			ControlFactory._controlType.Add(typeof(BatchFilterGridAppearance), typeof(BatchFilterGrid));
			ControlFactory._controlType.Add(typeof(LightAnalysisAppearance), typeof(LightAnalysisControl));
			ControlFactory._controlType.Add(typeof(TreeSubEntryEntityAppearance), typeof(TreeEntryGrid));
			// Mobile pairs go in last. A mobile name that resolves to a key already registered
			// above would make Add throw.
			ControlFactory.AddMobileControlTypes();
		}

		/// <summary>
		/// Sets the entry through the indexer, so it adds or overwrites without throwing on an
		/// existing key; a null metaType throws ArgumentNullException. The table is static, so the
		/// change affects every later CreateWebControl call. Replacing the ControlAppearance entry
		/// changes the fallback for all appearances without a closer entry.
		/// </summary>
		public static void RepalceControlType(Type metaType, Type controlType)
		{
			ControlFactory._controlType[metaType] = controlType;
		}

		/// <summary>
		/// Uses assembly-qualified names, so no compile-time reference to these types is needed. A
		/// pair whose types cannot be found at run time is left out.
		/// </summary>
		private static void AddMobileControlTypes()
		{
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.MetroViewAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.Metadata.ControlElement.MetroView,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.ListEditViewAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.Metadata.ControlElement.ListEditView,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.HistogramAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.Metadata.ControlElement.ChartView,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.PieChartAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.Metadata.ControlElement.ChartView,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.PointLineChartAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.Metadata.ControlElement.ChartView,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.RadarChartAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.Metadata.ControlElement.ChartView,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.MobileMapAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.PlugIn.ControlModel.MobileMap,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.WheelSelectorAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.PlugIn.ControlModel.WheelSelector,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.WheelDateAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.PlugIn.ControlModel.WheelDate,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.CalendarAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.PlugIn.ControlModel.CalendarView,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.HtmlViewAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.PlugIn.ControlModel.HtmlView,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.BarChartAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.PlugIn.ControlModel.BarChartView,Kingdee.BOS.Mobile");
            // These pairs key on appearance types from the Core assembly but map them to mobile
            // controls. When the mobile control type is not found, those appearances get no entry
            // here and resolve through their base types.
            ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Core.Metadata.ControlElement.FileUpdateAppearance,Kingdee.BOS.Core", "Kingdee.BOS.Mobile.PlugIn.ControlModel.FileUploadControl,Kingdee.BOS.Mobile");
            ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Core.Metadata.ControlElement.PictureAppearance,Kingdee.BOS.Core", "Kingdee.BOS.Mobile.PlugIn.ControlModel.ImageUploadControl,Kingdee.BOS.Mobile");
            ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.ControlElement.MobileListViewAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.PlugIn.ControlModel.MobileListViewControl,Kingdee.BOS.Mobile");
            ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.EnitiyElement.MobileListViewEntityAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.PlugIn.ControlModel.MobileListViewControl,Kingdee.BOS.Mobile");
            ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.EnitiyElement.MobileGridListEntityAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.PlugIn.ControlModel.MobileListViewControl,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Mobile.Metadata.EnitiyElement.MobileProxyEntryEntityAppearance,Kingdee.BOS.Mobile", "Kingdee.BOS.Mobile.PlugIn.ControlModel.MobileListViewControl,Kingdee.BOS.Mobile");
			ControlFactory.AddControlTypeByTypeName("Kingdee.BOS.Core.Metadata.ControlElement.ExpandableListViewAppearance,Kingdee.BOS.Core", "Kingdee.BOS.Mobile.PlugIn.ControlModel.MobileExpandableListView,Kingdee.BOS.Mobile");
        }

		/// <summary>
		/// Type.GetType(string) returns null when a type or its assembly is not found, so an
		/// unresolved name skips the pair without error. Both halves must resolve.
		/// </summary>
		private static void AddControlTypeByTypeName(string typeName1, string typeName2)
		{
			Type type = Type.GetType(typeName1);
			Type type2 = Type.GetType(typeName2);
			if (type != null && type2 != null)
			{
				ControlFactory._controlType.Add(type, type2);
			}
		}

		/// <summary>
		/// Returns a new control wrapper for the appearance. For an ordinary appearance a type is
		/// always found, because the walk reaches the ControlAppearance entry at the latest. A null
		/// ap throws NullReferenceException at GetType. Example: a class derived from
		/// DecimalFieldAppearance with no entry of its own climbs one level and yields a new
		/// DecimalFieldEditor.
		/// </summary>
		public static Control CreateWebControl(ControlAppearance ap)
		{
			Type type = null;
			// A proxy field gets the control for the appearance it delegates to, not for its own
			// type. A proxy without a control field throws KDException with the code
			// NotSetControlField and the proxy's key in the message.
			if (ap is ProxyFieldAppearance)
			{
				if (((ProxyFieldAppearance)ap).ControlFieldAppearance != null)
				{
					type = ControlFactory.GetControlType(((ProxyFieldAppearance)ap).ControlFieldAppearance.GetType(), 1);
				}
				else
				{
					throw new KDException("NotSetControlField", string.Format(ResManager.LoadKDString("代理字段{0}未设置控制字段", "002024030016621", SubSystemType.BOS, new object[0]), ap.Key));
				}
			}
			else
			{
				type = ControlFactory.GetControlType(ap.GetType(), 1);
			}
			Control result = null;
			if (type != null)
			{
				// Activator.CreateInstance needs a public parameterless constructor on the mapped
				// class. The cast throws InvalidCastException if a replaced mapping points at a
				// type not derived from Control.
				result = (Control)Activator.CreateInstance(type);
			}
			return result;
		}

		/// <summary>
		/// Looks up the exact type first and, on a miss, recurses on its base type, so the nearest
		/// registered ancestor wins. depth counts the levels and is passed by ref, with a limit of
		/// 1000, to RecursionLimitUtils.Run.
		/// </summary>
		private static Type GetControlType(Type aptype, int depth =1)
		{
		    // Ends the climb past object, whose BaseType is null, and makes an unmatched chain
		    // return null.
		    if (aptype == null) return null;
			Type result;
			if (!ControlFactory._controlType.TryGetValue(aptype, out result))
			{
			    Type baseType = aptype.BaseType;
			    // Example: a type three levels below ControlAppearance, with no entries on the
			    // levels in between, misses three times. The fourth call then finds the Control
			    // entry.
			    return RecursionLimitUtils.Run<Type>(ref depth,1000,  () =>
			    {
			        return ControlFactory.GetControlType(baseType,depth);
			    });
			}
			return result;
		}

		/// <summary>
		/// Keyed by appearance type and valued by control type. Static field initializers run
		/// before the static constructor body, so the table exists when registration starts even
		/// though it is declared below. It is shared by all callers and never cleared.
		/// </summary>
		private static Dictionary<Type, Type> _controlType = new Dictionary<Type, Type>();
	}
}
