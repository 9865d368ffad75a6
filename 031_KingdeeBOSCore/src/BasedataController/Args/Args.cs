/*
 * Event-argument classes that carry context into base data controller hooks: binding a value to a
 * control, building core filters by id or by number, formatting a child value, choosing a decimal
 * scale, collecting select fields, and updating the view. Each constructor stores the values it is
 * given, and the classes with public setters let a handler write results back for the caller to
 * read. The id and number filter classes extend BuildCoreFilterArgs and pass the model, field and
 * active row to its constructor.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.BasedataController.Args
{
	public class BindValueArgs:EventArgs
	{
		public DynamicObject RowData { get; private set; }

		public DynamicObject BaseDataValue { get; private set; }

		public IDynamicFormView View { get; private set; }

		public JSONObject BindObject { get; private set; }

		public FieldAppearance FieldAppearance { get; private set; }

		public int Row { get; private set; }


		/// <summary>
		/// The view, row index and row data come from the control's bind arguments, while the JSON
		/// bind object and the resolved base data value are passed separately; all setters are
		/// private, so the object cannot change after construction.
		/// </summary>
		public BindValueArgs(ControlBindValueArgs args,FieldAppearance fieldAppearance,JSONObject bindObject,DynamicObject basedatavalueObject)
		{
			View = args.View;
			FieldAppearance = fieldAppearance;
			Row = args.RowIndex;
			RowData = args.RowData;
			BindObject = bindObject;
			BaseDataValue = basedatavalueObject;
		}
	}

	public class BuildCoreFilterWithIdArgs : BuildCoreFilterArgs
	{
		public BuildCoreFilterWithIdArgs(IDynamicFormModel model, BaseDataField field, object id, DynamicObject activeRow)
			: base(model, field, activeRow)
		{
			// Id is stored as the object it was given; ItemClassController writes it unquoted into
			// a primary key equality filter.
			Id = id;
		}

		public object Id { get; set; }
	}

	public class BuildCoreFilterWithNumberArgs : BuildCoreFilterArgs
	{
		public BuildCoreFilterWithNumberArgs(IDynamicFormModel model, BaseDataField field, string number, DynamicObject activeRow)
			: base(model, field, activeRow)
		{
			// Number may be null; ItemClassController turns null into an empty string and doubles
			// single quotes before it builds the filter.
			Number = number;
		}

		public string Number { get; set; }
	}

	public class FormatChildValueArgs
	{
		public Field ChildField { get; private set; }

		public DynamicObject DataObject { get; private set; }

		public BusinessInfo BusinessInfo { get; private set; }

		/// <summary>
		/// Value and DataEntity have public setters so a handler can replace them; the constructor
		/// sets Value but not DataEntity, which stays null until a handler assigns it.
		/// </summary>
		public object Value { get; set; }

		public DynamicObject DataEntity { get; set; }

		public FormatChildValueArgs(BusinessInfo businessInfo, DynamicObject dataObject, Field childField, object value)
		{
			BusinessInfo = businessInfo;
			DataObject = dataObject;
			ChildField = childField;
			Value = value;
		}
	}

	public class GetScaleArgs : EventArgs
	{
		public GetScaleArgs(IDynamicFormView view, BaseDataField baseDataField, DecimalField decimalField, int row)
		{
			View = view;
			BaseDataField = baseDataField;
			Row = row;
			DecimalField = decimalField;
			// Scale starts at -1 instead of the default 0, and a handler writes the scale it
			// chooses into this property.
			Scale = -1;
		}

		public IDynamicFormView View { get; set; }

		public BaseDataField BaseDataField { get; set; }

		public DecimalField DecimalField { get; private set; }

		public int Row { get; set; }

		public short Scale { get; set; }
	}

	public class GetSelectFieldsArgs : EventArgs
	{
		public GetSelectFieldsArgs(List<SelectField> selectFields, BaseDataField field, QueryInfo queryInfo, EntityTable entityTable)
		{
			// The caller's list reference is stored, not a copy, so anything a handler adds to
			// SelectFields also appears in the list the caller passed in.
			SelectFields = selectFields;
			Field = field;
			QueryInfo = queryInfo;
			EntityTable = entityTable;
		}

		public List<SelectField> SelectFields { get; set; }

		public BaseDataField Field { get; set; }

		public QueryInfo QueryInfo { get; set; }

		public EntityTable EntityTable { get; set; }
	}

	public class UpdateViewArgs : EventArgs
	{
		public UpdateViewArgs(IDynamicFormView view, FieldAppearance fieldAppearance, int row, object oldValue)
		{
			View = view;
			FieldAppearance = fieldAppearance;
			Row = row;
			OldValue = oldValue;
		}

		/// <summary>
		/// The constructor sets neither IsBindValue nor UpdateField, so they stay false and null
		/// until a caller assigns them.
		/// </summary>
		public bool IsBindValue { get; set; }

		public IDynamicFormView View { get; set; }

		public FieldAppearance FieldAppearance { get; set; }

		public DecimalField UpdateField { get; set; }

		public int Row { get; set; }

		public object OldValue { get; set; }
	}
}
