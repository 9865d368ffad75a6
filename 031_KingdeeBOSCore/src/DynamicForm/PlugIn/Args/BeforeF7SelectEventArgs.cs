/*
 * Event data for a field's selection step. It carries the form, field key, row and base-data
 * field, a list filter, display flags, a Cancel flag and a dictionary of custom parameters. Both
 * keyed constructors chain to the parameterless one. That constructor creates a fresh
 * ListRegularFilterParameter and turns on the used, approved, UI-cache and button-click flags,
 * while Cancel starts false.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.FieldElement;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	public class BeforeF7SelectEventArgs
	{
		public IRegularFilterParameter ListFilterParameter
		{
			get;
			private set;
		}

		public bool Cancel
		{
			get;
			set;
		}

		public bool EnableUICache
		{
			get;
			set;
		}

		public Field BaseDataField
		{
			get;
			set;
		}

		public string FormId
		{
			get;
			set;
		}

		public string FieldKey
		{
			get;
			set;
		}

		public int Row
		{
			get;
			set;
		}

		public bool IsShowUsed
		{
			get;
			set;
		}

		public bool IsShowApproved
		{
			get;
			set;
		}

		public bool IsButtonClick
		{
			get;
			set;
		}

		public string PermissionFormId
		{
			get;
			set;
		}

		public Dictionary<string, object> CustomParams
		{
			get
			{
				// Returns the live dictionary, so writes through it have the same effect as
				// SetCustomParameter.
				return this.customParams;
			}
		}

		/// <summary>
		/// Remove then Add makes a repeated key overwrite the old value instead of throwing. A null
		/// key throws ArgumentNullException from ContainsKey.
		/// </summary>
		public void SetCustomParameter(string key, object value)
		{
			if (this.customParams.ContainsKey(key))
			{
				this.customParams.Remove(key);
			}
			this.customParams.Add(key, value);
		}

		/// <summary>
		/// Initialized at declaration, so it exists before any constructor body runs and is never
		/// null.
		/// </summary>
		private Dictionary<string, object> customParams = new Dictionary<string, object>();

		public DynamicFormShowParameter DynamicFormShowParameter { get; set; }
		public BeforeF7SelectEventArgs()
		{
			this.ListFilterParameter = new ListRegularFilterParameter();
			this.IsShowApproved = true;
			this.IsShowUsed = true;
			this.EnableUICache = true;
			this.IsButtonClick = true;
		}

		public BeforeF7SelectEventArgs(string formId, string fieldKey) : this()
		{
			this.FormId = formId;
			this.FieldKey = fieldKey;
			// Row is already 0 by default. This form leaves BaseDataField null.
			this.Row = 0;
		}

		public BeforeF7SelectEventArgs(string formId, string fieldKey, Field baseDataField, int row) : this()
		{
			this.FormId = formId;
			this.BaseDataField = baseDataField;
			this.FieldKey = fieldKey;
			this.Row = row;
		}
	}
}
