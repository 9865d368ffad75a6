/*
 * Holds the children of a loop area as a list and stores its own width and height, which stay -1
 * until the owning LoopArea seeds them. It does no layout itself. Its insets start at the origin
 * and span its full size, and LoopArea.layoutAllSubContainer uses those sizes to stretch
 * fill-flagged children. Dropping a child in is allowed only while no cell value is assigned.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop {
    public class LoopContainer : AbstractElement, IContainer, ICellValueSupported, IRequestFill {
        private ArrayList _children;
        /// <summary>
        /// -1 marks an unsized container; LoopArea tests for values below zero to decide whether to
        /// seed a size or only clamp it.
        /// </summary>
        private int _widthLom = -1;
        private int _heightLom = -1;

        
        public ICellValue getValue() {
            return _cellValue;
        }

        public void setValue(ICellValue value) {
            _cellValue = value;
        }

        public int getHeightLom() {
            return _heightLom;
        }

        public void setHeightLom(int height) {
            _heightLom = height;
        }

        public int getWidthLom() {
            return _widthLom;
        }

        public void setWidthLom(int width) {
            _widthLom = width;
        }
        private ICellValue _cellValue;

        public override string GetIdPrefix() {
            return "dynamicUnit";
        }


        public override string GetTypePrompt() {
            return ResManager.LoadKDString("动态单元", "002024030006847", SubSystemType.COSMIC);
        }

        public override string[] GetPropertyPanelKeys(ICompositeObject co) {
            return new string[0];
        }

        public IPropertyPanel getExtendPropertyPanel(string key) {
            return null;
        }

        /// <summary>
        /// layoutParm is ignored, and the same child can be added twice because the list does not
        /// check for duplicates.
        /// </summary>
        public void addChild(IReportObject child, string layoutParm) {
            getChildren().Add(child);
        }

        /// <summary>
        /// The drop point is ignored; assigning a cell value blocks every new child.
        /// </summary>
        public bool isCanAddChild(Point ptAtThis) {
            return getValue() == null;
        }

        /// <summary>
        /// Creates the list on first use, so callers can add to it directly.
        /// </summary>
        public IList getChildren() {
            if (_children == null) {
                _children = new ArrayList();
            }
            return _children;
        }

        /// <summary>
        /// Counts without creating the list, so a container that never had children reports 0.
        /// </summary>
        public int getChildrenCount() {
            if (_children == null) {
                return 0;
            }
            return _children.Count;
        }

        /// <summary>
        /// Removes only the first matching occurrence.
        /// </summary>
        public void removeChild(IReportObject child) {
            getChildren().Remove(child);
        }

        /// <summary>
        /// Intentionally empty: child positions are set by the owning LoopArea.
        /// </summary>
        public void layout() {
        }

        public string getLayoutParm(Point ptAtThis) {
            return null;
        }

        /// <summary>
        /// Converts the lom insets to pixels. With zero offsets, this is the container's full area
        /// at (0,0).
        /// </summary>
        public Rectangle getInsetRect(string layoutParm) {
            Rectangle r = new Rectangle(ReportOne.Common.Utils.Util.lom2Pixel(getInsetsXLom()), ReportOne.Common.Utils.Util.lom2Pixel(getInsetsYLom()),
                    ReportOne.Common.Utils.Util.lom2Pixel(getInsetsWidthLom()), ReportOne.Common.Utils.Util.lom2Pixel(getInsetsHeightLom()));

            return r;
        }

        public int getInsetsXLom() {
            return 0;
        }

        public int getInsetsYLom() {
            return 0;
        }

        /// <summary>
        /// The inset size equals the full size, so fill-flagged children take the whole container,
        /// with no margin.
        /// </summary>
        public int getInsetsHeightLom() {
            return getHeightLom();
        }

        public int getInsetsWidthLom() {
            return getWidthLom();
        }

        /// <summary>
        /// New children fill both directions by default, and both fill flags stay editable.
        /// </summary>
        public bool isInitHFill() {
            return true;
        }

        public bool isInitVFill() {
            return true;
        }

        public bool isHFillEditable() {
            return true;
        }

        public bool isVFillEditable() {
            return true;
        }
        public override int ElementType {
            get {
                return 6011;
            }
        }
    }
}
