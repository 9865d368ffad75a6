/*
 * Hosts a WinForms panel that draws a note print template page, lets the user hit-test and edit it
 * with mouse and keyboard, and docks a horizontal and a vertical ruler along its edges. The mouse
 * handlers read and change a shared MouseOperateState, which decides whether a press-drag-release
 * selects, moves, resizes, creates, rubber-band selects, or hands the drag to an element's own
 * IMouseOperate handler. Resizes, moves, creations, DeleteSelection and drag-binds call
 * StoreUndoState before they change the model. Painting applies the page offset and the zoom
 * scale. GetOldPoint maps mouse points back to unscaled coordinates, so hit tests and geometry
 * work without zoom. The structure tree, data tree and model must be given through their setters
 * before the code that reads them runs, because they are used without null checks.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Clipboard;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.MouseOperate;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Ruler;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Undo;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Operation;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Selection;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.CustomGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using AbstractElement = Kingdee.BOS.NotePrinting.ReportOne.Common.Element.AbstractElement;
using CommonUtil = Kingdee.BOS.NotePrinting.Util.CommonUtil;
using KDMessageBox = Kingdee.BOS.WinForm.KDMessageBox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core
{
	using Util = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util;

	/// <summary>
	/// Holds one current page and one selection model. scale is the zoom factor. _pagePosition is
	/// the pixel origin of page coordinates inside this control; OnPaint recomputes it from the
	/// paper position plus the print margins.
	/// </summary>
	public class PageContainer : Panel
	{
		/// <summary>
		/// Direction codes for Moving(int). MoveLeft, MoveUp, MoveRight and MoveDown pass these
		/// same numbers as literals.
		/// </summary>
		private const int MoveDirection_Left = 0;
		private const int MoveDirection_Up = 1;
		private const int MoveDirection_Right = 2;
		private const int MoveDirection_Down = 3;
		/// <summary>
		/// OnMouseMove compares this with the current create type to decide whether
		/// virtualCreateTarget must be rebuilt. ClearState resets it to null.
		/// </summary>
		private string virtualTargetKey;
		private IR1Page _currentPage;
		private ReportSelectionModel _selectionModel;
		private SelectionRenderer _selectionRenderer;
		private ResizeHandler _resizeHandler;
		private GroupPromptRender _groupPromptRender;
		private IExtendedRenderer _extendedRenderer;
		private IDoubleClickEditor _editor;
		private EditorHandler editorHandler;
		private bool _isEditing;
		/// <summary>
		/// Unscaled point of the last left-button press. GetDelta measures drags from it, and
		/// ClearState resets it to Point.Empty.
		/// </summary>
		private Point _dragStartPoint;
		/// <summary>
		/// Previous feedback rectangle in control pixels, so each renderer.draw call can swap the
		/// old outline for the new one.
		/// </summary>
		private Rectangle lastDragRect;
		/// <summary>
		/// Set by OnMouseDown when, in state none, the press lands on an unlocked top-level
		/// element. OnMouseMove selects it before moving if it is not selected yet.
		/// </summary>
		private ElementPath _operateTarget;
		/// <summary>
		/// Element created during the current drag. Resizing sizes it while the state is creating,
		/// and OnMouseUp selects it.
		/// </summary>
		private IReportObject _createTarget;
		/// <summary>
		/// Set once a move drag has produced motion. OnMouseUp commits a move only when it is true,
		/// so a plain click does not store undo state or move anything.
		/// </summary>
		private bool _isMoved;
		private IR1Clipboard _clipboard;
		private UndoHelper _undoHelper;
		private NoteDataXmlTrans _dataXmlTrans;
		private StructureTree _structureTree;
		private DataTree _dataTree;
		private StyleClipboard _styleClipboard;
		/// <summary>
		/// Sample instance of the toolbox type being placed. It is used only to ask the clipboard
		/// whether the container under the pointer accepts that type.
		/// </summary>
		private IReportObject virtualCreateTarget;
		/// <summary>
		/// Toolbox items built from the print config nodes. CreateObject scans this list for the
		/// factory whose key matches a create type.
		/// </summary>
		private ArrayList xmlTransChain;
		private ReportModel _model;
		private IR1DataManager _dataManager;
		private Context _currentContext;
		private IR1Ruler _hRuler;
		private IR1Ruler _vRuler;
		private PopupMenuManager popupMenuManager;
		/// <summary>
		/// Zoom factor. OnPaint applies it and GetOldPoint divides it back out; it changes only
		/// through SetScale.
		/// </summary>
		private float scale = 1f;
		/// <summary>
		/// Paper origin inside the control. The vertical ruler zero offset and the recomputed page
		/// position both derive from it.
		/// </summary>
		private Point _paperPosition = new Point(25, 25);
		private Point _pagePosition = new Point(25, 25);
		/// <summary>
		/// Extra blank border. resize adds it to the control size, and the ruler mark offsets use
		/// it.
		/// </summary>
		private Point _pageBlank = new Point(25, 25);
		/// <summary>
		/// Draws rubber-band feedback outlines in screen coordinates while moving or resizing,
		/// before the change is committed.
		/// </summary>
		private OperatingRenderer renderer = new OperatingRenderer();
		/// <summary>
		/// _mouseIsDown and _mouseRect track the rubber-band multi-selection started by
		/// MulSelectMouseDown. _mouseRect is in unscaled control coordinates, and its width and
		/// height go negative when dragging up or left.
		/// </summary>
		private bool _mouseIsDown = false;
		private Rectangle _mouseRect = Rectangle.Empty;

		#region Win10 下，DPI的比例为 150%() 但是处理方式存在反变换。
		/// <summary>
		/// 放大倍数
		/// </summary>
		double ScreenScare = 1;

		/// <summary>
		/// One instance shared by all containers in the process. GetStataicClipboard rebinds its
		/// core to the caller on every call.
		/// </summary>
		private static Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Clipboard.IR1Clipboard staticClipboard = null;

		/// <summary>
		/// Native GDI query. Only InitWin10ScreenScale uses it, to read a device capability from
		/// the screen device context.
		/// </summary>
		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern int GetDeviceCaps(
		IntPtr hdc,   // handle to DC
		int nIndex    // index of capability
		);

		//初始化。是否win10 系统
		private void InitWin10ScreenScale()
		{
			// On other systems ScreenScare stays 1, so SetScareRectangle leaves rectangles
			// unchanged.
			if (CommonUtil.IsWindows10)
			{
				try
				{
					// Graphics.FromHwnd(IntPtr.Zero) gives a Graphics for the whole screen, and
					// its device context is the one queried.
					using (System.Drawing.Graphics gs = Graphics.FromHwnd(IntPtr.Zero))
					{
						IntPtr hdc = gs.GetHdc();
						var curr = PageContainer.GetDeviceCaps(hdc, 117);//获取真实分辨率
						// ScreenScare is the value GetDeviceCaps reports divided by the primary
						// screen height this process sees; for example 1620 over 1080 gives 1.5.
						// Any exception is swallowed and leaves the factor at 1.
						ScreenScare = (curr * 1.0) / (Screen.PrimaryScreen.Bounds.Height * 1.0);
					}
				}
				catch (Exception)
				{

				}
			}
		}
		#endregion

		/// <summary>
		/// Creates the selection, resize and editor helpers, the toolbox chain and the rulers. The
		/// model, the trees, the data manager and the clipboards are attached later through
		/// setters.
		/// </summary>
		public PageContainer()
		{
			//判定是否 为Win10
			InitWin10ScreenScale();
			this.AllowDrop = true;
			// User painting with double buffering lets the frequent Refresh and Invalidate calls
			// from mouse handling repaint without flicker.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint 
				| ControlStyles.OptimizedDoubleBuffer, true);
            _selectionModel = new ReportSelectionModel();
            _resizeHandler = new ResizeHandler(this);
            _selectionRenderer = new SelectionRenderer();
            editorHandler = new EditorHandler(this);
            // Built once at construction. A create type missing from this chain makes CreateObject
            // return null.
            xmlTransChain = ToolboxLoader.createXmlTransChain(R1PrintConfigReader.getNodes());
            _dataXmlTrans = new NoteDataXmlTrans();
			// Data tree nodes dragged onto the panel are bound in DragDrop. DragEnter accepts
			// every drag with the Copy effect, so rejection happens only on drop.
			DragDrop += PageContainer_DragDrop;
			DragEnter += PageContainer_DragEnter;
			InitRuler();
		}

		/// <summary>
		/// Builds two docked ruler strips: a top strip with the horizontal ruler and a 24 pixel
		/// square, and a left strip with the vertical ruler and a 25 pixel square. Pixels per unit
		/// start at the screen DPI divided by 25.43, which is about 3.78 at 96 DPI. OnPaint later
		/// multiplies this by the zoom scale.
		/// </summary>
		private void InitRuler()
		{
			int pix_X, pix_Y;
			using (Graphics g = CreateGraphics())
			{
				pix_X = (int)g.DpiX;
				pix_Y = (int)g.DpiY;
			}

			RulerPanel pan = new RulerPanel();
			pan.Height = 24;
			pan.Width = 24;
			pan.BackColor =System.Drawing.Color.White;
			_hRuler = new HRuler();
			_hRuler.setZeroOffset(0);
			_hRuler.setPixelPerUnit(pix_X / 25.43f);
			_hRuler.setDrawingTenUnit(1);
			RulerPanel ruler = _hRuler.getCtrl();
			ruler.Height = 25;
			ruler.Dock = DockStyle.Fill;

			RulerPanel owner = new RulerPanel ();
			owner.BackColor = System.Drawing.Color.White;
			owner.Controls.Add(ruler);
			owner.Controls.Add(pan);
			owner.Dock = DockStyle.Top;
			owner.Height = 25;

			this.Controls.Add(owner);

			//==========construct vruler===========================
			_vRuler = new VRuler();
			// The vertical ruler's zero offset is the paper's Y position; the horizontal ruler
			// starts at 0.
			_vRuler.setZeroOffset(GetPaperPosition().Y);
			_vRuler.setPixelPerUnit(pix_Y / 25.43f);
			_vRuler.setDrawingTenUnit(1);
			RulerPanel vRuler = _vRuler.getCtrl();
			vRuler.Width = 25;
			vRuler.Dock = DockStyle.Fill;


			pan = new RulerPanel();
			pan.Height = 25;
			pan.Width = 25;
			pan.BackColor = System.Drawing.Color.White;

			owner = new RulerPanel();
			owner.BackColor = System.Drawing.Color.White;
			owner.Controls.Add(vRuler);
			owner.Controls.Add(pan);
			owner.Dock = DockStyle.Left;
			owner.Width = 25;

			this.Controls.Add(owner);
		}
        /// <summary>
        /// Create assigns DBTemplateId values to new objects and their cells only when this is
        /// non-null.
        /// </summary>
        public IR1DataManager DataManager
        {
            get { return _dataManager; }
            set { _dataManager = value; }
        }
        public Context CurrentContext
        {
            get { return _currentContext; }
            set { _currentContext = value; }
        }
		#region DrapDrop
		void PageContainer_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Copy;
		}
		/// <summary>
		/// Binds a dragged data tree field to the element under the drop point. The screen point is
		/// converted to client coordinates, then to unscaled ones, before the hit test. Layout
		/// grids, dynamic custom grids and the bare page are refused with a message. A whole
		/// DataExtend node is ignored. Workflow data sources are refused on data grids unless their
		/// key names the approve line or the discussion source.
		/// </summary>
		public void PageContainer_DragDrop(object sender, DragEventArgs e)
		{
			Point dropPoint = new Point(e.X, e.Y);
			Point pt = this.PointToClient(dropPoint);
			pt = GetOldPoint(pt);
			ElementPath target = SearchTopElement(pt);
			if (target == null)
			{
				return;
			}
			string message = string.Empty;
			// The checks run in order and a later match overwrites the message, but any non-empty
			// message stops the drop.
			if (target.getRootPathComponent() is AbstractLayoutGrid)
			{// 布局表格不支持绑定，只能够通过属性面板绑定
				message = ResManager.LoadKDString("布局表格不支持数据源绑定。", "002024030006700", SubSystemType.NotePrinting);
			}
			if (target.getRootPathComponent() is CustomDataGrid)
			{// 动态表格为空的虚拟表格，所以不支持直接拖拽绑定字段，须先通过属性绑定数据源，然后添加列进行绑定
				message = ResManager.LoadKDString("动态表格表格不支持直接绑定字段。", "002024000001255", SubSystemType.NotePrinting);
			}
			if (target.getRootPathComponent() is AbstractR1Page)
			{//只能拖控件上
				message = ResManager.LoadKDString("数据源必须绑定到控件上。", "002024030006703", SubSystemType.NotePrinting);
			}
			if (!string.IsNullOrEmpty(message))
			{
				KDMessageBox.Show(message);
				return;
			}
			object obj = e.Data.GetData(typeof(Node));
			if (obj == null)
			{
				return;
			}
			if (((Node)obj).UserObject is DataExtend)
			{
				return;
			}
			else
			{
				Field field = ((Node)obj).UserObject as Field;
				// The data source key comes from _dataTree.DSNode, not from the dragged node, so
				// the data tree must be set before a drop can bind.
				object dragDsObj = (_dataTree.DSNode as Node).UserObject;
				string key = (dragDsObj as DataExtend).Name;
				if (target.getRootPathComponent() is AbstractDataGrid && key.Contains("workflow.")
					&& !key.Contains("workflow.approveLine") && !key.Contains("workflow.wfDiscuss")
					)
				{
                    KDMessageBox.Show(ResManager.LoadKDString("请将工作流数据源绑定到文本控件。", "002024030024181", SubSystemType.NotePrinting));
					return;
				}

				IBind target2 = (IBind)target.getRootPathComponent();
				IElement target3 = (IElement)target.getLastPathComponent();
				// Workflow fields switch to full-name display before they are bound.
				if (key.Contains("workflow."))
				{
					field.IsFullNameDisplay = true;
				}
				//绑定数据源
				string oldDsName = string.Empty;
				// For grids the data source name before binding is captured, so UpdateSortFields
				// can tell whether the binding moved the grid to another source.
				if (target2 is AbstractGrid)
                {
					oldDsName = target2.GetDataSource().GetDs();
				}
				// Undo state is stored before BindDraggedData, so an undo restores the template as
				// it was before the binding.
				StoreUndoState("bindField");
                //这里绑定
                target2.BindDraggedData(key, field, target3, (Control)this.GetContainerControl(), string.Empty, e);
				//更新排序
				UpdateSortFields(oldDsName, target2, dragDsObj as DataExtend);

                GetModel().IsDirty = true;
				this.Refresh();
			}
		}

		/// <summary>
		/// 更新排序字段
		/// </summary>
		private void UpdateSortFields(string oldDsName, IBind bind, DataExtend ds)
		{
            // Only grids are checked. When the source name after binding differs from the one
            // before, every sort item in the data source's dataExtend_sorts list that is not a
            // system item is removed. Walking from the end keeps the unvisited indices valid
            // during removal. Example: old A, new B and sorts [system, user, user] leave [system].
            // If the name is unchanged, or the list is missing, nothing is removed.
            if (bind is AbstractGrid)
            {
				string curDsName = bind.GetDataSource().GetDs();
				if (oldDsName == null || !oldDsName.Equals(curDsName))
				{
					ArrayList sortItems = ds.GetProperty("dataExtend_sorts") as ArrayList;
					if (sortItems == null) return;
					for (int i = sortItems.Count - 1; i >= 0; i--)
					{
						SystemR1PrintDataSortItem sortItem = sortItems[i] as SystemR1PrintDataSortItem;
						if (sortItem != null && !sortItem.IsSystem)
						{
							sortItems.Remove(sortItem);
						}
					}
				}
            }
		}
		#endregion
		/// <summary>
		/// 获得已经存在绑定数据源的Grid
		/// </summary>
		/// <returns></returns>
        public List<string> GetBindedDsOnGrid()
        {
            // Looks only at direct children of the current page, so data grids inside containers
            // are not listed. Blank source names are skipped and duplicates are kept. A page must
            // already be set.
            List<string> list = new List<string>();
            //Iterate the whole R1Page
            foreach (object o in _currentPage.getChildren())
            {
                if (o is Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.DataGrid)
                {
                    Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.DataGrid dataGrid = o as Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.DataGrid;
                    string dsInGrid = dataGrid.GetDataSource().GetDs();
                    if (!string.IsNullOrWhiteSpace(dsInGrid))
                    {
                        list.Add(dsInGrid);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// 设置结构树窗体
        /// </summary>
        /// <param name="tree"></param>
        public void SetStructureTree(TreeView tree)
        {
            // Each call wraps the tree in a new StructureTree. SetModel, the selection methods and
            // the model events call it without a null check, so this must run before a model is
            // set.
            _structureTree = new StructureTree(this, tree);
        }

		// 获取结构树的一个方法，我们可以获取到这个结构树，然后进行操作
        public StructureTree GetStructureTree()
        {
            return _structureTree;
        }
        /// <summary>
        /// 设置数据树窗体
        /// </summary>
        /// <param name="tree"></param>
        public void SetDataTree(TreeView tree)
        {
            // Wraps the given TreeView. DragDrop and the page model event read this wrapper.
            _dataTree = new DataTree(this, tree);
        }
        /// <summary>
        /// 设置数据树
        /// </summary>
        /// <param name="dataTree"></param>
        public void SetDataTree(DataTree dataTree)
        {
            // The replaced tree is disposed before the new one is stored, so callers must not keep
            // using the old instance.
            if (_dataTree != null)
            {//释放原来资源
                _dataTree.Dispose();
            }
            _dataTree = dataTree;
        }
        /// <summary>
        /// 获得数据树
        /// </summary>
        /// <returns></returns>
        public DataTree GetDataTree()
        {
            return _dataTree;
        }

        /// <summary>
        /// 设置数据Xml转换器
        /// </summary>
        /// <param name="dataXmlTrans"></param>
        public void SetNoteDataXmlTrans(NoteDataXmlTrans dataXmlTrans)
        {
            // Call this before the first undo store. GetUndoHelper passes the converter to the
            // UndoHelper only when it first creates it.
            _dataXmlTrans = dataXmlTrans;
        }

        /// <summary>
        /// 获得数据选取器
        /// </summary>
        private BusinessInfo _dataSelector;

        public void SetDataSelector(BusinessInfo dataSelector)
        {
            // The selector is pushed into the current converter only. A converter set later with
            // SetNoteDataXmlTrans receives it only if this is called again.
            _dataSelector = dataSelector;
            if (_dataXmlTrans != null)
            {
                _dataXmlTrans.ObjectSelector = _dataSelector;
            }
        }

        public BusinessInfo GetDataSelector()
        {
            return _dataSelector;
        }

        /// <summary>
        /// 这个页头页尾的变量Group Expression，先不做，然后也不需要初始化editor
        /// </summary>
        public void hideGroupPromptDlg()
        {
        }

        public ReportModel GetModel()
        {
            return _model;
        }

        public void SetModel(ReportModel model)
        {
            // When the current model is a newly added template, that flag carries over to the
            // incoming model. On undo or redo, each element id present in the new page copies
            // IsNewCreate from the element with the same id in the old model, when both are
            // AbstractElement.
            if (_model != null && _model.IsAddNewNotePrintTemplate)
            {
                model.IsAddNewNotePrintTemplate = _model.IsAddNewNotePrintTemplate;
                if (model.Page != null && model.IsFromUndoOrRedoOperation)
                {
                    IList ids = model.GetExistIds(model.Page);
                    if (ids != null)
                    {
                        foreach (object id in ids)
                        {
                            if (id == null)
                            {
                                continue;
                            }
                            IElement newEle = model.GetElementById(id.ToString());
                            IElement oldEle = _model.GetElementById(id.ToString());
                            if (newEle is AbstractElement && oldEle is AbstractElement)
                            {
                                ((AbstractElement)newEle).IsNewCreate = ((AbstractElement)oldEle).IsNewCreate;
                            }
                        }
                    }
                }
            }
            // Order matters. System parameters go to the new model's data manager, then the
            // ModelChanged handler is attached, then the page becomes current, which resizes and
            // repaints. Only after that is the structure tree rebuilt and AddOrDeleteControl
            // raised. _structureTree must already exist.
            _model = model;
            _model.DataManager.SetSysParameters(_systemParams);
            _model.ModelChanged += _model_ModelChanged;
            SetCurrentPage(model.Page);
            _structureTree.Update();
            FireAddOrDeleteControl();
        }

        public bool IsEditing
        {
            // doubleClick sets this to true when an inline editor control is shown. The internal
            // setter lets other code in the assembly reset it.
            get { return _isEditing; }
            internal set { _isEditing = value; }
        }

        /// <summary>
        /// 打开套打模板系统参数
        /// </summary>
        private IList _systemParams;

        public void SetSystemParams(IList systemParams)
        {
            // Kept until the next SetModel, which hands it to that model's data manager. Changing
            // it afterwards does not reach the current model.
            _systemParams = systemParams;
        }

        public void UpdateTreeNode(IReportObject ro)
        {
            _structureTree.UpdateNode(ro);
        }

        /// <summary>
        /// 模型事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evt"></param>
        private void _model_ModelChanged(object sender, ReportModelEventArgs evt)
        {
            // Dispatches on the event's property name. dirty is ignored. addElement and delElement
            // update the structure tree from the ElementPath in NewValue. renElement refreshes
            // node text from the sender. page makes the new page current, rebuilds both trees and
            // selects the page. Other names do nothing.
            string pName = evt.PropertyName;
            if ("dirty".Equals(pName))
            {
            }
            else if ("addElement".Equals(pName))
            {
                //增加元素
                _structureTree.UpdateAddNode((ElementPath)evt.NewValue);
            }
            else if ("delElement".Equals(pName))
            {
                //删除元素
                ElementPath target = (ElementPath)evt.NewValue;
                // Deletions and renames raise AddOrDeleteControl here. For additions made by
                // drag-creating, OnMouseMove raises it instead.
                _structureTree.UpdateRemoveNode(target);
                FireAddOrDeleteControl();
            }
            else if ("renElement".Equals(pName))
            {
                //重命名结构,表格的重复表行，只会在切换了模板时才会走到这里事件，
                //所以如果没有切换模板，该表格的结构树不会有新的重复表行
                _structureTree.UpdateNodeText((ElementPath)sender);
                FireAddOrDeleteControl();
            }
            else if ("page".Equals(pName))
            {
                //new page created
                SetCurrentPage(_model.Page);
                _structureTree.Update();
                _dataTree.Update();
                // Selecting the page through setSelection also raises SelectChanged and selects
                // the page's structure tree node.
                setSelection(new ElementPath(_model.Page));
            }
        }

        public Point GetPointAtPage(Point pointAtContainer)
        {
            // Removes only the page origin and does not remove the zoom, so callers pass points
            // already unscaled by GetOldPoint. Example: page origin (40, 60) and point (140, 90)
            // give (100, 30).
            Point ret = new Point(pointAtContainer.X, pointAtContainer.Y);
            ret.Offset(-GetPagePosition().X, -GetPagePosition().Y);
            return ret;
        }

        public ReportSelectionModel GetSelectionModel()
        {
            return _selectionModel;
        }

        private SelectionRenderer GetSelectionRenderer()
        {
            return _selectionRenderer;
        }

        public UndoHelper GetUndoHelper()
        {
            // Created lazily with the converter current at that moment, and reused after that.
            if (_undoHelper == null)
            {
                _undoHelper = new UndoHelper(this);
                _undoHelper.setDataXmlTrans(_dataXmlTrans);
            }
            return _undoHelper;
        }

        public void StoreUndoState(string prompt)
        {
            GetUndoHelper().store(prompt);
        }

        public void SetClipboard(IR1Clipboard clipboard)
        {
            _clipboard = clipboard;
            // The clipboard keeps a back reference to this container, so a clipboard passed in
            // here is bound to it right away.
            _clipboard.setCore(this);
        }

        public IR1Clipboard GetClipboard()
        {
            if (_clipboard == null)
            {
                _clipboard = new R1Clipboard();
                _clipboard.setCore(this);
            }
            return _clipboard;
        }

        internal IR1Clipboard GetStataicClipboard()
        {
            if (staticClipboard == null)
            {
                staticClipboard = new R1Clipboard();
            }
            // The core is reassigned on every call, not only on creation, so the shared clipboard
            // points at whichever container asked last.
            staticClipboard.setCore(this);
            return staticClipboard;
        }
        public void SetStyleClipboard(StyleClipboard styleClipboard)
        {
            _styleClipboard = styleClipboard;
            _styleClipboard.setCore(this);
        }
        public StyleClipboard GetStyleClipboard()
        {
            if (_styleClipboard == null)
            {
                _styleClipboard = new StyleClipboard();
                _styleClipboard.setCore(this);
            }
            return _styleClipboard;
        }

        /// <summary>
        /// 获取纸张的位置
        /// </summary>
        /// <returns></returns>
        public Point GetPaperPosition() { return _paperPosition; }
        /// <summary>
        /// 获取页头或者数据页的位置
        /// </summary>
        /// <returns></returns>
        public Point GetPagePosition() { return _pagePosition; }

        public Point GetPageBlank() { return _pageBlank; }

        /// <summary>
        /// Moves the resize listener from the old page to the new one, so the ResizeHandler listens
        /// only to the current page. The page must not be null, because resize and
        /// addPropertyChangeListener use it.
        /// </summary>
        public void SetCurrentPage(IR1Page page)
        {
            if (_currentPage != null)
            {
                _currentPage.removePropertyChangeListener(_resizeHandler);
            }
            _currentPage = page;
            // resize runs before the listener is attached, so this first sizing does not go
            // through the handler.
            resize();
            _currentPage.addPropertyChangeListener(_resizeHandler);
        }

        private IPropertyPanelProvider _propertyPanelProvider = null;

        public void setPropertyPanelProvier(IPropertyPanelProvider provider)
        {
            _propertyPanelProvider = provider;
        }

        public IPropertyPanelProvider getPropertyPanelProvider()
        {
            if (_propertyPanelProvider == null)
            {
                // Falls back to a DefaultPropertyPanelProvider on first use when none was
                // supplied.
                _propertyPanelProvider = new DefaultPropertyPanelProvider();
            }
            return _propertyPanelProvider;
        }

        private MouseOperateState _state = new MouseOperateState();

        /// <summary>
        /// Called with the chosen toolbox item. Null sets state code 0. An ElementType stores its
        /// id as the create type and sets code 3. Any other object leaves the state unchanged.
        /// </summary>
        public void UpdateState(object data)
        {
            if (data == null)
            {
                _state.setOperate(0);
            }
            else
            {
                if (data is ElementType)
                {
                    _state.setCreateType(((ElementType)data).Id.ToString());
                    _state.setOperate(3);
                }
            }
        }

        #region repant
        /// <summary>
        /// Recomputes the page origin from the paper position plus the left and top margins. It
        /// then draws in page coordinates with the zoom applied: the page renderer, the child
        /// objects within the page insets, the selection handles, the ruler scales and the group
        /// prompt. Example: paper at (25, 25) and margins of 30 and 20 pixels give an origin of
        /// (55, 45).
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Nothing beyond the background is drawn until a page has been set.
            if (_currentPage == null) return; 
			R1PrintInfo printInfo = R1PrintModelHelper.GetPrintInfo(GetModel());
			if (printInfo != null)
			{
				_pagePosition = new Point(_paperPosition.X + Util.lom2Pixel(printInfo.MarginLeft), _paperPosition.Y + Util.lom2Pixel(printInfo.MarginTop));
			}
			Graphics g = e.Graphics;
			g.TranslateTransform(GetPagePosition().X , GetPagePosition().Y);
			g.ScaleTransform(scale, scale);
			// The handle size is divided by the scale, so handles stay about 6 screen pixels at
			// any zoom; at scale 2, BLOCK_WIDTH is 3 and HALF_BLOCK_WIDTH is 1. These fields are
			// static, so every container shares the last value set.
			SelectionRenderer.BLOCK_WIDTH = (int)(6f / scale);
			SelectionRenderer.HALF_BLOCK_WIDTH = SelectionRenderer.BLOCK_WIDTH / 2;
			_currentPage.getRenderer().draw(g, this);
			Rectangle rect = new Rectangle(Util.lom2Pixel(_currentPage.getInsetsXLom()),
				Util.lom2Pixel(_currentPage.getInsetsYLom()), 
				Util.lom2Pixel(_currentPage.getInsetsWidthLom()), 
				Util.lom2Pixel(_currentPage.getInsetsHeightLom()));
			DrawObjects(_currentPage, g, rect);
			DrawSelection(g);//绘制选择框

			// Each ruler gets the zoomed pixels per unit and a zero mark at the margin offset, so
			// its ticks follow the page as drawn.
			_hRuler.setPixelPerUnit(g.DpiX * scale / 25.43f);
			((AbstractRuler)_hRuler).setZeroOfmark(GetPagePosition().X - _paperPosition.X);

			_vRuler.setPixelPerUnit(g.DpiY * scale / 25.43f);
			((AbstractRuler)_vRuler).setZeroOfmark(GetPagePosition().Y - _paperPosition.Y);
			DrawDataGridPrompt(g);
			// Only the page translation is reversed here. The Graphics belongs to this paint event
			// and is not reused.
			g.TranslateTransform(-GetPagePosition().X, -GetPagePosition().Y);
		}

		private void DrawDataGridPrompt(Graphics g)
		{
			// Draws the grouping prompt only when the selected path's root is a data grid that
			// also implements IGroupPrompt. The renderer is created once and receives the current
			// data manager on every paint.
			if (!GetSelectionModel().IsSelected())
			{
				return;
			}
			ElementPath elePath = GetSelectionModel().getCurrent();
			object target = elePath.getRootPathComponent();
			if (target is AbstractDataGrid && target is IGroupPrompt)
			{
				AbstractDataGrid grid = (AbstractDataGrid)target;
				Rectangle clip = Rectangle.Ceiling(g.VisibleClipBounds);
				if (_groupPromptRender == null)
				{
					_groupPromptRender = new GroupPromptRender();
				}
				_groupPromptRender.setDataManager(_model.DataManager);
				_groupPromptRender.draw(g, grid, _pagePosition.X, _pagePosition.Y, clip);
			}
		}

		private void DrawSelection(Graphics g)
		{
			// Iterates backwards so the path at index 0, drawn with the primary flag, is painted
			// last and ends up on top.
			for (int i = GetSelectionModel().size() - 1; i >= 0; i--)
			{
				GetSelectionRenderer().drawSelected(g, GetSelectionModel().get(i), i == 0);
			}
		}
		#endregion
		/// <summary>
		/// Draws every child of a container, then recurses into child containers. The Graphics is
		/// translated by the given offset before the children and translated back at the end, so
		/// nested calls add up their offsets and each level removes its own. Only the rectangle's X
		/// and Y are used. deep counts the nesting, which RecursionLimitUtils caps at 200.
		/// </summary>
		private void DrawObjects(IContainer container, Graphics g, Rectangle offsetAndclip, int deep = 1)
		{
			if (container.getChildrenCount() == 0)
				return;
			g.TranslateTransform(offsetAndclip.X, offsetAndclip.Y);
			foreach (object child in container.getChildren())
			{
				IReportObject ro = (IReportObject)child;
				IReportObjectRenderer renderer = ro.getRenderer();
				AbstractObjectRenderer aoRenderer = renderer as AbstractObjectRenderer;
				// Each renderer receives its parent container before it draws.
				if (aoRenderer != null)
				{
					// 将父容器设置到渲染器中，用作布局表格同步内部行列操作
					aoRenderer.SetContainer(container);
				}
				// Text objects placed directly on a print page are drawn rotated about their
				// centre by the style's angle, and the rotation is reversed afterwards so later
				// siblings are drawn upright. Example: x 10, y 20, width 50, height 31 give a
				// centre of (35, 35), because width and height are halved with integer division.
				if (renderer != null && child is TextObject && (((TextObject)child).getParent().getLastPathComponent() is R1PrintPage))
				{
					TextObject textEle = child as TextObject;
					float angle = textEle.GetStyle().getRotationAngleF();
					int x = textEle.getX();
					int y = textEle.getY();
					int width = textEle.getWidth();
					int height = textEle.getHeight();
					PointF ptConpare = new PointF(x + width / 2, y + height / 2);/* 获取文本框中心坐标 计算旋转角度*/
					Matrix rotateMatrix = g.Transform;
					if (child is TextObject)
					{
						rotateMatrix.RotateAt(angle, ptConpare);
						g.Transform = rotateMatrix;
					}
					renderer.draw(g, this);
					if (child is TextObject)
					{
						rotateMatrix.RotateAt(-angle, ptConpare);
						g.Transform = rotateMatrix;
					}
				}
				else if (renderer != null)
				{
					renderer.draw(g, this);
					
				}

				// The child's top-left corner in its parent's coordinates. Nested drawing is
				// positioned from this point plus the child's own insets.
				Point pt = new Point(Util.lom2Pixel(ro.getXLom()), Util.lom2Pixel(ro.getYLom()));
				// For a composite, each sub-container's rectangle is moved by the composite
				// position plus that sub-container's insets, and its size is replaced by the
				// sub-container inset size before recursing.
				if (ro is ICompositeContainer) //布局表格
				{
					ICompositeContainer cc = (ICompositeContainer)ro;
					IContainer[] subC = cc.getSubContainers();
					for (int i = 0; i < subC.Length; i++)
					{
						var preDiv = subC[i];
						Point ptSub = new Point(Util.lom2Pixel(preDiv.getInsetsXLom()), Util.lom2Pixel(preDiv.getInsetsYLom()));
						ptSub.Offset(pt.X, pt.Y);
						Rectangle rectTemp = cc.getSubElementRectangle(subC[i]);
						rectTemp.Offset(ptSub.X, ptSub.Y);
						rectTemp.Width = Util.lom2Pixel(cc.getSubContainerInsetsWidthLom(subC[i]));
						rectTemp.Height = Util.lom2Pixel(cc.getSubContainerInsetsHeightLom(subC[i]));
						// 调用自己，遍历格子里的所有控件
						int currDepth = deep;
						// The depth is copied to a local because Run takes it by ref. The lambda
						// passes that local on as the nested depth.
						RecursionLimitUtils.Run(ref currDepth, 200, () => {
							DrawObjects(preDiv, g, rectTemp, currDepth);
							return;
						}, "PageContainer.DrawObjects1", null);
					}
				}
				else if (ro is IContainer)
				{
					IContainer c = (IContainer)ro;
					Rectangle rectTemp = new Rectangle(pt.X + Util.lom2Pixel(c.getInsetsXLom()), pt.Y + Util.lom2Pixel(c.getInsetsYLom()), Util.lom2Pixel(c.getInsetsWidthLom()), Util.lom2Pixel(c.getInsetsHeightLom()));
					// 调用自己，遍历格子里的所有控件
					int currDepth = deep;
					RecursionLimitUtils.Run(ref currDepth, 200, () => {
						DrawObjects(c, g, rectTemp, currDepth);
						return;
					}, "PageContainer.DrawObjects2", null);
				}
			}
			g.TranslateTransform(-offsetAndclip.X, -offsetAndclip.Y);
		}

		/// <summary>
		/// Hit-tests an unscaled control point. Returns null when no page is set, or when the point
		/// is outside the page widened by extOutsideObj pixels. Returns the page itself when no
		/// child is hit.
		/// </summary>
		public ElementPath SearchTopElementWidthExt(Point pointAtContainer, int extOutsideObj)
		{
			Point pointAtPage = GetPointAtPage(pointAtContainer);
			if (_currentPage == null ||
				!_currentPage.isPointInside(pointAtPage, extOutsideObj))
				return null;
			ElementPath ret = SearchTopElement(_currentPage, pointAtPage, extOutsideObj);
			if (ret == null)
				return new ElementPath(_currentPage);
			return ret;
		}

		public ElementPath SearchTopElement(Point pointAtContainer)
		{
			return SearchTopElementWidthExt(pointAtContainer, 0);
		}

        /// <summary>
        /// Depth-first hit test. Children are tried in getChildren order and the first one
        /// containing the point wins. A container returns whatever is hit inside it, or itself.
        /// LayerObject containers are skipped, so the search goes on to later siblings. A composite
        /// returns the hit sub-element path, or a hit inside that sub-element, or itself. Depth is
        /// capped at 100.
        /// </summary>
        private ElementPath SearchTopElement(IContainer container, Point pointAtPage, int extOutsideObj, int deep = 1)
        {
            if (container.getChildrenCount() == 0)
                return null;
            foreach (object child in container.getChildren())
            {
                IReportObject ro = (IReportObject)child;
                if (ro.isPointInside(pointAtPage, extOutsideObj))
                {// 包含限制
                    ElementPath ret = null;
                    // 是容器
                    if (ro is IContainer)
                    {
                        if (ro is LayerObject)
                        {
                            continue;
                        }
                        int currDepth = deep;
                        ret = RecursionLimitUtils.Run(ref currDepth, 100, () => {
                            return SearchTopElement((IContainer)ro, pointAtPage, extOutsideObj, currDepth);
                        }, "PageContainer.SearchTopElement1", null);
                        // An empty container, or a point that hits nothing inside it, selects the
                        // container itself.
                        return ret ?? new ElementPath(ro);
                    }

                    // 是复合容器
                    if (ro is ICompositeObject)
                    {
                        IElement[] subEles = ((ICompositeObject)ro).getViewSubElements();
                        for (int i = 0; i < subEles.Length; i++)
                        {
                            if (((ICompositeObject)ro).isPointInSubElement(subEles[i], pointAtPage))
                            {
                                if (subEles[i] is IContainer)
                                {
                                    int currDepth = deep;
                                    ret = RecursionLimitUtils.Run(ref currDepth, 100, () => {
                                        // The lambda captures i, but Run calls it right away, so
                                        // it sees the current index.
                                        return SearchTopElement((IContainer)subEles[i], pointAtPage, extOutsideObj, currDepth);
                                    }, "PageContainer.SearchTopElement2", null);
                                }
                                return ret ?? ((ICompositeObject)ro).makeElementPath(subEles[i]);
                            }
                        }
                        // 返回复合容器本身
                        return new ElementPath(ro);
                    }
                    return new ElementPath(ro);
                }
            }
            return null;
        }

		/// <summary>
		/// Sizes the control to fit the paper. Height is the larger of the printable height and the
		/// page height plus the top and bottom margins. Width is the printable width plus both
		/// margins plus _pageBlank.X, all in lom units before conversion; _pageBlank is then added
		/// again in pixels. Without print info, the page size alone is used. PageResize listeners
		/// run before the repaint.
		/// </summary>
		internal void resize()
		{
			this.BackColor = Color.FromArgb(216, 216, 216);
			R1PrintInfo printInfo = R1PrintModelHelper.GetPrintInfo(GetModel());
			if (printInfo != null)
			{
				//修改-当调整qrid时，如果其调整后的宽、高超过纸张型号的可打印宽、高时，显示界面会出现偏移位置
				int height = Math.Max(printInfo.GetPrintableAreaSize().Height, _currentPage.getHeightLom() + printInfo.MarginTop + printInfo.MarginBottom);
				int width = printInfo.GetPrintableAreaSize().Width + printInfo.MarginLeft + printInfo.MarginRight + _pageBlank.X;
				this.Bounds = new Rectangle(5, 5, Util.lom2Pixel(width) + _pageBlank.X, Util.lom2Pixel(height) + _pageBlank.Y);
			}
			else
			{
				this.Bounds = new Rectangle(5, 5, Util.lom2Pixel(_currentPage.getWidthLom()) + _pageBlank.X, Util.lom2Pixel(_currentPage.getHeightLom()) + _pageBlank.Y);
			}
			if (PageResize != null)
            {
				PageResize(this, EventArgs.Empty);
			}
			Refresh();
		}

		/// <summary>
		/// 获取当前指针下的调整方向
		/// </summary>
		/// <param name="ptAtContainer"></param>
		/// <returns></returns>
		public int GetDirectionByPoint(Point ptAtContainer)
		{
			// Only the first selected report object decides the result, because every branch in
			// the loop returns; paths that are not report objects are skipped. -1 means no handle
			// is available: the object is locked, or it is a page and the code is not 1, 4 or 5.
			Point pt = GetPointAtPage(ptAtContainer);
			for (int pos = 0, count = GetSelectionModel().size(); pos < count; pos++)
			{
				ElementPath eleParth = GetSelectionModel().get(pos);
				object o = eleParth.getLastPathComponent();
				if (!(o is IReportObject)) continue;
				IReportObject ro = (IReportObject)o;
				if (ro.isLocked())
				{
					return -1;
				}
				int value = SelectionRenderer.getDirectionByPoint(ro, pt);
                if (o is IR1Page)// 如果是页眉和数据页，只能水平和垂直调整
                {
                    if (value == 1 ||
                        value == 4 ||
                        value == 5)
                    {
                        return value;
                    }
                    else
                    {
                        return -1;
                    }
                }
                // 根据水平垂直上限处理，处理后调整方向返回-1，包括布局表格任何锚点位置
                bool horResizable = !ro.isHorizontalResizable();//是否有水平尺寸限制
                bool verResizable = !ro.isVerticalResizable();//是否有垂直尺寸限制
                bool horFill = ro.isHorizontalFill();
                bool verFill = ro.isVerticalFill();
                // Code 10 is blocked only when the object fills both axes. Codes 4 and 8 are
                // blocked by a vertical fill or a vertical block, codes 1 and 2 by the horizontal
                // ones, and any other code by any of the four. Example: an object that fills
                // horizontally only keeps 10 and 4 but gets -1 for 1.
                switch (value)
				{
					case 10:
						return (horFill && verFill) ? -1 : value;

					case 4:
					case 8:
						return (verFill || verResizable) ? -1 : value;

					case 1:
					case 2:
						return (horFill || horResizable) ? -1 : value;

					default:
						return (verResizable || verFill || horFill || horResizable) ? -1 : value;
				}
			}
			return -1;
		}

		public void setExtendedRenderer(IExtendedRenderer er)
		{
			_extendedRenderer = er;
		}

		/// <summary>
		/// 选择指定路径的对象
		/// </summary>
		/// <param name="elementPath"></param>
		public void setSelection(ElementPath elementPath)
		{
			// Replaces the selection and raises SelectChanged, which also syncs the rulers when
			// there is a subscriber. Then selects the matching structure tree node.
			GetSelectionModel().set(elementPath);
			FireSelectedChanged(GetSelectionModel().getAll());
			_structureTree.SelectNode();
		}

		public void setSelection(ElementPath[] elementPaths)
		{
			GetSelectionModel().set(elementPaths);
			FireSelectedChanged(GetSelectionModel().getAll());
			_structureTree.SelectNode();
			// This overload syncs the rulers even when SelectChanged has no subscriber.
			SyncRulerMark();
		}

		/// <summary>
		/// 选择指定路径的对象
		/// </summary>
		/// <param name="elementPath"></param>
		private void addSelection(ElementPath elementPath)
		{
			GetSelectionModel().add(elementPath);
			FireSelectedChanged(GetSelectionModel().getAll());
			_structureTree.SelectNode();
			SyncRulerMark();
		}

		private void addSelection(ElementPath[] elementPaths)
		{
			// Unlike the single-path overload, this one does not reselect the structure tree node.
			GetSelectionModel().add(elementPaths);
			FireSelectedChanged(GetSelectionModel().getAll());
			SyncRulerMark();
		}

		private void removeSelection(ElementPath elementPath)
		{
			GetSelectionModel().remove(elementPath);
			FireSelectedChanged(GetSelectionModel().getAll());
		}

		private void SyncRulerMark()
		{
			// Shows ruler marks only when exactly one non-page element is selected; otherwise rect
			// stays empty and both marks are cleared. Coordinates are scaled, then shifted left by
			// the left margin and up by the top margin plus _pageBlank.Y, to match the ruler
			// origin.
			Rectangle rect = new Rectangle();
			if (GetSelectionModel().size() == 1)
			{
				ElementPath ep = GetSelectionModel().getCurrent();
				// 获取ro
				IReportObject ro = (IReportObject)ep.getRootPathComponent();
				if (!(ro is IR1Page))
				{// 设计区的当前位置
					R1PrintInfo printInfo = R1PrintModelHelper.GetPrintInfo(GetModel());
					IElement subEle = (IElement)ep.getLastPathComponent();
					Point pt = ContainerUtil.getPointAtPage(ro);
					// 是复合容器且容器的子元素选中
					if ((ro is ICompositeObject) && (subEle != ro))
					{
						// A selected sub-element of a composite uses its own rectangle, moved by
						// the composite's page point times the scale. Example: scale 1,
						// sub-rectangle at (10, 5), composite at (100, 200), margins 30 and 20,
						// and blank Y 25 give X 80 and Y 160.
						ICompositeObject c = (ICompositeObject)ro;
						// 指对象中子元素的矩形位置，而非本身
						rect = c.getSubElementRectangle(subEle);
						rect.Width = (int)(rect.Width * scale);
						rect.Height = (int)(rect.Height * scale);
						rect.X = (int)(rect.X * scale);
						rect.Y = (int)(rect.Y * scale);
						// 容器页边距 + 子元素在容器中的相对位置
						rect.X += (int)(pt.X * scale) - Util.lom2Pixel(printInfo.MarginLeft);
						rect.Y += (int)(pt.Y * scale) - Util.lom2Pixel(printInfo.MarginTop) - _pageBlank.Y;
					}
					else
					{
						rect = ro.getRectAtPage();
						rect.Width = (int)(rect.Width * scale);
						rect.Height = (int)(rect.Height * scale);
						rect.X = (int)(rect.X * scale);
						rect.Y = (int)(rect.Y * scale);

						rect.X -= Util.lom2Pixel(printInfo.MarginLeft);
						rect.Y -= Util.lom2Pixel(printInfo.MarginTop) + _pageBlank.Y;
					}
				}
			}
			RulerMark hMark = null;
			RulerMark vMark = null;
			if (!rect.IsEmpty)
			{
				hMark = RulerMark.createHorizontal(rect);
				vMark = RulerMark.createVertical(rect);
			}
			_hRuler.setMarkPosition(hMark);
			_vRuler.setMarkPosition(vMark);
		}

		/// <summary>
		/// Opens an inline editor on an element that implements IDoubleClick and reports isCanEdit.
		/// The bounds come from the element if it supplies them. Otherwise they are the composite
		/// sub-element rectangle grown by one pixel on the left and top and two on the right and
		/// bottom, or the owner's page rectangle. The bounds are then shifted by the page origin,
		/// and undo is stored before the editor appears.
		/// </summary>
		private void doubleClick(MouseEventArgs e, ElementPath clickTarget)
		{
			if (e.Button != MouseButtons.Left) return;
			IElement ele = (IElement)clickTarget.getLastPathComponent();
			if (!(ele is IDoubleClick))
				return;
			if (!((IDoubleClick)ele).isCanEdit())
				return;
			StoreUndoState(ResManager.LoadKDString("修改内容", "002024030006709", SubSystemType.NotePrinting));
			Rectangle bound;
			Rectangle dcBound = ((IDoubleClick)ele).getEditorBound();
			if (dcBound != Rectangle.Empty)
			{
				bound = dcBound;
			}
			else
			{
				object owner = clickTarget.getRootPathComponent();
				if (owner is ICompositeObject)
				{
					bound = ((ICompositeObject)owner).getSubElementRectangle(ele);
					Point pt = ContainerUtil.getPointAtPage((IReportObject)owner);
					bound.Offset(pt.X - 1, pt.Y - 1);
					bound.Width += 3;
					bound.Height += 3;
				}
				else
				{
					bound = ((IReportObject)owner).getRectAtPage();
				}
			}
			bound.Offset(GetPagePosition().X, GetPagePosition().Y);
			_editor = ((IDoubleClick)ele).getEditor();
			// The editor handler listens to the editor and is told which control was added to this
			// panel, which is how the editing session is followed after this method returns.
			_editor.addEditorListener(editorHandler);
			Control ctrl = _editor.getEditorCtrl();
			editorHandler.setAddedCtrl(ctrl);
			ctrl.Bounds = bound;
			this.Controls.Add(ctrl);
			ctrl.Visible = true;
			_isEditing = true;
			ctrl.Focus();
		}

        /// <summary>
        /// Unscales the mouse point, subtracts the drag start, and lets limitAdjustValue clamp the
        /// result for this object and state. Example: start (100, 100) and unscaled mouse (112, 95)
        /// give (12, -5) before clamping.
        /// </summary>
        private Point GetDelta(MouseEventArgs e, IReportObject ro, MouseOperateState state)
        {
            Point pt = GetOldPoint(e.Location);
            Point delta = pt;
            delta.Offset(-_dragStartPoint.X, -_dragStartPoint.Y);
            // 布局表格对象限制
            MouseOperateState.limitAdjustValue(ro, ref delta, state);
            return delta;
        }

		/// <summary>
		/// Resizes the last component of the current selection when it is a report object and
		/// returns it; otherwise returns null and changes nothing.
		/// </summary>
		private IReportObject Resizing(MouseEventArgs e, bool isEnd)
		{
			object target = GetSelectionModel().getCurrent().getLastPathComponent();
			if (target is IReportObject)
			{
				IReportObject ro = (IReportObject)target;
				Resizing(e, isEnd, ro);
				return ro;
			}
			else return null;
		}

		//打印编辑器鼠标拉动事件
		private void Resizing(MouseEventArgs e, bool isEnd, IReportObject ro)
		{
			// While dragging, builds a preview rectangle from the delta, converts it to zoomed
			// control pixels around the page origin, then to screen and physical pixels, and has
			// the renderer swap the previous outline for it. On the final call the preview
			// rectangle stays empty, no outline is drawn, and ro.adjust commits the delta.
			Point delta = GetDelta(e, ro, _state);
			Rectangle rect = Rectangle.Empty;
			if (!isEnd)
			{
				rect = MouseOperateState.getOperatingRect(ro, delta, _state);
				rect.X += _pagePosition.X;
				rect.Y += _pagePosition.Y;
			}

            if (rect.Width > 0 && rect.Height > 0)
            {
                // Scaling happens around the page origin. With origin (25, 25), scale 2 and rect.X
                // 75, X becomes (75 - 25) * 2 + 25 = 125.
                rect.Offset(-_pagePosition.X, -_pagePosition.Y);
                rect.X = (int)(rect.X * scale);
                rect.Y = (int)(rect.Y * scale);
                rect.Offset(_pagePosition.X, _pagePosition.Y);
                rect.Width = (int)(rect.Width * scale);
                rect.Height = (int)(rect.Height * scale);

                Rectangle ls = this.RectangleToScreen(lastDragRect);
                Rectangle curRect = this.RectangleToScreen(rect);

                SetScareRectangle(ref ls);
                SetScareRectangle(ref curRect);

                renderer.draw(null, ls, curRect);
                lastDragRect = rect;
            }

            if (isEnd)
            {
                ro.adjust(delta, _state);
            }
			
			#region 调整主副尺范围
			// The ruler mark is moved from control pixels back by twice the page origin, adding
			// _pageBlank.X back horizontally. On the final call this runs on the empty rectangle.
			rect.X -= _pagePosition.X*2 - _pageBlank.X;
			rect.Y -= _pagePosition.Y*2;

			RulerMark hMark = RulerMark.createHorizontal(rect);
			_hRuler.setMarkPosition(hMark);

			RulerMark vMark = RulerMark.createVertical(rect);
			_vRuler.setMarkPosition(vMark);
            #endregion
        }


        #region 移动元素
        /// <summary>
        /// 向上移动
        /// </summary>
        public void MoveUp()
        {
            // The keyboard moves shift the whole selection by moveStep along one axis; the numbers
            // match the MoveDirection constants.
            Moving(1);
        }
        /// <summary>
        /// 向下移动
        /// </summary>
        public void MoveDown()
        {
            Moving(3);
        }
        /// <summary>
        /// 向右移动
        /// </summary>
        public void MoveRight()
        {
            Moving(2);
        }
        /// <summary>
        /// 向左移动
        /// </summary>
        public void MoveLeft()
        {
            Moving(0);
        }

        /// <summary>
        /// Step for one keyboard move, in the same unscaled units as a mouse drag delta.
        /// </summary>
        int moveStep = 1;
        /// <summary>
        /// Does nothing when the selection is empty or the current element is locked, a page, or
        /// not a report object. Otherwise it stores undo state, sets state code 1, and adjusts each
        /// selected report object by the same delta from last to first, drawing an outline for
        /// each. Then it syncs the rulers, marks the model dirty and clears the state.
        /// </summary>
        private void Moving(int direction)
        {
            int count = GetSelectionModel().size();
            if (count == 0)
            {
                return;
            }
            object target = GetSelectionModel().getCurrent().getLastPathComponent();
            if (target is AbstractReportObject)
            {//是否锁定
                if (((AbstractReportObject)target).isLocked())
                    return;
            }
            if (target is IR1Page || !(target is IReportObject)) return;
            _state.setOperate(1);
            StoreUndoState(ResManager.LoadKDString("移动对象", "002024030006712", SubSystemType.NotePrinting));
            int deltaX = 0;
            int deltaY = 0;
            switch (direction)
            {
                case 1:
                    deltaY = -1 * moveStep;
                    break;
                case 3:
                    deltaY = +1 * moveStep;
                    break;
                case 2:
                    deltaX = +1 * moveStep;
                    break;
                case 0:
                    deltaX = -1 * moveStep;
                    break;
            }
            Point pt = new Point(deltaX, deltaY);
            for (int pos = GetSelectionModel().size() - 1; pos >= 0; pos--)
            {
                ElementPath ep = GetSelectionModel().get(pos);
                target = ep.getLastPathComponent();

                if (!(target is IReportObject))
                    continue;
                IReportObject ro = (IReportObject)target;
                Rectangle rect = Rectangle.Empty;
                rect = MouseOperateState.getOperatingRect(ro, pt, _state);
                rect.X += _pagePosition.X;
                rect.Y += _pagePosition.Y;

                rect.Offset(-_pagePosition.X, -_pagePosition.Y);
                rect.X = (int)(rect.X * scale);
                rect.Y = (int)(rect.Y * scale);
                rect.Offset(_pagePosition.X, _pagePosition.Y);
                rect.Width = (int)(rect.Width * scale);
                rect.Height = (int)(rect.Height * scale);

                renderer.draw(null, this.RectangleToScreen(lastDragRect), this.RectangleToScreen(rect));
                lastDragRect = rect;

                ro.adjust(pt, _state);
            }
            SyncRulerMark();
            //添加强制标识，否则关闭后提示还存在编辑信息
            GetModel().IsDirty = true;
            this.Invalidate();
            ClearState();
        }

        /// <summary>
        /// Moves all selected report objects by one shared delta taken from the path at index 0.
        /// Returns false when nothing is selected or that path is a page or not a report object.
        /// During the drag only outlines are drawn; on the final call each object is adjusted.
        /// Ruler marks follow index 0 and fall back to SyncRulerMark when there is no preview
        /// rectangle.
        /// </summary>
        private bool Moving(MouseEventArgs e, bool isEnd)
        {
            int count = GetSelectionModel().size();
            if (count == 0)
            {
                return false;
            }
            object target = GetSelectionModel().get(0).getLastPathComponent();

            if (target is IR1Page || !(target is IReportObject))
            {
                return false;
            }
            IReportObject ros = (IReportObject)target;
            Point delta = GetDelta(e, ros, _state);
            for (int pos = count - 1; pos >= 0; pos--)
            {
                ElementPath ep = GetSelectionModel().get(pos);
                target = ep.getLastPathComponent();
                if (!(target is IReportObject))
                    continue;
                IReportObject ro = (IReportObject)target;

                Rectangle rect = Rectangle.Empty;
                if (!isEnd)
                {
                    rect = MouseOperateState.getOperatingRect(ro, delta, _state);
                    rect.X += _pagePosition.X;
                    rect.Y += _pagePosition.Y;
                }

                if (rect.Width > 0 && rect.Height > 0)
                {
                    rect.Offset(-_pagePosition.X, -_pagePosition.Y);
                    rect.X = (int)(rect.X * scale);
                    rect.Y = (int)(rect.Y * scale);
                    rect.Offset(_pagePosition.X, _pagePosition.Y);
                    rect.Width = (int)(rect.Width * scale);
                    rect.Height = (int)(rect.Height * scale);

                    Rectangle ls = this.RectangleToScreen(lastDragRect);
                    Rectangle curRect = this.RectangleToScreen(rect);

                    SetScareRectangle(ref ls);
                    SetScareRectangle(ref curRect);

                    renderer.draw(null, ls, curRect);
                    lastDragRect = rect;
                }

                if (isEnd)
                {
                    ro.adjust(delta, _state);
                }

                if (pos == 0)
                {
                    if (rect.Width > 0 && rect.Height > 0)
                    {
                        rect.X -= _pagePosition.X * 2 - _pageBlank.X;
                        rect.Y -= _pagePosition.Y * 2;
                        RulerMark hMark = RulerMark.createHorizontal(rect);
                        _hRuler.setMarkPosition(hMark);
                        RulerMark vMark = RulerMark.createVertical(rect);
                        _vRuler.setMarkPosition(vMark);
                    }
                    else
                    {
                        SyncRulerMark();
                    }
                }
            }
            return true;
        }
        #endregion

		#region 重写鼠标事件
		/// <summary>
		/// With the left button held, the current state chooses the drag action: resize, move, the
		/// first step of creation, sizing a new object, forwarding to an extend owner, or
		/// rubber-band selection. With the button up, it sets the state and cursor for what a press
		/// would do next.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Point pt = GetOldPoint(e.Location);
			// 鼠标移动，元素操作状态需要更改，鼠标样式也有所改变
			if (e.Button == MouseButtons.Left)
			{
				if (_state.isResize())
				//当左键 按下并拉动鼠标 且操作状态为调整时 调用Resizing 
				{
					Resizing(e, false);
				}
				else if (_state.isMove())
				{
					// A press on an unselected element selects it before moving, so the drag moves
					// that element and not the previous selection.
					if (_operateTarget != null
						&& !GetSelectionModel().contains(_operateTarget))
					{
						setSelection(_operateTarget);
					}
					Moving(e, false);
					_isMoved = true;
				}
				else if (_state.isCanCreate())
				{
					// 可创建时
					StoreUndoState(ResManager.LoadKDString("创建对象", "002024030006715", SubSystemType.NotePrinting));
					// The object is created on the first movement, not on the press, at
					// _dragStartPoint. Undo is stored first, and the drag then resizes the new
					// object with resize direction 5.
					_createTarget = Create();
					//在临时容器里创建,或者在容器的子容器中创建
					_state.setOperate(5);
					_state.setResizeDirection(5);//增加对象时默认可以自由调整		
					FireAddOrDeleteControl();
				}
				else if (_state.isCreating())
				{// 创建中，在鼠标按下并且移动时  创建（调整）新增的对象
					Resizing(e, false, _createTarget);
				}
				else if (_state.isExtend())
				{
					// The rulers mark the pointer position, zoomed and shifted to ruler
					// coordinates. The drag is then passed to the extend owner with the start
					// point and both rulers.
					Point pos = GetPointAtPage(pt);
					pos.X = (int)(pos.X * scale);
					pos.Y = (int)(pos.Y * scale);
					RulerMark h1 = new RulerMark(pos.X - _pagePosition.X + _pageBlank.X, pos.X - _pagePosition.X + _pageBlank.X);
					_hRuler.setMarkPosition(h1);
					RulerMark v1 = new RulerMark(pos.Y - _pagePosition.Y, pos.Y - _pagePosition.Y);
					_vRuler.setMarkPosition(v1);
					_state.getExtendOwner().mouseDragged(this, pt, _dragStartPoint, _hRuler, _vRuler);
				}
				else
				{
					MulSelectMouseMove(e);
				}
			}
			else
			{// 鼠标左键没有按下
				// While a toolbox item is being placed, a sample object of the chosen type is
				// built so the clipboard can test whether the container under the pointer would
				// accept it.
				if (_state.isToCreate()
					&& !StringUtil.Equals(virtualTargetKey, _state.getCreateType()))
				{
					virtualCreateTarget = CreateObject(_state.getCreateType());
				}
				ElementPath target;
				if (_state.isToCreate() || _state.isCanCreate())
				{
					target = SearchTopElement(pt);
					// 创建组件时，只有target是元素的时候才执行
					if (target != null
						&& (target.getLastPathComponent() is IContainer))
					{
						object targetRoot = target.getRootPathComponent();
						IContainer targetEle = (IContainer)target.getLastPathComponent();
						int x = Util.lom2Pixel(targetEle.getInsetsXLom());
						int y = Util.lom2Pixel(targetEle.getInsetsYLom());
						int cx = Util.lom2Pixel(targetEle.getInsetsWidthLom());
						int cy = Util.lom2Pixel(targetEle.getInsetsHeightLom());
						Point pos = GetPointAtPage(pt);
						Point ptTargetAtContainer = ContainerUtil.getPointAtPage((IReportObject)targetRoot);
						Point pt1 = new Point(pos.X, pos.Y);
						pt1.Offset(-ptTargetAtContainer.X, -ptTargetAtContainer.Y);
						if (targetRoot is ICompositeContainer)
						{// 计算容器内的偏移值
							ICompositeContainer cc = (ICompositeContainer)targetRoot;
							Point relativePos = cc.getRelativePosition((IElement)targetEle);
							pt1.Offset(-relativePos.X, -relativePos.Y);

							cx = Util.lom2Pixel(cc.getSubContainerInsetsWidthLom(targetEle));
							cy = Util.lom2Pixel(cc.getSubContainerInsetsHeightLom(targetEle));
						}
						// Switches to code 4 with ruler marks when the clipboard raises no
						// objection and the point lies strictly inside the container insets;
						// otherwise returns to code 3 and clears the marks. For a composite, the
						// point is first shifted by the sub-container's relative position, and the
						// inset size is taken from the sub-container.
						if (GetClipboard().checkCanAddChild(target, virtualCreateTarget, pt1) == null && pt1.X > x && pt1.X < x + cx && pt1.Y > y && pt1.Y < y + cy)
						{
							_state.setOperate(4);
							RulerMark h31 = new RulerMark(pos.X - _pagePosition.X + _pageBlank.X, pos.X - _pagePosition.X + _pageBlank.X);
							_hRuler.setMarkPosition(h31);
							RulerMark v31 = new RulerMark(pos.Y - _pagePosition.Y, pos.Y - _pagePosition.Y);
							_vRuler.setMarkPosition(v31);
						}
						else
						{
							_state.setOperate(3);
							_hRuler.setMarkPosition(null);
							_vRuler.setMarkPosition(null);
						}
					}
					else
					{
						_state.setOperate(3);
						_hRuler.setMarkPosition(null);
						_vRuler.setMarkPosition(null);
					}
				}
				else
				{
					// Outside creation, the handle code under the pointer decides. Code 10 gives
					// state code 1; any other positive code gives code 2 with that resize
					// direction. Otherwise the state starts at 0 and the element under the pointer
					// is examined.
					int value = GetDirectionByPoint(pt);
					if (value > 0)
					{
						if (value == 10)
						{
							_state.setOperate(1);
						}
						else
						{
							_state.setOperate(2);
							_state.setResizeDirection(value);
						}
					}
					else
					{
						_state.setOperate(0);
						ElementPath current = GetSelectionModel().getCurrent();
						target = SearchTopElement(pt);
						if (target != null && !target.Equals(current))
						{
							// When the pointer is over something other than the current selection,
							// the search is repeated with a margin of handle width plus 2 pixels,
							// so points just outside an element still reach it.
							target = SearchTopElementWidthExt(pt, SelectionRenderer.BLOCK_WIDTH + 2);
						}
						if (target != null
							&& (target.getRootPathComponent() is IMouseOperate))
						{
							IMouseOperate mo = (IMouseOperate)target.getRootPathComponent();
							if (current != null)
							{
								// Only the element that owns the current selection receives
								// mouseMoved. A true result switches to code 10 and records that
								// element as the extend owner.
								if (mo == current.getRootPathComponent())
								{
									Point pos = GetPointAtPage(pt);
									if (mo.mouseMoved(e, pos))
									{
										_state.setOperate(10);
										_state.setExtendOwner(mo);
									}
								}
							}
						}
						else
						{
							// A handle code of exactly 0 sets code 1, while -1 leaves code 0.
							if (value == 0)
							{
								_state.setOperate(1);
							}
						}
					}
				}
				// The cursor reflects the state chosen above. OnMouseDown checks this cursor to
				// choose its path.
				Cursor = _state.getCursor();
			}
		}

		/// <summary>
		/// Focuses the parent and shows the popup menu for any non-left button. For the left
		/// button, it records the unscaled start point and clears _isMoved. With the default
		/// cursor, or in extend mode when the cursor is not a split cursor, it finds the target,
		/// applies the selection rules, opens an editor on a double click, and starts a rubber band
		/// when the page itself was hit. Otherwise, in state none, a press on an unlocked top-level
		/// element that does not fill both axes arms a move.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Parent.Focus();
			if (e.Button != MouseButtons.Left)
			{
				// 右键显示菜单
				PopupMenu(e);
			}
			else
			{
				Point pt = GetOldPoint(e.Location);
				_dragStartPoint = pt;
				_isMoved = false;
				if (Cursor.Equals(Cursors.Default) || (_state.isExtend() &&! Cursor.Equals(Cursors.VSplit) && !Cursor.Equals(Cursors.HSplit)))
				{
					ElementPath target = null;
					if (_state.isExtend())
					{
						target = _state.getExtendOwner().getSelection(pt);
						// ClearState also empties _dragStartPoint, which was set just above.
						ClearState();
					}
					if (target == null)
					{
						target = SearchTopElement(pt);
					}
					if (target != null)
					{
						//设置选择
						Selecting(e, target);
						if (e.Clicks == 2)
						{
							doubleClick(e, target);
						}
						if (target.getLastPathComponent() is IR1Page)
						{
							MulSelectMouseDown(e);
						}
						Invalidate();
					}
				}
				else
				{
					if (_state.isNone())
					{
						// 原来选中的控件
						ElementPath target = SearchTopElement(pt);
						if (target != null)
						{
							// A path of one component means a top-level element, not a sub-element
							// of a composite.
							if (target.getPathCount() == 1
								&& !(target.getLastPathComponent() is IR1Page))
							{
								IReportObject ro = (IReportObject)
									target.getRootPathComponent();
								if (!ro.isLocked())
								{
									if (!(ro.isHorizontalFill() && ro.isVerticalFill()))
									{
										_operateTarget = target;
										_state.setOperate(1);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The right button shows the popup menu. Otherwise the state decides what to commit: a
		/// resize (undo, adjust, mark dirty, relayout the children), a move only after real motion,
		/// the end of a creation, or the release of an extend drag. The states before creation
		/// return early. Paths that do not return early end in ClearState.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Right)
			{
				// 右键显示菜单
				PopupMenu(e);
				return;
			}
			if (_state.isResize())
			{//调整大小
				StoreUndoState(ResManager.LoadKDString("调整大小", "002024030006718", SubSystemType.NotePrinting));
				IReportObject rot = Resizing(e, true);
				GetModel().IsDirty = true;
				ContainerUtil.layoutChildren(rot);
				Invalidate();
			}
			else if (_state.isMove() && _isMoved)
			{
				StoreUndoState(ResManager.LoadKDString("移动对象", "002024030006712", SubSystemType.NotePrinting));
				if (Moving(e, true))
				{
					//添加强制标识，否则关闭后提示还存在编辑信息
					GetModel().IsDirty = true;
					Invalidate();
				}
			}
			else
			{
				if (_state.isToCreate())
				{
					return;
				}
				else if (_state.isCanCreate())
				{
					return;
				}
				else if (_state.isCreating())
				{
					//创建完步骤，调整大小，刷新画布，选中新建对象
					Resizing(e,true, _createTarget);
					// After creation, the root of the new element's parent path is laid out again
					// and the new element becomes the selection.
					ContainerUtil.layoutChildren((IReportObject)_createTarget.getParent().getRootPathComponent());
					setSelection(new ElementPath(_createTarget));
					Invalidate();
					//按住Ctrl键时保持待创建状态
					if ((ModifierKeys != Keys.None) && (ModifierKeys & Keys.Control) != 0)
					{
						_state.setOperate(3);
						return;
					}
					_state.setOperate(0);
				}
				else
				{
					// The extend release marks the model dirty and returns before ClearState, so
					// the state code stays as it was.
					if (_state.isExtend())
					{
						Point pt = GetOldPoint(e.Location);
						_state.getExtendOwner().mouseReleased(this, pt, _dragStartPoint, null);
						Invalidate();
						GetModel().IsDirty = true;
						return;
					}
					MulSelectMouseUp(e);
				}
			}
			//进入None状态
			ClearState();
		}
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
		}
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
		}
        #endregion
        IConfigFileCreator _popupMenuConfigCreator = null;

        /// <summary>
        /// 弹出菜单
        /// </summary>
        private void PopupMenu(MouseEventArgs evt)
        {
			// The bar manager and the menu manager are created on the first call, reading
			// PopupMenuConfigCreator at that moment; a creator assigned later is not picked up.
			// Each call rebuilds the menu and attaches it as this control's context menu. This
			// runs on both the right-button press and the release.
			if (popupMenuManager == null)
			{
				// DevExpress控件中的菜单栏管理类
				barManager = new BarManager();
				barManager.Form = this;
				popupMenuManager = new PopupMenuManager(PopupMenuConfigCreator, 
					this);
			}
			PopupMenu popupMenu = popupMenuManager.UpdateMenu(null, barManager);
			barManager.SetPopupContextMenu(this, popupMenu);
		}

        /// <summary>
        /// 弹出菜单配置文件创建器
        /// </summary>
        public IConfigFileCreator PopupMenuConfigCreator
        {
            get { return _popupMenuConfigCreator; }
            set { _popupMenuConfigCreator = value; }
        }

        /// <summary>
        /// Shift asks the root IMouseOperate element which paths to add around the clicked one.
        /// Ctrl toggles the path, never removes the last selected one, and adds only when the model
        /// allows it. With no modifier the selection is replaced. Shift is tested first, so
        /// Shift+Ctrl acts as Shift.
        /// </summary>
        private void Selecting(MouseEventArgs e, ElementPath elePath)
        {
            bool ctrDown = (ModifierKeys & Keys.Control) != 0;
            bool shiftDown = (ModifierKeys & Keys.Shift) != 0;
            if (shiftDown)
            {
                //add the nearest MouseOperate's organic Elements
                //needn't check the contains, for add will checked contains
                object target = elePath.getRootPathComponent();
                if (target is IMouseOperate
                    && GetSelectionModel().isCanAdd(elePath))
                {
                    ElementPath[] elementPaths = ((IMouseOperate)target).getSelection(GetSelectionModel(), elePath);
                    if (elementPaths != null)
                    {
                        addSelection(elementPaths);
                    }
                }
            }
            else if (ctrDown)
            {
                if (GetSelectionModel().contains(elePath))
                {
                    if (GetSelectionModel().size() > 1)
                    {
                        //remove the appointed
                        removeSelection(elePath);
                    }
                }
                else
                {
                    if (GetSelectionModel().isCanAndByCtr(elePath))
                    {
                        addSelection(elePath);
                    }
                }
            }
            else
            {
                setSelection(elePath);
            }
        }

        /// <summary>
        /// Resets all drag fields and sets the state to code 0, then raises ControlCreatedAfter. It
        /// runs at the end of OnMouseUp and Moving(int), not only after a creation.
        /// </summary>
        private void ClearState()
        {
            _dragStartPoint = Point.Empty;
            lastDragRect = Rectangle.Empty;
            _operateTarget = null;
            _createTarget = null;
            virtualTargetKey = null;
            _state.setOperate(0);
            FireControlCreatedAfter();
        }

        /// <summary>
        /// The rulers are synced only when SelectChanged has a subscriber.
        /// </summary>
        public void FireSelectedChanged(object sender)
        {
            if (SelectChanged != null)
            {
                SyncRulerMark();
                SelectChanged(sender, EventArgs.Empty);
            }
        }

		public event EventHandler SelectChanged;

		public event EventHandler ControlCreatedAfter;

		public event EventHandler AddOrDeleteControl;

		public event EventHandler PageResize;

		public void FireAddOrDeleteControl()
		{
			if (AddOrDeleteControl != null)
			{
				AddOrDeleteControl(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// ControlCreatedAfter is raised only when SelectChanged also has a subscriber.
		/// </summary>
		protected void FireControlCreatedAfter()
		{
			if (SelectChanged != null)
			{
				if (ControlCreatedAfter != null)
				{
					ControlCreatedAfter(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Deletes one path without storing undo state, then reselects and relayouts the same way
		/// DeleteSelection does.
		/// </summary>
		public void DeleteAppointed(ElementPath ep)
		{
			ElementPath newSelection = DeleteElement(ep);
			AfterDeleteElement(newSelection);
		}

		/// <summary>
		/// Delete target 若返回值非null，需要调整这个返回值的布局
		/// </summary>
		/// <param name="ep"></param>
		/// <returns>删除后，需要再次选中的</returns>
		private ElementPath DeleteElement(ElementPath ep)
		{
			// A page that is not a LayerObject is never deleted. A report object is removed from
			// the model and its parent path is returned. Any other element, such as an insertion
			// or split point, is removed from its composite owner, which is returned, and group
			// rows refresh the owner's tree node. If the model refuses, an IKeyboardOperate
			// element handles the delete key itself, the model is marked dirty when that reports
			// success, and null is returned.
			IReportObject owner = (IReportObject)ep.getRootPathComponent();
			if (owner is IR1Page
                && !(owner is LayerObject))
            {
				//页不能删除
				return null;
			}
			IElement target = (IElement)ep.getLastPathComponent();
			bool deleted;
			ElementPath newSelection = null;
			if (target is IReportObject)
			{
				newSelection = ((IReportObject)target).getParent();
				deleted = GetModel().RemoveReportObject((IReportObject)target);
			}
			else
			{//插入点与分割点删除
				newSelection = new ElementPath(owner);
				deleted = GetModel().removeElement((ICompositeObject)owner, target);
				if (deleted && target is AbstractGroupRow)
				{
					UpdateTreeNode(owner);
				}
			}
			if (deleted == false)
			{
				object lastEle = ep.getLastPathComponent();
				if (lastEle is IKeyboardOperate)
				{
					bool ret = ((IKeyboardOperate)lastEle).keyboardDeletePressed();
					if (ret)
					{
						GetModel().IsDirty = true;
					}
				}
				return null;
			}
			return newSelection;
		}


		/// <summary>
		/// 删除元素后，选中新的元素并重新布局
		/// </summary>
		/// <param name="newSelection">删除后需要选中的元素路径，如果没有删除任何元素则为null</param>
		private void AfterDeleteElement(ElementPath newSelection)
		{
			// A null path means nothing was deleted. The selection is kept, and only the state and
			// the display are reset.
			if (newSelection != null)
			{
				setSelection(newSelection);

				IReportObject owner = (IReportObject)newSelection.getRootPathComponent();
				ContainerUtil.layoutChildren(owner);
			}
			_state.setOperate(0);
			Invalidate();
		}

		/// <summary>
		/// 删除此页面中选中的元素
		/// </summary>
		public void DeleteSelection()
		{
			// Undo is stored once for the whole batch. Paths are processed from last to first, so
			// removing entries does not shift the ones still to visit. If a selected root is a
			// page that is not a LayerObject, the method returns at that point without
			// AfterDeleteElement; paths later in the list have already been processed. The first
			// successful deletion in this backward walk decides the new single selection.
			StoreUndoState(ResManager.LoadKDString("删除", "002024030006622", SubSystemType.NotePrinting));
			ReportSelectionModel selectionModel = GetSelectionModel();
			ElementPath newSelection = null;
			// 多选
			for (int i = selectionModel.size() - 1; i >= 0; i--)
			{
				ElementPath ep = selectionModel.get(i);
				IReportObject owner = (IReportObject)ep.getRootPathComponent();
				if (owner is IR1Page
                    && !(owner is LayerObject))
				{
					//不允许删除页
					return;
				}
				ElementPath np = DeleteElement(ep);
				if (np != null)
				{
					selectionModel.remove(ep);
					//保存第一删除的路径
					if (newSelection == null)
					{
						newSelection = np;
					}
				}
			}
			//多个删除为单个选中
			AfterDeleteElement(newSelection);
		}

		/// <summary>
		/// 创建对象
		/// </summary>
		/// <returns></returns>
		private IReportObject Create()
		{
			// Places a new object of the current create type at the drag start. The point becomes
			// page-relative, then relative to the hit container: minus the owner's page point,
			// minus the sub-container's relative position for a composite owner, minus the
			// container insets. Example: point (150, 120), owner at (100, 100) and insets at (5,
			// 5) give (45, 15) pixels, which are converted to lom units. The hit test must land on
			// a container, because the last path component is cast to IContainer.
			Point pt = GetPointAtPage(_dragStartPoint);
			ElementPath tsContainerEle = SearchTopElement(_dragStartPoint);//当前选中的容器和容器对象
			IContainer hostEle = (IContainer)tsContainerEle.getLastPathComponent();
			IReportObject owner = (IReportObject)tsContainerEle.getRootPathComponent();
			Point ptHostAtContainer = ContainerUtil.getPointAtPage(owner);
			Point pt1 = new Point(pt.X, pt.Y);
			pt1.Offset(-ptHostAtContainer.X, -ptHostAtContainer.Y);
			if (owner is ICompositeObject)
			{//容器为组合容器时，其子容器将会有独立的相对位移
				ICompositeObject cc = (ICompositeObject)owner;
				Point relativePos = cc.getRelativePosition((IElement)hostEle);
				pt1.Offset(-relativePos.X, -relativePos.Y);
			}
			// pt1是相对组合容器的坐标，hostEle相对组合容器的左上角位置
			pt1.Offset(-Util.lom2Pixel(hostEle.getInsetsXLom()), -Util.lom2Pixel(hostEle.getInsetsYLom()));
			int lomX = Util.pixel2Lom(pt1.X);
			int lomY = Util.pixel2Lom(pt1.Y);
			IReportObject reportObj = CreateObject(_state.getCreateType());
			reportObj.setXLom(lomX);
			reportObj.setYLom(lomY);
			// The container supplies layout parameters for the drop point. The model adds the
			// object with them, and addingRequestFill runs only after the object is in the
			// container.
			string layoutParms = hostEle.getLayoutParm(pt1);
			ICompositeContainer cc1 = null;
			if (owner is ICompositeContainer)
			{
				cc1 = (ICompositeContainer)owner;
			}
			//放到宿主容器中
			GetModel().AddReportObject(cc1, hostEle, reportObj, layoutParms);
			Util.addingRequestFill((IContainer)hostEle, reportObj);
			// 绑定_DBTemplateId
			if (DataManager != null && hostEle is AbstractElement)
			{
				// With a data manager, the new object takes the host's DBTemplateId, grid cells
				// receive it too, and the object and its cells are flagged IsNewCreate.
				reportObj.DBTemplateId = (hostEle as AbstractElement).DBTemplateId;
				InitObjectDBTemplateId(reportObj, false);
			}
			if (DataManager != null && reportObj is AbstractElement)
			{
				(reportObj as AbstractElement).IsNewCreate = true;
				InitObjectDBTemplateId(reportObj, true);
			}
			return reportObj;
		}

		/// <summary>
		/// 创建对象
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private IReportObject CreateObject(string type)
		{
			// Returns a new object from the first toolbox item whose key equals the type, or null
			// when no key matches.
			foreach (IToolboxItem xmlTrans in xmlTransChain)
			{
				if (xmlTrans.getKey() == type)
				{
					IElement e = xmlTrans.getAnObjectFactory().create();
					return (IReportObject)e;
				}
			}
			return null;
		}

		/// <summary>
		/// 将放置的组件可以自动找到所包含的所有的数据源
		/// </summary>
		/// <param name="ro"></param>
		private void InitObjectDBTemplateId(IReportObject ro, bool isNewCreate)
		{
			// Only grids are changed. Each non-null cell of each row gets the grid's DBTemplateId,
			// and also IsNewCreate when isNewCreate is true. Grids with no rows, and all other
			// objects, are left as they are.
			if (ro is AbstractGrid)
			{
				AbstractGrid ag = ro as AbstractGrid;
				int rowscCount = ag.getRowsCount();
				if (rowscCount <= 0)
					return;
				else
				{
					for (int i = 0; i < rowscCount; i++)
					{
						AbstractRow ar = ag.getRow(i);
						if (ar == null) continue;
						for (int j = 0; j < ar.getCellCount(); j++)
						{
							AbstractCell ac = ar.getCell(j);
							if (ac == null) continue;
							ac.DBTemplateId = ro.DBTemplateId;
							if (isNewCreate && ac != null)
                            {
								ac.IsNewCreate = isNewCreate;
                            }
						}
					}
				}
			}
		}
		#region 比例切换 事件处理
		/// <summary>
		/// Example: with ScreenScare 1.5, (100, 40, 200, 60) becomes (150, 60, 300, 90). Fractions
		/// are truncated.
		/// </summary>
		private void SetScareRectangle(ref Rectangle rect)
        {
			if (ScreenScare != 1)
			{
                rect.X = (int)(rect.X * ScreenScare);
                rect.Y = (int)(rect.Y * ScreenScare);
                rect.Width = (int)(rect.Width * ScreenScare);
                rect.Height = (int)(rect.Height * ScreenScare);
			}
		}
		#endregion

		private DevExpress.XtraBars.BarManager barManager;//菜单管理对象
		/// <summary>
		/// Ends a rubber-band selection. It releases the mouse capture and the cursor clip, erases
		/// the last frame by drawing it again, then selects what the band hit. When nothing is hit
		/// the old selection is kept; otherwise the selection is cleared and each allowed path is
		/// added.
		/// </summary>
		private void MulSelectMouseUp(MouseEventArgs e)
		{
			if (!_mouseIsDown)
			{
				_mouseIsDown = false;  //如果上次是移动操作，则跳过
			}
			else
			{
				Capture = false;
				// 取消鼠标限制
				Cursor.Clip = Rectangle.Empty;
				_mouseIsDown = false;
				DrawRectangle();
				Point startPoint = new Point(_mouseRect.X, _mouseRect.Y);
				// The band's start corner is converted to page coordinates. SearchTopElementCore
				// applies the signed width and height of _mouseRect to it.
				Point startPointInPage = GetPointAtPage(startPoint);
				//将扫描到的绝对路径全部在Model中
				List<ElementPath> listElement = SearchTopElement4MulSelect(startPointInPage, 0);
				if (listElement == null || listElement.Count == 0)
				{
					_mouseRect = Rectangle.Empty;
					return;
				}
				GetSelectionModel().clear();
				foreach (ElementPath elementPath in listElement)
				{
					if (GetSelectionModel().isCanAdd(elementPath))
					{
						// addSelection raises SelectChanged and syncs the rulers once for each
						// added path.
						addSelection(elementPath);
					}
				}
                this.Invalidate();
				_mouseRect = Rectangle.Empty;
			}
		}

		/// <summary>
		/// 框选时调整选择框
		/// </summary>
		private void MulSelectMouseMove(MouseEventArgs e)
		{
			// Updates the frame only while a rubber band is active and the pointer is still inside
			// the page; otherwise the frame keeps its last size.
			if (!_mouseIsDown)
				return;
			Point pos = GetOldPoint(e.Location);
			Point pt = GetPointAtPage(pos);
				if (_currentPage == null || !_currentPage.isPointInside(pt, 0))
				{
					return;
				}
				ResizeToRectangle(pos);
		}
        #region 模拟调整对象边界框的操作
        /// <summary>
        /// OnMouseDown
        /// </summary>
        /// <param name="e"></param>
        private void MulSelectMouseDown(MouseEventArgs e)
        {
            _mouseIsDown = true;
            Point startPoint = GetOldPoint(e.Location);
            DrawStart(startPoint);
        }
        /// <summary>
        /// 调整多选框的大小
        /// </summary>
        /// <param name="p"></param>
        private void ResizeToRectangle(Point p)
        {
            // DrawReversibleFrame inverts pixels, so drawing the old frame again erases it before
            // the size changes and the new frame is drawn.
            DrawRectangle();
            _mouseRect.Width = p.X - _mouseRect.Left;
            _mouseRect.Height = p.Y - _mouseRect.Top;
            DrawRectangle();
        }
        /// <summary>
        /// 绘制多选的虚线框
        /// </summary>
        private void DrawRectangle()
        {
            // Screen coordinates are needed because DrawReversibleFrame draws on the screen, not
            // on a control surface.
            Rectangle DrawRectangle = this.RectangleToScreen(_mouseRect);
            ControlPaint.DrawReversibleFrame(DrawRectangle, Color.White, FrameStyle.Dashed);
        }
        /// <summary>
        /// 修改绘制起点坐标
        /// </summary>
        /// <param name="startPoint"></param>
        private void DrawStart(Point startPoint)
        {
            //设置鼠标光标追踪，注意：拖动完毕后，需要释放
            this.Capture = true;
            //设置鼠标光标移动区域
            Cursor.Clip = this.RectangleToScreen(new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height));
            //绘制实验矩形参数
            _mouseRect = new Rectangle(startPoint.X, startPoint.Y, 0, 0);
        }
        #endregion
        /// <summary>
        /// 获取当前点下的对象路径
        /// </summary>
        /// <param name="pointAtContainer">容器坐标</param>
        /// <param name="extOutsideObj">额外范围，目的是为光标处于外部时提高响应灵敏度</param>
        /// <returns></returns>
        private List<ElementPath> SearchTopElement4MulSelect(Point pointAtContainer, int extOutsideObj)
        {
            // Returns null when no page is set or the start point lies outside the page. Otherwise
            // it collects paths from the page's direct children.
            if (_currentPage == null ||
                !_currentPage.isPointInside(pointAtContainer, extOutsideObj))
                return null;
            List<ElementPath> ret = SearchTopElementCore(_currentPage, pointAtContainer, extOutsideObj);
            return ret;
        }

        /// <summary>
        /// 多选取对象方法
        /// </summary>
        /// <param name="container"></param>
        /// <param name="pointAtPage"></param>
        /// <returns></returns>
        private List<ElementPath> SearchTopElementCore(IContainer container, Point pointAtPage, int extOutsideObj)
        {
            // Builds the band from the start point and the signed size; for example, start (50,
            // 40) with size (-30, 20) gives left 20, top 40, right 50, bottom 60. A child is
            // chosen when its top-left corner lies in the band, with the right and bottom edges
            // excluded by Rectangle.Contains. A container adds the element a point hit test finds
            // inside it, and LayerObject containers are skipped. A composite adds hits inside its
            // sub-containers plus itself. Other objects add themselves.
            if (container.getChildrenCount() == 0)
                return null;
            //相对拖选范围的坐标
            Rectangle thisRectangle = Rectangle.FromLTRB(Math.Min(pointAtPage.X, pointAtPage.X + _mouseRect.Width), Math.Min(pointAtPage.Y, pointAtPage.Y + _mouseRect.Height),
                Math.Max(pointAtPage.X, pointAtPage.X + _mouseRect.Width), Math.Max(pointAtPage.Y, pointAtPage.Y + _mouseRect.Height));
            List<ElementPath> listElement = new List<ElementPath>();
            foreach (object child in container.getChildren())
            {
                IReportObject ro = (IReportObject)child;
                Rectangle rect = ro.getRectAtPage();
                // 获取选框类包含最左边对应的点
                if (thisRectangle.Contains(new Point(rect.X, rect.Y)))
                {
                    if (ro is IContainer)
                    {
                        if (ro is LayerObject)
                        {
                            continue;
                        }
                        // 如果是容器，递归便利判断
                        ElementPath eleSub = SearchTopElement(ro as IContainer, pointAtPage, extOutsideObj);
						if (eleSub != null)
						{
							listElement.Add(eleSub);
						}
                    }
                    else if (ro is ICompositeObject)
                    {
                        IElement[] subEles = ((ICompositeObject)ro).getViewSubElements();
                        for (int i = 0; i < subEles.Length; i++)
                        {
                            if (((ICompositeObject)ro).isPointInSubElement(subEles[i], pointAtPage))
                            {
                                if (subEles[i] is IContainer)
                                {
                                    ElementPath eleSub = SearchTopElement(subEles[i] as IContainer, pointAtPage, extOutsideObj);
									if (eleSub != null)
									{
										listElement.Add(eleSub);
									}
								}
                            }
                        }
                        listElement.Add(new ElementPath(ro));
                    }
                    else
                    {
                        listElement.Add(new ElementPath(ro));
                    }
				}
            }
            return listElement;
        }
        #region 鼠标点转换
        /// <summary>
		/// 获不缩放的Point
		/// </summary>
		/// <param name="newPoint"></param>
		/// <returns></returns>
		private Point GetOldPoint(Point newPoint)
        {
			/* 通过提高比例下的坐标矫正到原来的坐标 */
            Point oldPoint = new Point(newPoint.X, newPoint.Y);
            // Reverses the paint transform: removes the page origin, divides by the scale, and
            // adds the origin back, giving an unscaled point in control coordinates. Example:
            // origin (25, 25), scale 2 and point (125, 85) give (75, 55).
            oldPoint.Offset(-_pagePosition.X, -_pagePosition.Y);
            oldPoint.X = (int)(oldPoint.X / scale);
			oldPoint.Y = (int)(oldPoint.Y / scale);
            oldPoint.Offset(_pagePosition.X, _pagePosition.Y);
            return oldPoint;
        }
        #endregion

        public float GetScale()
        {
            return scale;
        }
        public void SetScale(float scale)
        {
            // Only stores the factor and requests no repaint. _pagePosition, which GetOldPoint
            // uses, is refreshed on the next OnPaint.
            this.scale = scale;
        }

        /// <summary>
        /// An implementation of this interface is held through setExtendedRenderer.
        /// </summary>
        public interface IExtendedRenderer
        {
            void DrawUnderPage(Graphics g);
            void DrawUponPage(Graphics g);
        }
    }
}
