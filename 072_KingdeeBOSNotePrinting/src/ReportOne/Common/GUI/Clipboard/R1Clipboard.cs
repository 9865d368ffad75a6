/*
 * Cuts, copies and pastes report-designer selections for a page container. Copy takes a deep clone
 * of the current selection by writing it to XML and reading it back, and keeps that clone as the
 * clipboard content. Paste clones the clipboard again, checks every report object against the
 * currently selected container, and then adds them. If any object would overflow the container,
 * each overflowing object is moved to the origin and shrunk to fit. setCore must be called before
 * any other member, because every operation reads the selection and model through _core.
 */
#region Using directives

using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Xml;

using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.IO;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS;

#endregion

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Clipboard
{
    public class R1Clipboard : IR1Clipboard
    {
        /// <summary>
        /// Supplies the selection model, the document model, deletion and repaint for every
        /// operation.
        /// </summary>
        protected PageContainer _core;
        /// <summary>
        /// Clipboard content: null until a copy succeeds. Paste clones it instead of consuming it,
        /// so repeated pastes add independent objects.
        /// </summary>
        protected ReportSelectionModel _targets;

        public void setCore(PageContainer core)
        {
            _core = core;
        }

        /// <summary>
        /// Deep-copies a selection through an XML round trip, with the writer and reader sharing
        /// one transform chain built from the print configuration nodes. Upgrading is turned off
        /// for the read. On any exception the error is logged and null is returned, so callers must
        /// treat null as failure.
        /// </summary>
        protected ReportSelectionModel cloneModel(ReportSelectionModel sm)
        {
            try
            {
                IR1XmlWriter writer = new R1PrintXmlWriter();
                ArrayList transChain = ToolboxLoader.createXmlTransChain(R1PrintConfigReader.getNodes());
                writer.setXmlTransChain(transChain);
                XmlElement n = writer.selectionToXml(sm);
                IR1XmlReader reader = new R1PrintXmlReader();
                reader.SetUpgradable(false);
                reader.SetXmlTransChain(transChain);
                return reader.SelectionFromXml(n);
            }
            catch (Exception x)
            {
                Logger.Error(ResManager.LoadKDString("套打:", "002425030027237", SubSystemType.NotePrinting), ResManager.LoadKDString("选中模复制过程发生异常", "002024030027248", SubSystemType.NotePrinting), x);
                return null;
            }
        }

        public virtual bool isCanCut()
        {
            return isCanCopy();
        }

        /// <summary>
        /// The clone is taken before DeleteSelection, while the selected objects still exist. The
        /// result reports whether the copy succeeded, not whether the deletion did.
        /// </summary>
        public virtual bool cut()
        {
            if (!isCanCut()) return false;
            bool copyResult = copy();
            _core.DeleteSelection();
            return copyResult;
        }

        /// <summary>
        /// Every selected element must be a report object that is not a page. An empty selection
        /// passes, because the loop has nothing to reject.
        /// </summary>
        public virtual bool isCanCopy()
        {
            ElementPath[] paths = _core.GetSelectionModel().getAll();
            for (int i = 0; i < paths.Length; i++)
            {
                Object lastPathComponent = paths[i].getLastPathComponent();
                if (!(lastPathComponent is IReportObject) || lastPathComponent is IR1Page) return false;
            }
            return true;
        }

        public virtual bool copy()
        {
            if (!isCanCopy()) return false;
            // Overwrites any earlier clipboard content, with null if cloning fails.
            _targets = cloneModel(_core.GetSelectionModel());
            return _targets != null;
        }

        /// <summary>
        /// Paste needs non-empty clipboard content and a current selection whose last element is a
        /// container.
        /// </summary>
        public virtual bool isCanPaste()
        {
            if (_targets == null || _targets.size() == 0) return false;
            Object current = _core.GetSelectionModel().getCurrent().getLastPathComponent();
            if (current is IContainer)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs in two passes. The first validates every object and decides whether any of them
        /// overflows. The second adds the objects, clamping their bounds if needed.
        /// </summary>
        public virtual bool paste()
        {
            if (!isCanPaste()) return false;
            ElementPath parent = _core.GetSelectionModel().getCurrent();
            // Uses the root of the current path as the owning report object. When that root is a
            // composite container, its sub-container sizes are used for the bounds checks.
            IReportObject ro = (IReportObject)(parent.getRootPathComponent());
            IContainer c = (IContainer)(parent.getLastPathComponent());
            ICompositeContainer cc = (ro is ICompositeContainer) ? (ICompositeContainer)ro : null;
            // Cloning the clipboard again gives each paste fresh objects, so the clipboard itself
            // is never added to the model.
            ReportSelectionModel rsm = cloneModel(_targets);
            ElementPath[] paths = rsm.getAll();
            //是否越界
            bool isOutSide = false;
            StringBuilder sb = new StringBuilder();
            for (int i = 0, len = paths.Length; i < len; i++)
            {
                IElement e = (IElement)(paths[i].getLastPathComponent());
                if (e is IReportObject)
                {
                    IReportObject child = (IReportObject)e;
                    string reason = checkCanAddChild(parent, child, Point.Empty);
                    if (reason != null)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(ResManager.LoadKDString("；", "002024030014386", SubSystemType.NotePrinting));
                        }
                        sb.Append(e.GetTypePrompt());
                        sb.Append("(");
                        sb.Append(e.GetId());
                        sb.Append(")");
                        sb.Append(ResManager.LoadKDString("，原因：", "002024030006691", SubSystemType.NotePrinting));
                        sb.Append(reason);
                    }
                    // The overflow test runs only while no object has been rejected and no
                    // overflow has been found yet. One overflowing object is enough to set the
                    // flag.
                    if (sb.Length == 0 && !isOutSide)
                    {
                        //判断是否越界
                        isOutSide = isBoundOutside(cc, c, child);
                    }
                }
            }
            // A single rejected object aborts the whole paste with nothing added.
            if (sb.Length > 0)
            {
                sb.Insert(0, StringUtil.RETURN);
                sb.Insert(0, ResManager.LoadKDString("以下对象不能粘贴到目标容器：", "002024030006694", SubSystemType.NotePrinting));
                sb.Append(ResManager.LoadKDString("。", "002024030014389", SubSystemType.NotePrinting));
                return false;
            }
            bool isCanChange = true;
            if (isOutSide)
            {
                isCanChange = false;
            }
            ArrayList selectedPaths = new ArrayList();
            // Objects are added in selection order.
            for (int i = 0, len = paths.Length; i < len; i++)
            {
                IElement e = (IElement)(paths[i].getLastPathComponent());
                if (e is IReportObject)
                {
                    IReportObject child = (IReportObject)e;
                    if (checkCanAddChild(parent, child, Point.Empty) != null)
                    {
                        // Adding stops at the first object the container refuses. Objects already
                        // added stay in the model.
                        break;
                    }
                    // Example: a container width of 1000 and a child at X 800 with width 400 gives
                    // 1200 > 1000. The child moves to X 0 and keeps width 400; a width of 1500
                    // would be cut to 1000. Height is clamped the same way.
                    if (!isCanChange && isBoundOutside(cc, c, child))
                    {
                        child.setXLom(0);
                        int containerWidthLom = getContainerWidthLom(cc, c);
                        if (child.getWidthLom() > containerWidthLom)
                        {
                            child.setWidthLom(containerWidthLom);
                        }
                        child.setYLom(0);
                        int containerHeightLom = getContainerHeightLom(cc, c);
                        if (child.getHeightLom() > containerHeightLom)
                        {
                            child.setHeightLom(containerHeightLom);
                        }
                    }
                    // The layout parameter is taken for Point.Empty, matching the point used in
                    // the checks above. The root is laid out again after each addition.
                    string layoutParm = c.getLayoutParm(Point.Empty);
                    _core.GetModel().AddReportObject(cc, c, child, layoutParm);
                    ContainerUtil.layoutChildren(ro);
                    selectedPaths.Add(new ElementPath(child));
                }
            }
            // If nothing was added, for example when the clipboard holds no report objects, no
            // refresh happens and false is returned. Otherwise field info is updated and the
            // pasted objects become the new selection before the change event and repaint.
            if (selectedPaths.Count > 0)
            {
                _core.GetModel().UpdateFieldInfo();
                _core.setSelection((ElementPath[])(selectedPaths.ToArray(typeof(ElementPath))));
                _core.FireAddOrDeleteControl();
                _core.Invalidate();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 返回容器的宽度（LOM）
        /// </summary>
        protected int getContainerWidthLom(ICompositeContainer cc, IContainer c)
        {
            // Inside a composite container the width comes from that sub-container's insets;
            // otherwise it comes from the container's own insets.
            return cc == null ? c.getInsetsWidthLom() : cc.getSubContainerInsetsWidthLom(c);
        }

        /// <summary>
        /// 返回容器的高度（LOM）
        /// </summary>
        protected int getContainerHeightLom(ICompositeContainer cc, IContainer c)
        {
            return cc == null ? c.getInsetsHeightLom() : cc.getSubContainerInsetsHeightLom(c);
        }

        /// <summary>
        /// Example: a child at Y 50 with height 100 in a container of height 120 gives 150 &gt;
        /// 120, so it counts as outside. Objects that fill horizontally skip the right-edge test,
        /// and those that fill vertically skip the bottom-edge test.
        /// </summary>
        protected bool isBoundOutside(ICompositeContainer cc, IContainer c, IReportObject ro)
        {
            if (c is IRequestFill)
            {
                IRequestFill rf = (IRequestFill)c;
                // A container that fills in both directions from the start, with neither fill
                // editable, never reports overflow.
                if (rf.isInitHFill() && !rf.isHFillEditable() && rf.isInitVFill()
                    && !rf.isVFillEditable())
                {
                    return false;
                }
            }
            if (!ro.isHorizontalFill())
            {
                int containerWidthLom = getContainerWidthLom(cc, c);
                if (ro.getXLom() + ro.getWidthLom() > containerWidthLom)
                {
                    return true;
                }
            }
            if (!ro.isVerticalFill())
            {
                int containerHeightLom = getContainerHeightLom(cc, c);
                if (ro.getYLom() + ro.getHeightLom() > containerHeightLom)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 检查是否能够添加控件
        /// </summary>
        /// <param name="parent">容器</param>
        /// <param name="child">控件</param>
        /// <param name="mousePoint">当前鼠标坐标</param>
        /// <returns>不能添加的原因，能够添加时为null</returns>
        public virtual string checkCanAddChild(ElementPath parent, IReportObject child, Point mousePoint)
        {
            // A parent that is not a container yields null, which callers read as no objection.
            // The mouse point is passed straight to the container's own check.
            IElement o = (IElement)parent.getLastPathComponent();
            if (o is IContainer)
            {
                bool result = ((IContainer)o).isCanAddChild(mousePoint);
                if (result)
                {
                    return null;
                }
                return ResManager.LoadKDString("容器现有状态不允许添加对象", "002024030006697", SubSystemType.NotePrinting);
            }
            return null;
        }
    }
}
