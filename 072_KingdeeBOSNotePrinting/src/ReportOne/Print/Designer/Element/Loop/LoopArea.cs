/*
 * Models a designer element that owns a single LoopContainer as its only sub-element, so every
 * child placed in the area lives inside that container. Sizing the area seeds or clamps the
 * container's size, and afterAdjusted then runs layoutAllSubContainer so that fill-flagged
 * children stretch to the container's size. addChild and removeChild keep each child's parent path
 * set to [area, container]. The area also stores repeat, height, width and blank-row flags and a
 * lazily created TransposeDataModel. ActionControlBindData reports that model's fields against the
 * area's own data source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Selection;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop {
    public class LoopArea : AbstractReportObject, ICompositeContainer, ICompositeObject, IBind, IPropertyUnsupported {
        /// <summary>
        /// Starts with width and height of -1, which setWidthLom and setHeightLom read as "not yet
        /// sized".
        /// </summary>
        private LoopContainer _loopContainer = new LoopContainer();
        private BindDataSource _bindDs = new R1PrintBindDataSource();
        /// <summary>
        /// Repeat-horizontal defaults to on and the other three flags default to off; this class
        /// only stores them and exposes them through getters and setters.
        /// </summary>
        private bool _isRepeatHorizontal = true;
        private bool _isAdjustHeight = false;
        private bool _isUseOutWidth = false;
        private bool _blankRowStrategy = false;

        private TransposeDataModel _transposeModel = null;
        /// <summary>
        /// The first sizing gives an unsized container a third of the area's width; for example,
        /// width 900 gives 300. Later calls only shrink the container, and only when the area
        /// becomes narrower than it. For example, a new width of 200 clamps the container from 300
        /// to 200, while 1200 leaves it at 300.
        /// </summary>
        public override void setWidthLom(int width) {
            base.setWidthLom(width);
            if (_loopContainer.getWidthLom() < 0) {
                _loopContainer.setWidthLom(width / 3);
            } else if (width < _loopContainer.getWidthLom()) {
                _loopContainer.setWidthLom(width);
            }
        }

        /// <summary>
        /// For an unsized container, the area's current width picks the seed, so setting the width
        /// before the height changes the result. For example, width 1200 and height 300 give
        /// 1200/300 = 4, which is more than 3, so the container gets the full 300. Width 900 gives
        /// 3, which is not more than 3, so the container gets 100. An already sized container is
        /// only clamped down to a smaller area height.
        /// </summary>
        public override void setHeightLom(int height) {
            base.setHeightLom(height);
            if (_loopContainer.getHeightLom() < 0) {
                // Integer division, so a ratio of 3.9 truncates to 3 and falls to the height/3
                // branch.
                if (getWidthLom() / height > 3) {
                    _loopContainer.setHeightLom(height);
                } else {
                    _loopContainer.setHeightLom(height / 3);
                }
            } else if (height < _loopContainer.getHeightLom()) {
                _loopContainer.setHeightLom(height);
            }
        }

        public override string GetType() {
            return R1PrintConstant.Node_LoopArea;
        }


        public override string GetIdPrefix() {
            return "dynamicList";
        }


        public override string GetTypePrompt() {
            return ResManager.LoadKDString("动态列表", "002024030006739", SubSystemType.COSMIC);
        }


        public override string[] GetPropertyPanelKeys(ICompositeObject co) {
            return new String[] { R1PrintPropertyPanelProvider.LoopArea, R1PrintPropertyPanelProvider.Border,
                R1PrintPropertyPanelProvider.ReportObjectCommon};
        }

        public IPropertyPanel getExtendPropertyPanel(String key) {
            return null;
        }

        private IReportObjectRenderer _render;

        /// <summary>
        /// Builds one LoopAreaRenderer on first use and returns that same instance on every later
        /// call.
        /// </summary>
        protected override IReportObjectRenderer CreateRenderer() {
            if (_render == null) {
                _render = new LoopAreaRenderer();
            }
            return _render;
        }

        #region IR1PrintLoopArea
        public LoopContainer getLoopContainer() {
            return _loopContainer;
        }

        public IContainer[] getSubContainers() {
            return new IContainer[] { _loopContainer };
        }

        /// <summary>
        /// Only the owned container is accepted; any other container throws ArgumentException
        /// before anything changes.
        /// </summary>
        public void addChild(IContainer subElement, IReportObject child) {
            if (subElement != _loopContainer) {
                throw new ArgumentException("SubElement must be loop-Container it owned.");
            }
            _loopContainer.addChild(child, null);
            // The child is added first and then given the path [this, container], so later lookups
            // from the child resolve through this area.
            ElementPath ep = makeElementPath(_loopContainer);
            child.setParent(ep);
        }

        public void removeChild(IContainer subElement, IReportObject child) {
            if (subElement != _loopContainer) {
                throw new ArgumentException("SubElement must be loop-Container it owned.");
            }
            // The container removes the child, and the child's parent is then cleared, so a
            // removed child no longer points back into this area.
            _loopContainer.removeChild(child);
            child.setParent(null);
        }

        public int getSubContainerInsetsHeightLom(IContainer subElement) {
            return subElement.getInsetsHeightLom();
        }

        public int getSubContainerInsetsWidthLom(IContainer subElement) {
            return subElement.getInsetsWidthLom();
        }

        /// <summary>
        /// Horizontally filling children are moved to x 0 and given the container's full width;
        /// vertically filling children are moved to y 0 and given its full height. Each child then
        /// lays out its own contents.
        /// </summary>
        public void layoutAllSubContainer() {
            foreach (IReportObject ro in _loopContainer.getChildren()) {
                if (ro.isHorizontalFill()) {
                    ro.setXLom(0);
                    ro.setWidthLom(getSubContainerInsetsWidthLom(_loopContainer));
                }
                if (ro.isVerticalFill()) {
                    ro.setYLom(0);
                    ro.setHeightLom(getSubContainerInsetsHeightLom(_loopContainer));
                }
                // The IContainer case is checked first, so an object that is both kinds only gets
                // layout(), not layoutAllSubContainer.
                if (ro is IContainer) {
                    ((IContainer)ro).layout();
                } else {
                    if (ro is ICompositeContainer) {
                        ((ICompositeContainer)ro).layoutAllSubContainer();
                    }
                }
            }
        }

        public void applySubElementStyle(IElement ele, StyleAttributes sa) {
        }
        #endregion

        #region ICompositeObject
        public IElement[] getAllSubElements() {
            return new IElement[] { _loopContainer };
        }

        public IElement[] getSubSubElements(IElement ele) {
            return null;
        }

        public IElement[] getViewSubElements() {
            return getAllSubElements();
        }

        public Point getRelativePosition(IElement ele) {
            return new Point(0, 0);
        }

        /// <summary>
        /// The ele argument is ignored: the single sub-element always sits at the area's origin
        /// with the container's size converted from lom to pixels.
        /// </summary>
        public Rectangle getSubElementRectangle(IElement ele) {
            return new Rectangle(0, 0, ReportOne.Common.Utils.Util.lom2Pixel(_loopContainer.getWidthLom()),
                    ReportOne.Common.Utils.Util.lom2Pixel(_loopContainer.getHeightLom()));
        }

        /// <summary>
        /// The page point is shifted into area coordinates, then tested with strict bounds, so edge
        /// points count as outside. For example, an area at page (100,50) with a 200x80 px
        /// container maps (150,60) to (50,10), which is inside. It maps (100,60) to x 0, which is
        /// outside.
        /// </summary>
        public bool isPointInSubElement(IElement ele, Point ptAtPage) {
            Point pt = new Point(ptAtPage.X, ptAtPage.Y);
            Point ptPage = ContainerUtil.getPointAtPage(this);
            pt.Offset(-ptPage.X, -ptPage.Y);
            Rectangle r = getSubElementRectangle(ele);
            int maxX = r.X + r.Width;
            int maxY = r.Y + r.Height;
            return pt.X > r.X && pt.X < maxX && pt.Y > r.Y && pt.Y < maxY;
        }

        public bool isSubElementCanRemove(IElement ele) {
            return false;
        }

        public bool removeSubElement(IElement ele) {
            return false;
        }

        /// <summary>
        /// Only the owned container gets a path; any other element yields null.
        /// </summary>
        public ElementPath makeElementPath(IElement ele) {
            if (ele == _loopContainer) {
                return new ElementPath(new Object[] { this, ele });
            }
            return null;
        }
        #endregion

        public StyleAttributes mixSubElementStyle(IElement ele) {
            return ele.GetNotNullSA();
        }

        #region IDataGridUpdateStructureTree
        /// <summary>
        /// Always adds a node for the container under this area's node, but only fills in child
        /// nodes when the container holds at least one child.
        /// </summary>
        public virtual void updateStructureTree(Updater treeUpdater, TreeNode nodeSelf) {
            Node nodeLoopContainer = treeUpdater.CreateNode(_loopContainer, _loopContainer.GetTypePrompt());

            nodeSelf.Nodes.Add(nodeLoopContainer);
            if (_loopContainer.getChildrenCount() > 0) {
                treeUpdater.UpdateContainer(nodeLoopContainer, _loopContainer);
            }
        }
        #endregion

        /// <summary>
        /// Only when nothing is currently selected does this return the element being selected;
        /// otherwise it returns null.
        /// </summary>
        public ElementPath[] getSelection(ReportSelectionModel selectionModel, ElementPath epSelecting) {
            ElementPath selecting = selectionModel.getCurrent();

            if (selecting == null) {
                return new ElementPath[] { epSelecting };
            }
            return null;
        }

        public ElementPath getSelection(Point ptAtPage) {
            return null;
        }

        /// <summary>
        /// Passes a tolerance of 3 to the shared proximity check.
        /// </summary>
        private bool isNearEnough(int value, int target) {
            return ReportOne.Common.Utils.Util.isNearEnough(value, target, 3);
        }

        /// <summary>
        /// Re-runs the fill layout after the area is adjusted, so fill-flagged children follow the
        /// new container size.
        /// </summary>
        public override void afterAdjusted() {
            layoutAllSubContainer();
        }

        public virtual bool IsDraggedCanBind(Object mc, Field mf, IElement subElement) {
            return false;
        }

        public virtual void BindDraggedData(String dsName, Field mf, IElement subElement, Control ctrl, String promptTitle,
                    Object mouseEvent) {
        }

        public IBindDataSource GetDataSource() {
            return _bindDs;
        }

        public IBindField GetBindField() {
            return null;
        }

        public IBindField GetDisplayField() {
            return null;
        }

        /// <summary>
        /// Hides the no-print property from this element's property panels.
        /// </summary>
        public IList getUnsupportedPropertyKeys() {
            return new List<string>() { PanelElementCommon.NSP_NoPrint };
        }

        public void UpdateFieldInfo(IR1DataManager dm) {
        }

        public void setRepeatHorizontal(bool isHR) {
            _isRepeatHorizontal = isHR;
        }

        public bool isRepeatHorizontal() {
            return _isRepeatHorizontal;
        }

        public void setAdjustHeight(bool isAdjustHeight) {
            this._isAdjustHeight = isAdjustHeight;
        }

        public bool isAdjustHeight() {
            return _isAdjustHeight;
        }

        public void setUseOutWidth(bool isUseOutWidth) {
            this._isUseOutWidth = isUseOutWidth;
        }

        public bool isUseOutWidth() {
            return _isUseOutWidth;
        }

        public void setBlankRowStrategy(bool blankRowStrategy) {
            this._blankRowStrategy = blankRowStrategy;
        }

        public bool isBlankRowStrategy() {
            return _blankRowStrategy;
        }

        /// <summary>
        /// Created empty on first access, so callers never get null. Passing null to
        /// setTransposeModel makes the next call start a fresh empty model.
        /// </summary>
        public TransposeDataModel getTransposeModel() {
            if (_transposeModel == null) {
                _transposeModel = new TransposeDataModel();
            }

            return _transposeModel;
        }

        public void setTransposeModel(TransposeDataModel model) {
            _transposeModel = model;
        }

        public override int ElementType {
            get {
                return 6003;
            }
        }
        /// <summary>
        /// Created once on first use and bound to this area as its composite object.
        /// </summary>
        public ICompositeSelectionRenderer getInnerSelectionRenderer() {
            if (_innerSelectionRenderer == null) {
                _innerSelectionRenderer = new CustomSelectionRenderer();
                _innerSelectionRenderer.setCompositeObject(this);
            }
            return _innerSelectionRenderer;
        }
        private ICompositeSelectionRenderer _innerSelectionRenderer;

        /// <summary>
        /// Reports each non-null transpose field by name against the area's data source name, with
        /// true as the last argument. Nothing is reported when the field array is null or empty,
        /// and null entries are skipped.
        /// </summary>
        internal override void ActionControlBindData(IElement parent, Action<string, string, Field, bool> FieldAction)
        {
            TransposeDataModel transpose = getTransposeModel();
            Field[] rowFields = transpose.getTransposeFields();

            if(rowFields != null && rowFields.Length>0)
            {
                var ds = GetDataSource().GetDs();
                for (int i = 0; i < rowFields.Length; i++)
                {
                    var field = rowFields[i];
                    if (field == null) continue;
                    FieldAction(ds, field.Name, null, true);
                }
            }
        }
    }
}
