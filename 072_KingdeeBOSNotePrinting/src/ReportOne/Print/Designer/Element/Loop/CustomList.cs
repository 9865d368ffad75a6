/*
 * Models a custom list that owns exactly one LoopContainer and exposes it as its only
 * sub-container and sub-element. Children can be added or removed only through that container, and
 * each added child receives the path [this list, container] as its parent. Setting the list's
 * width or height also sets the container's size or shrinks it, so it fits within the list. A
 * bound data source supplies the name that UpdateFieldInfo uses to refresh the field value kept on
 * the container. The list also stores layout flags and lazily creates a transpose model, a
 * renderer and a selection renderer.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop
{
	public class CustomList : Kingdee.BOS.NotePrinting.ReportOne.Common.Element.AbstractReportObject, Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO.ICompositeContainer, Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO.ICompositeObject, Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBind, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IPropertyUnsupported
	{
		/// <summary>
		/// Created together with the list and assigned nowhere else, so every path, rectangle and
		/// tree node refers to this one container.
		/// </summary>
		private LoopContainer _loopContainer = new LoopContainer();

		/// <summary>
		/// Returned by GetDataSource. Its data-source name selects the object that UpdateFieldInfo
		/// fetches from the data manager.
		/// </summary>
		private Kingdee.BOS.NotePrinting.ReportOne.Common.Data.BindDataSource _bindDs = new Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data.R1PrintBindDataSource();

		/// <summary>
		/// Defaults: horizontal repeat is on, while adjust-height, use-out-width and blank-row
		/// strategy are off. In this class the flags are only stored and returned.
		/// </summary>
		private bool _isRepeatHorizontal = true;

		private bool _isAdjustHeight = false;

		private bool _isUseOutWidth = false;

		private bool _blankRowStrategy = false;

		private TransposeDataModel _transposeModel;

		/// <summary>
		/// Cached, so CreateRenderer returns the same CustomGridRenderer on every call.
		/// </summary>
		private Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.IReportObjectRenderer _render;

		private Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Selection.ICompositeSelectionRenderer _innerSelectionRenderer;

		/// <summary>
		/// A negative container width is replaced by a third of the list width. Otherwise the
		/// container shrinks to the list width only when it is wider. For example, width 900 on a
		/// new container sets 300, a later width 200 sets 200, and width 600 leaves 300 as it is.
		/// </summary>
		public override void setWidthLom(int width)
		{
			base.setWidthLom(width);
			if (_loopContainer.getWidthLom() < 0)
			{
				_loopContainer.setWidthLom(width / 3);
			}
			else if (width < _loopContainer.getWidthLom())
			{
				_loopContainer.setWidthLom(width);
			}
		}

		public override void setHeightLom(int height)
		{
			base.setHeightLom(height);
			if (_loopContainer.getHeightLom() < 0)
			{
				// When the container height is still negative it is derived from the list's
				// width-to-height ratio by integer division, so the width should be set first.
				// Width 900 and height 200 give 4 > 3, so the container takes 200. Width 600 and
				// height 200 give 3, so it takes 200 / 3 = 66. Height 0 on this path throws
				// DivideByZeroException.
				if (getWidthLom() / height > 3)
				{
					_loopContainer.setHeightLom(height);
				}
				else
				{
					_loopContainer.setHeightLom(height / 3);
				}

			}
			else if (height < _loopContainer.getHeightLom())
			{
				_loopContainer.setHeightLom(height);
			}
		}

		public override System.String GetType()
		{
			return Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.R1PrintConstant.Node_CustomList;
		}

		public override System.String GetIdPrefix()
		{
			return "customList";
		}

		public override System.String GetTypePrompt()
		{
			return Kingdee.BOS.Resource.ResManager.LoadKDString("\u81ea\u5b9a\u4e49\u5217\u8868", "002425000001470", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]);
		}

		public override System.String[] GetPropertyPanelKeys(Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO.ICompositeObject co)
		{
			return new System.String[]{Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.Border, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.ReportObjectCommon};
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.IPropertyPanel getExtendPropertyPanel(System.String key)
		{
			return null;
		}

		protected override Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.IReportObjectRenderer CreateRenderer()
		{
			if (_render == null)
			{
				_render = new Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer.CustomGridRenderer();
			}

			return _render;
		}

		public LoopContainer getLoopContainer()
		{
			return _loopContainer;
		}

		/// <summary>
		/// Returns a new one-element array on every call, holding the owned container.
		/// </summary>
		public Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IContainer[] getSubContainers()
		{
			return new Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IContainer[]{_loopContainer};
		}

		public void addChild(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IContainer subElement, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IReportObject child)
		{
			// Any container other than the owned one is rejected with ArgumentException before
			// anything changes.
			if (subElement != _loopContainer)
			{
				throw new System.ArgumentException("SubElement must be loop-Container it owned.");
			}

			_loopContainer.addChild(child, null);
			// The parent path is set after the child is added and is always [this list,
			// container], built by makeElementPath.
			Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath p = makeElementPath(_loopContainer);
			child.setParent(p);
		}

		public void removeChild(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IContainer subElement, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IReportObject child)
		{
			// Same ownership check as addChild. After removal the child's parent is cleared to
			// null.
			if (subElement != _loopContainer)
			{
				throw new System.ArgumentException("SubElement must be loop-Container it owned.");
			}

			_loopContainer.removeChild(child);
			child.setParent(null);
		}

		/// <summary>
		/// Reads the insets directly from whichever container is passed, with no ownership check.
		/// </summary>
		public int getSubContainerInsetsHeightLom(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IContainer subElement)
		{
			return subElement.getInsetsHeightLom();
		}

		public int getSubContainerInsetsWidthLom(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IContainer subElement)
		{
			return subElement.getInsetsWidthLom();
		}

		public void layoutAllSubContainer()
		{
		}

		public void applySubElementStyle(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement ele, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes sa)
		{
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement[] getAllSubElements()
		{
			return new Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement[]{_loopContainer};
		}

		/// <summary>
		/// No sub-element has nested elements here, so null is returned for any argument.
		/// </summary>
		public Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement[] getSubSubElements(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement ele)
		{
			return null;
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement[] getViewSubElements()
		{
			return getAllSubElements();
		}

		/// <summary>
		/// Created once, with this list set as its composite object, and reused afterwards.
		/// </summary>
		public Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Selection.ICompositeSelectionRenderer getInnerSelectionRenderer()
		{
			if (_innerSelectionRenderer == null)
			{
				_innerSelectionRenderer = new CustomSelectionRenderer();
				_innerSelectionRenderer.setCompositeObject(this);
			}

			return _innerSelectionRenderer;
		}

		public System.Drawing.Point getRelativePosition(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement ele)
		{
			return new System.Drawing.Point(0, 0);
		}

		public System.Drawing.Rectangle getSubElementRectangle(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement ele)
		{
			// Ignores ele and returns the container's size converted with Util.lom2Pixel, anchored
			// at 0,0 in list coordinates.
			return new System.Drawing.Rectangle(0, 0, Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(_loopContainer.getWidthLom()), Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(_loopContainer.getHeightLom()));
		}

		public bool isPointInSubElement(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement ele, System.Drawing.Point ptAtPage)
		{
			// Converts the page point into list-relative coordinates using the list's page
			// position, then tests it with strict comparisons, so edge points are outside. With
			// the list at (100,50) and a 200x100 container, page point (150,80) becomes (50,30)
			// and is inside, while (100,80) becomes (0,30) and is outside.
			System.Drawing.Point relativePt = new System.Drawing.Point(ptAtPage.X, ptAtPage.Y);
			System.Drawing.Point offset = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.ContainerUtil.getPointAtPage(this);
			relativePt.Offset(-offset.X, -offset.Y);
			System.Drawing.Rectangle bnds = getSubElementRectangle(ele);
			int boundsRight = bnds.X + bnds.Width;
			int boundsBottom = bnds.Y + bnds.Height;
			return (relativePt.X > bnds.X) && (relativePt.X < boundsRight) && (relativePt.Y > bnds.Y) && (relativePt.Y < boundsBottom);
		}

		/// <summary>
		/// Sub-elements cannot be removed; removeSubElement also returns false.
		/// </summary>
		public bool isSubElementCanRemove(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement ele)
		{
			return false;
		}

		public bool removeSubElement(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement ele)
		{
			return false;
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath makeElementPath(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement ele)
		{
			// Only the owned container has a path, [this, container]. Any other element yields
			// null.
			if ((ele == _loopContainer))
			{
				return new Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath(new object[]{this, ele});
			}

			return null;
		}

		public Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes mixSubElementStyle(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement ele)
		{
			// Uses the element's own non-null style attributes as they are, without mixing in the
			// list's style.
			return ele.GetNotNullSA();
		}

		public virtual void updateStructureTree(Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core.Updater treeUpdater, System.Windows.Forms.TreeNode nodeSelf)
		{
			// Adds one node for the container under this list's node, and fills it with child
			// nodes only when the container has children.
			Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core.Node nodeContainer = treeUpdater.CreateNode(_loopContainer, _loopContainer.GetTypePrompt());
			nodeSelf.Nodes.Add(nodeContainer);
			if (_loopContainer.getChildrenCount() > 0)
			{
				treeUpdater.UpdateContainer(nodeContainer, _loopContainer);
			}
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath[] getSelection(Kingdee.BOS.NotePrinting.ReportOne.Common.Model.ReportSelectionModel selectionModel, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath epSelecting)
		{
			// The proposed path becomes the whole selection only when nothing is selected at the
			// moment. Otherwise the result is null.
			Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath current = selectionModel.getCurrent();
			if (current == null)
			{
				return new Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath[]{epSelecting};
			}

			return null;
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath getSelection(System.Drawing.Point ptAtPage)
		{
			return null;
		}

		private bool isNearEnough(int value, int target)
		{
			return Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.isNearEnough(value, target, 3);
		}

		/// <summary>
		/// After an adjustment, the sub-container layout is run again through
		/// layoutAllSubContainer.
		/// </summary>
		public override void afterAdjusted()
		{
			layoutAllSubContainer();
		}

		/// <summary>
		/// The list itself refuses dragged field bindings, unlike a layout grid cell.
		/// </summary>
		public virtual bool IsDraggedCanBind(object mc, Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field mf, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement subElement)
		{
			return false;
		}

		public virtual void BindDraggedData(System.String dsName, Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field mf, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement subElement, System.Windows.Forms.Control ctrl, System.String promptTitle, System.Object mouseEvent)
		{
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBindDataSource GetDataSource()
		{
			return _bindDs;
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBindField GetBindField()
		{
			return null;
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBindField GetDisplayField()
		{
			return null;
		}

		public System.Collections.IList getUnsupportedPropertyKeys()
		{
			// Marks NSP_NoPrint as the one unsupported key, as a layout grid cell does.
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
			list.Add(Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.PanelElementCommon.NSP_NoPrint);
			return list;
		}

		public void UpdateFieldInfo(Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IR1DataManager dm)
		{
			// Fetches the object named by the bound data source, and stops with no change when the
			// data manager returns null.
			object ds = dm.GetObject(GetDataSource().GetDs());
			if (ds == null)
			{
				return;
			}

			Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.ICellValue icVal = _loopContainer.getValue();
			// Only a container value with cell type code 2 is refreshed. DataUtil.updateFieldInfo
			// derives a new field from the CellField and the data object. A non-null result
			// replaces the value with a new CellField, and a null result keeps the old one.
			if (icVal != null && icVal.getCellType() == 2)
			{
				Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.CellField cf = (Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.CellField)icVal;
				Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field newField = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.DataUtil.updateFieldInfo(cf, ds);
				if (newField != null)
				{
					_loopContainer.setValue(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.CellField.create(newField));
				}
			}
		}

		public void setRepeatHorizontal(bool isHR)
		{
			_isRepeatHorizontal = isHR;
		}

		public bool isRepeatHorizontal()
		{
			return _isRepeatHorizontal;
		}

		public void setAdjustHeight(bool isAdjustHeight)
		{
			_isAdjustHeight = isAdjustHeight;
		}

		public bool isAdjustHeight()
		{
			return _isAdjustHeight;
		}

		public void setUseOutWidth(bool isUseOutWidth)
		{
			_isUseOutWidth = isUseOutWidth;
		}

		public bool isUseOutWidth()
		{
			return _isUseOutWidth;
		}

		public void setBlankRowStrategy(bool blankRowStrategy)
		{
			_blankRowStrategy = blankRowStrategy;
		}

		public bool isBlankRowStrategy()
		{
			return _blankRowStrategy;
		}

		/// <summary>
		/// Creates the transpose model on the first request and again after
		/// setTransposeModel(null), so this getter never returns null.
		/// </summary>
		public TransposeDataModel getTransposeModel()
		{
			if (_transposeModel == null)
			{
				_transposeModel = new TransposeDataModel();
			}

			return _transposeModel;
		}

		public void setTransposeModel(TransposeDataModel model)
		{
			_transposeModel = model;
		}

		public override int ElementType
		{
			get
			{
				return 6014;
			}

		}
	}
}
