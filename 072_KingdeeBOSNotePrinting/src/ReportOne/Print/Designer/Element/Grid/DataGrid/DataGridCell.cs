/*
 * A data grid cell for the print designer that starts from the default style attributes and acts
 * as a container for child report objects, which are kept in a list created on first use. Its
 * insets come from the style's left and top padding in lom units and are converted to pixels when
 * the inset rectangle is built. A formula dropped on the cell becomes its Text value, but only
 * while the cell has no children. The delete key and the clear-content prompt both look at the
 * current cell value. Each cell also keeps its own divide-character count and divide model.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.FormulaTree;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid
{
    public class DataGridCell : AbstractDataGridCell, IContainer, IRequestFill, IPropertyUnsupported, IKeyboardOperate, IDragFormula, ICellValueSupported, ICurrencySupport, IDivideCharacterSupport
    {
        /// <summary>
        /// Created on the first getChildren call; getChildrenCount returns 0 while it is still
        /// null, so counting never allocates the list.
        /// </summary>
        private ArrayList _children;

        public DataGridCell()
        {
            // Every new cell starts from the shared default style attributes before any property
            // panel changes them.
            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes defaultSA = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getDefaultSA();
            SetStyleAttribute(defaultSA);
        }

        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            // A cell in a CustomDataGrid gets every panel except DGridCell; any other composite,
            // null included, gets all five panels.
            if (co is CustomGrid.CustomDataGrid)
            {
                return new string[]{                                      
                                      R1PrintPropertyPanelProvider.TextFormat,
                                      R1PrintPropertyPanelProvider.Style,
                                      R1PrintPropertyPanelProvider.Border,
                                      R1PrintPropertyPanelProvider.ElementCommon
                                  };
            }
            else
            {
                return new string[]{
                                       R1PrintPropertyPanelProvider.DGridCell,
                                       R1PrintPropertyPanelProvider.TextFormat,
                                      R1PrintPropertyPanelProvider.Style,
                                      R1PrintPropertyPanelProvider.Border,
                                      R1PrintPropertyPanelProvider.ElementCommon
                                  };
            }
        }

        /// <summary>
        /// layoutParm is ignored, and children are appended in call order; ArrayList.Add accepts
        /// the same child more than once.
        /// </summary>
        public void addChild(IReportObject child, String layoutParm)
        {
            getChildren().Add(child);
        }

        /// <summary>
        /// Children are accepted at any point in the cell.
        /// </summary>
        public bool isCanAddChild(Point ptAtThis)
        {
            return true;
        }

        public int getChildrenCount()
        {
            if (_children == null)
            {
                return 0;
            }
            return _children.Count;
        }

        public System.Collections.IList getChildren()
        {
            if (_children == null)
                _children = new System.Collections.ArrayList();
            return _children;
        }

        public void removeChild(IReportObject child)
        {
            // ArrayList.Remove drops only the first matching entry and does nothing if the child
            // is not in the list.
            getChildren().Remove(child);
        }

        /// <summary>
        /// Returns the style's left padding in lom units, or 0 when the cell has no style;
        /// getInsetRect converts the value to pixels.
        /// </summary>
        public int getInsetsXLom()
        {
            Style style = GetStyle();
            if (style != null)
                return style.getPadding().getLeft();
            else return 0;
        }

        public int getInsetsYLom()
        {
            Style style = GetStyle();
            if (style != null)
                return style.getPadding().getTop();
            else return 0;
        }

        /// <summary>
        /// Returns 0 in every case, so the width of the rectangle built by getInsetRect comes from
        /// lom2Pixel(0).
        /// </summary>
        [Obsolete("Don't use Old method, use getInsetsWidthLom(cell)", false)]
        public int getInsetsWidthLom()
        {
            return 0;
        }

        [Obsolete("Don't use Old method, use getInsetsHeightLom(cell)", false)]
        public int getInsetsHeightLom()
        {
            return 0;
        }

        /// <summary>
        /// Builds the inner rectangle in pixels from the padding. For example, a left padding of 20
        /// and a top padding of 10 give X = lom2Pixel(20) and Y = lom2Pixel(10), while width and
        /// height both come from lom2Pixel(0).
        /// </summary>
        public System.Drawing.Rectangle getInsetRect(String layoutParm)
        {

            return new System.Drawing.Rectangle(Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(getInsetsXLom()),
                Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(getInsetsYLom()),
                Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(getInsetsWidthLom()),
                Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(getInsetsHeightLom())
                );
        }

        /// <summary>
        /// Does nothing; children are not positioned here.
        /// </summary>
        public void layout()
        {
        }

        /// <summary>
        /// No layout parameter is produced, which fits addChild ignoring the one it receives.
        /// </summary>
        public String getLayoutParm(Point ptAtThis)
        {
            return null;
        }

        // 实现cell水平垂直
        public bool isInitHFill()
        {
            return true;
        }

        public bool isInitVFill()
        {
            return true;
        }

        public bool isHFillEditable()
        {
            return true;
        }

        public bool isVFillEditable()
        {
            return true;
        }

        /// <summary>
        /// Lists the element-common NoPrint key as the one unsupported property; each call builds a
        /// new list.
        /// </summary>
        public IList getUnsupportedPropertyKeys()
        {
            return new System.Collections.ArrayList { PanelElementCommon.NSP_NoPrint };
        }

        /// <summary>
        /// A non-null value is cleared and true is returned; an empty cell is left untouched and
        /// false is returned.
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
        /// A formula can be dropped only while the cell holds no child objects.
        /// </summary>
        public bool isFormulaCanDrop()
        {
            return getChildrenCount() == 0;
        }

        /// <summary>
        /// Decides whether to ask before clearing. A null value gives false, a Text value asks only
        /// when its text is non-empty, and any other value type always asks. The cast throws if the
        /// value is not an ICellValue.
        /// </summary>
        public bool isAskClearContent()
        {
            ICellValue cv = (ICellValue)getValue();
            if (cv == null)
            {
                return false;
            }
            else if (cv is ReportOne.Common.Element.Grid.CellValue.Text)
            {
                return !string.IsNullOrEmpty(((Text)cv).getText());
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Replaces the current value with a Text holding the formula in its marked form; the
        /// children are not touched.
        /// </summary>
        public void dropFormula(FormulaInfo info)
        {
            this.setValue(new Text(info.getFormulaWithMark()));
        }

        public virtual bool IsCurrencyColumnSupport()
        {
            return true;
        }

        /// <summary>
        /// Stays -1 until setDivideCharNums is called, and the getter returns it as stored.
        /// </summary>
        private int _divideChar = -1;
        public int GetDivideCharNums()
        {
            return _divideChar;
        }

        public void setDivideCharNums(int divideCharNums)
        {
            _divideChar = divideCharNums;
        }

        /// <summary>
        /// Created on the first getDivideModel call. setDivideModel may store null, and the next
        /// get then creates a new model.
        /// </summary>
        DivideModel _divideModel = null;
        
        public DivideModel getDivideModel()
        {
            if (_divideModel == null)
            {
                _divideModel = new DivideModel();
            }

            return _divideModel;
        }

        public void setDivideModel(DivideModel model)
        {
            _divideModel = model;
        }

        /// <summary>
        /// Fixed element type code reported for this cell class.
        /// </summary>
        public override int ElementType
        {
            get
            {
                return 6010;
            }
        }
    }
}
