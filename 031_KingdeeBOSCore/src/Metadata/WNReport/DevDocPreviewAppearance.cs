/*
 * Describes a document-preview control for a form layout under a fixed element type. It tags the
 * generated client control with the "devdocpreview" xtype. For every client except the
 * dynamic-form one, it adds preview settings to the bind state, taken from the view when the view
 * is a report view.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.WNReport;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.WNReport
{
	[Serializable]
	public class DevDocPreviewAppearance : ControlAppearance
	{
		/// <summary>
		/// Overridden only to attach the DefaultValue; reads and writes go straight to the base.
		/// </summary>
		[SimpleProperty]
		[DefaultValue(80238)]
		public override int ElementType
		{
			get
			{
				return base.ElementType;
			}
			set
			{
				base.ElementType = value;
			}
		}

		public DevDocPreviewAppearance()
			: this("")
		{
		}

		public DevDocPreviewAppearance(string key)
			: base(key)
		{
			// Set explicitly so a new instance matches the declared DefaultValue.
			ElementType = 80238;
		}

		public override JSONObject CreateControl()
		{
			JSONObject control = base.CreateControl();
			control.Put("xtype", (object)"devdocpreview");
			return control;
		}

		public override JSONObject GetBindStateCore(IDynamicFormView view)
		{
			// Dynamic-form clients get the plain base state, with no preview settings.
			if (view.ClientType == ClientType.Dynamic_Form)
			{
				return base.GetBindStateCore(view);
			}
			JSONObject bindStateCore = base.GetBindStateCore(view);
			JSONObject docPreviewConfig = GetDocPreviewConfig(view);
			// If the view gives no config, the key is left out rather than sent as null.
			if (docPreviewConfig != null)
			{
				bindStateCore.Put("DocPreviewConfig", (object)docPreviewConfig);
			}
			return bindStateCore;
		}

		private JSONObject GetDocPreviewConfig(IDynamicFormView view)
		{
			// Views that are not report views have no preview settings, so null is returned and no
			// key is added.
			IWNReportView reportView = view as IWNReportView;
			if (reportView == null)
			{
				return null;
			}
			return reportView.GetDocPreviewConfig();
		}
	}
}
