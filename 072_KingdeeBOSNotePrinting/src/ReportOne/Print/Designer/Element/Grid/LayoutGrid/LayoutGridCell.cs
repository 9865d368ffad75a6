/*
 * Holds a layout grid cell built around one optional cell value that the designer can change in
 * several ways. Pressing delete clears it, a dropped formula stores the formula text, the
 * double-click text editor writes through setEditedValue, and a dragged data field stores a
 * CellAloneField. The binding methods read the same value back and treat it as a bound source and
 * field only when its cell type code is 21. Next to the value, the cell keeps a divide-character
 * count that defaults to -1 and a DivideModel that is created lazily.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid
{
	/// <summary>
	/// Every interface implemented here reads or writes the single _value field, so a change made
	/// through one interface, such as a formula drop, is seen by all the others, such as binding or
	/// editing.
	/// </summary>
	public class LayoutGridCell : Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz.AbstractLayoutGridCell, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IPropertyUnsupported, Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core.IKeyboardOperate, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.FormulaTree.IDragFormula, ICellValueSupported, Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print.ICurrencySupport, Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print.IDivideCharacterSupport, Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBind, Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor.IDoubleClick
	{
		public LayoutGridCell()
		{
			// Applies the default style attributes as soon as the cell is constructed, so every
			// new cell has a style before one is assigned.
			SetStyleAttribute(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getDefaultSA());
		}

		/// <summary>
		/// Returns the panel keys in this array order: cell-specific panel first, then text format,
		/// style, border and common.
		/// </summary>
		public override System.String[] GetPropertyPanelKeys(Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO.ICompositeObject co)
		{
			return new System.String[]{Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.LGridCell, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.TextFormat, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.Style, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.Border, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.ElementCommon};
		}

		public override int ElementType
		{
			get
			{
				return 6006;
			}

		}

		/// <summary>
		/// Marks NSP_NoPrint as the one property key a cell does not support.
		/// </summary>
		public System.Collections.IList getUnsupportedPropertyKeys()
		{
			return new System.Collections.ArrayList{Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.PanelElementCommon.NSP_NoPrint};
		}

		public void setValue(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.ICellValue value)
		{
			_value = value;
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.ICellValue getValue()
		{
			return _value;
		}

		/// <summary>
		/// Returns true only when a value was actually removed. On an empty cell it returns false
		/// and changes nothing.
		/// </summary>
		public bool keyboardDeletePressed()
		{
			if (getValue() != null)
			{
				setValue(null);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Overwrites whatever the cell held, including a bound CellAloneField, with a Text value
		/// built from info.getFormulaWithMark().
		/// </summary>
		public void dropFormula(Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.FormulaTree.FormulaInfo info)
		{
			setValue(new Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.Text(info.getFormulaWithMark()));
		}

		/// <summary>
		/// Tells whether clearing would lose content. Null gives false, a Text value gives true
		/// only for non-empty text (Text with "" gives false), and any other kind of value gives
		/// true.
		/// </summary>
		public bool isAskClearContent()
		{
			Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.ICellValue cv = getValue();
			if (cv == null)
			{
				return false;
			}
			else if (cv is Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.Text)
			{
				return !string.IsNullOrEmpty(((Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.Text)cv).getText());
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// A formula may be dropped only on a cell that has no child elements.
		/// </summary>
		public bool isFormulaCanDrop()
		{
			return getChildrenCount() == 0;
		}

		/// <summary>
		/// Builds a new text editor on every call, seeded with the value's ToString() (null for an
		/// empty cell) and bound to this cell.
		/// </summary>
		public virtual Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor.IDoubleClickEditor getEditor()
		{
			Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor.IDoubleClickEditor editor = Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor.TextEditor.createInstance();
			editor.setValue(getValue() == null ? null : getValue().ToString());
			editor.setBindObject(this);
			return editor;
		}

		public virtual System.Drawing.Rectangle getEditorBound()
		{
			return System.Drawing.Rectangle.Empty;
		}

		/// <summary>
		/// Editing is allowed on an empty cell or when the value's cell type code is 1. Any other
		/// kind of value, such as a code-21 bound field, is refused.
		/// </summary>
		public virtual bool isCanEdit()
		{
			return getValue() == null || getValue().getCellType() == 1;
		}

		public virtual void setEditedValue(System.Object value)
		{
			// The argument is cast to String, so a non-string value throws InvalidCastException.
			// Both null and "" count as empty.
			bool isNull = string.IsNullOrEmpty((System.String)value);
			// An empty edit on an already empty cell writes nothing. Otherwise empty text clears
			// the value and other text replaces it: "abc" stores Text("abc"), and "" on a cell
			// holding Text("abc") sets null.
			if ((getValue() != null || !isNull))
			{
				setValue(isNull ? null : new Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.Text(value.ToString()));
			}
		}

		public virtual bool IsCurrencyColumnSupport()
		{
			return true;
		}

		/// <summary>
		/// Returns -1 until setDivideCharNums stores another count.
		/// </summary>
		public int GetDivideCharNums()
		{
			return _divideChar;
		}

		public void setDivideCharNums(int divideCharNums)
		{
			_divideChar = divideCharNums;
		}

		/// <summary>
		/// Accepts every dragged field, whatever the arguments.
		/// </summary>
		public virtual bool IsDraggedCanBind(object mc, Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field mf, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement subElement)
		{
			return true;
		}

		public virtual void BindDraggedData(System.String dsName, Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field mf, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement subElement, System.Windows.Forms.Control ctrl, System.String promptTitle, System.Object mouseEvent)
		{
			// Replaces the current value with a CellAloneField made from the data-source name and
			// field, which is the value that GetDataSource and GetBindField later recognise by
			// code 21.
			setValue(Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid.CellValue.CellAloneField.create(dsName, mf));
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBindDataSource GetDataSource()
		{
			Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.ICellValue value = getValue();
			// A code-21 value is returned cast to CellAloneField. In every other case, including
			// an empty cell, a new R1PrintBindDataSource is returned on each call, so this method
			// never returns null.
			if (value != null && value.getCellType() == 21)
			{
				return (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid.CellValue.CellAloneField)value;
			}
			else
			{
				return new Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data.R1PrintBindDataSource();
			}
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBindField GetBindField()
		{
			Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.ICellValue value = getValue();
			// Uses the same code-21 test as GetDataSource, but returns null instead of a new
			// object when the test fails.
			if (value != null && value.getCellType() == 21)
			{
				return (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid.CellValue.CellAloneField)value;
			}
			else
			{
				return null;
			}
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBindField GetDisplayField()
		{
			return null;
		}

		public void UpdateFieldInfo(Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IR1DataManager dm)
		{
			Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.ICellValue value = getValue();
			if (value != null && value.getCellType() == 21)
			{
				Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid.CellValue.CellAloneField field = (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid.CellValue.CellAloneField)value;
				string ds = field.GetDs();
			}
		}

		/// <summary>
		/// Null means the cell is empty. This is the only store for the cell's content.
		/// </summary>
		private Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.ICellValue _value = null;

		private int _divideChar = -1;

		private Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print.DivideModel _divideModel = null;

		/// <summary>
		/// Creates a DivideModel on the first request and again after setDivideModel(null), so this
		/// getter never returns null.
		/// </summary>
		public Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print.DivideModel getDivideModel()
		{
			if (_divideModel == null)
			{
				_divideModel = new Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print.DivideModel();
			}

			return _divideModel;
		}

		public void setDivideModel(Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print.DivideModel model)
		{
			_divideModel = model;
		}
	}
}
