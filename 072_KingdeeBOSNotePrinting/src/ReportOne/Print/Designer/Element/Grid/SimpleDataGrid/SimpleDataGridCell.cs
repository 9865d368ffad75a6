/*
 * Defines the cell of the simple data grid in the designer. A cell holds child report objects, a
 * cell value, or both, and the two interact: a formula can be dropped only into a cell with no
 * children, and dropping one replaces the value with a Text holding the formula. The style's
 * padding gives the inset origin, all fill flags are on and editable, and the cell supports
 * currency columns and character division, with a DivideModel created on first read.
 */
using System;
using System.Collections;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.FormulaTree;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid
{

    /// <summary> 
    /// 部件报表的表格单元
    /// </summary>
    public class SimpleDataGridCell : AbstractDataGridCell, IContainer, IRequestFill, IPropertyUnsupported, IKeyboardOperate, IDragFormula, ICellValueSupported
        , ICurrencySupport, IDivideCharacterSupport
    {
        /// <summary>
        /// Created on first call to getChildren; getChildrenCount reads it without creating it.
        /// </summary>
        private ArrayList _children;
        /// <summary>
        /// Stays -1 until setDivideCharNums stores a count.
        /// </summary>
        private int _divideChar = -1;
        private DivideModel _divideModel = null; // 分段样式

        public SimpleDataGridCell()
            : base()
        {
            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes sa = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getDefaultSA();
            SetStyleAttribute(sa);
        }

        public override string[] GetPropertyPanelKeys(ReportOne.Common.Model.IO.ICompositeObject co)
        {
            return new string[] { R1PrintPropertyPanelProvider.DGridCell, R1PrintPropertyPanelProvider.TextFormat, R1PrintPropertyPanelProvider.Style,
                R1PrintPropertyPanelProvider.Border, R1PrintPropertyPanelProvider.ElementCommon };
        }

        #region IContainer 成员

        public void addChild(IReportObject child, string layoutParm)
        {
            // layoutParm is ignored; children are appended in the order they are added, and
            // ArrayList lets the same object be added twice.
            getChildren().Add(child);
        }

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

        public IList getChildren()
        {
            if (_children == null)
            {
                _children = new ArrayList();
            }
            return _children;
        }

        public void removeChild(IReportObject child)
        {
            // ArrayList.Remove drops only the first matching entry and does nothing when the child
            // is absent.
            getChildren().Remove(child);
        }
        #endregion

        public int getInsetsXLom()
        {
            // Without a style the left inset is 0; padding is in lom units, which getInsetRect
            // converts to pixels.
            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style = GetStyle();
            if (style != null)
            {
                return style.getPadding().getLeft();
            }
            return 0;
        }

        public int getInsetsYLom()
        {
            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style = GetStyle();
            if (style != null)
            {
                return style.getPadding().getTop();
            }
            return 0;
        }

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

        public Rectangle getInsetRect(string layoutParm)
        {
            // Width and height come from getInsetsWidthLom and getInsetsHeightLom, which return 0,
            // so the rectangle carries only the left and top padding, converted from lom to
            // pixels.
            return new Rectangle(ReportOne.Common.Utils.Util.lom2Pixel(getInsetsXLom()), ReportOne.Common.Utils.Util.lom2Pixel(getInsetsYLom()),
                ReportOne.Common.Utils.Util.lom2Pixel(getInsetsWidthLom()),
                ReportOne.Common.Utils.Util.lom2Pixel(getInsetsHeightLom()));
        }

        public void layout()
        {
        }

        public string getLayoutParm(Point ptAtThis)
        {
            return null;
        }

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

        /*IPropertyUnsupported*/
        public IList getUnsupportedPropertyKeys()
        {
            // Builds a new list on each call holding only the no-print key, so the property panel
            // can leave that option out for this cell.
            return new ArrayList { PanelElementCommon.NSP_NoPrint };
        }

        public override int ElementType
        {
            get { return 6010; }
        }

        /*IKeyboardOperate*/
        public bool keyboardDeletePressed()
        {
            // Returns true only when there was a value to clear, so the caller can tell whether
            // the delete key did anything.
            if (getValue() != null)
            {
                setValue(null);
                return true;
            }
            return false;
        }

        /*IDragFormula*/
        public bool isFormulaCanDrop()
        {
            // Formulas are accepted only by cells with no child objects.
            return getChildrenCount() == 0;
        }
        public bool isAskClearContent()
        {
            ICellValue cellValue = getValue();
            // No value, or a Text with empty content, gives false, so only real content prompts
            // the question; any value that is not a Text counts as content.
            if (cellValue == null)
            {
                return false;
            }
            if (cellValue is Text)
            {
                return !string.IsNullOrEmpty(((Text)cellValue).getText());
            }
            return true;
        }

        public void dropFormula(FormulaInfo info)
        {
            // Overwrites any previous value, of whatever type, with a Text built from the formula
            // with its mark.
            setValue(new Text(info.getFormulaWithMark()));
        }

        /// <summary>
        /// 部件报表添加自扩展列和货币列功能
        /// </summary>
        public virtual bool IsCurrencyColumnSupport()
        {
            // Virtual and always true here; subclasses may override it.
            return true;
        }

        public int GetDivideCharNums()
        {
            return _divideChar;
        }

        public void setDivideCharNums(int divideCharNums)
        {
            _divideChar = divideCharNums;
        }

        public DivideModel getDivideModel()
        {
            // Created on first read; setDivideModel can replace it, and after setting null the
            // next read creates a fresh one.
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
    }
}
