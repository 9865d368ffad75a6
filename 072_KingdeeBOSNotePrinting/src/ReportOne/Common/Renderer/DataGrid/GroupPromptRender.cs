/*
 * Draws a gray group prompt beside a data grid as nested bands, one for each group level plus one
 * for the detail rows, and labels each band at its header and footer rows. draw stores the grid
 * and calls setPrompPoint, which runs calculateWidth to walk the rows and fill the start offsets,
 * end offsets, band widths and labels; draw then paints from those lists. Labels are resolved
 * through the data manager passed to setDataManager. isLeft and getPropmtWidth report results of
 * the last draw.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Group;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting;
using Field = Kingdee.BOS.Core.Metadata.FieldElement.Field;
using ReportField = Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.DataGrid
{
	public class GroupPromptRender
	{
		private AbstractDataGrid grid;
		private int _headerWidth;	// 宽度
		/// <summary>
		/// Cumulative band widths: index 0 holds the fixed 40 of the detail band, and each group
		/// label appends a wider value.
		/// </summary>
		private ArrayList _listWidth; // 宽度集合
		/// <summary>
		/// End offsets pushed in row order, so popping returns the latest end first; that end is
		/// paired with the outermost start in _listBefore.
		/// </summary>
		private Stack _stackAfter;	// 末尾集合
		private ArrayList _listBefore;	// 开始集合
		private ArrayList _groupField;	// 组列字段名
		private ComplexTextRenderer _complexTextRenderer;
		/// <summary>
		/// Metadata per form id, kept across draws; a null result is cached too, so a failed lookup
		/// is not repeated.
		/// </summary>
		private Dictionary<string, FormMetadata> formMetaDataCache = new Dictionary<string, FormMetadata>();
		private IR1DataManager _dataManager;
		private bool _isLeft;
		/// <summary>
		/// Page x of the edge where the prompt meets the grid (the prompt's right edge when it is
		/// on the left, its left edge otherwise), plus the grid's page y.
		/// </summary>
		private Point _prompPosition;
		public GroupPromptRender()
		{
			_complexTextRenderer = new ComplexTextRenderer();
			_isLeft = true;
			_prompPosition = new Point(0, 0);
		}
		
		/// <summary>
		/// Walks every row plus one extra pass with a null row, which closes any band still open at
		/// the grid's bottom. Before the first detail row, each group change records a start offset
		/// and a label. The first detail row records the detail band's start. After that, leaving
		/// the detail run or any later group change records an end. Offsets grow by drawing times
		/// multiplied by row height; for example, a 20-high row drawn 3 times adds 60.
		/// </summary>
		private int calculateWidth(){
			_listBefore = new ArrayList();	// 开始集合
			_stackAfter = new Stack();	// 末尾集合
			_groupField = new ArrayList();	// 组列字段名
			_listWidth = new ArrayList();	// 宽度集合

			// 组头宽度固定大小
			_headerWidth = 40;
			_listWidth.Add (_headerWidth);
			int y = 0;
			R1DataGridGroup group1 = null;
			R1DataGridGroup group2 = null;
			bool isFirst = true;
			bool hasDetail = false;
			// 计算组头部分高宽
			for(int i=0;i<=grid.getRowsCount();i++){
				// 获取requireRow行的Group
				AbstractRow rowTemp;
				if (i == grid.getRowsCount()) {
					rowTemp = null;
				} else {
					rowTemp = grid.getRow(i);
				}
				if (isFirst && rowTemp is AbstractDetailRow) {
					isFirst = false;
					hasDetail = true;
					_listBefore.Add (y);
				}
				if (hasDetail && !(rowTemp is AbstractDetailRow)) {
					hasDetail = false;
					_stackAfter.Push(y);
				}
				// Detail rows keep the current group, so only group rows and other rows (treated
				// as no group) can trigger a change.
				if (rowTemp is AbstractGroupRow) {
					group2 = ((AbstractGroupRow)rowTemp).getGroup();
				} else if (!(rowTemp is AbstractDetailRow)) {
					group2 = null;
				}
				if (!R1DataGridGroup.Equals(group1, group2)) {
					group1 = group2;
					if (isFirst) {
						_listBefore.Add (y);
						addGroupField(group2);
					} else {
						_stackAfter.Push(y);
					}
				}
				// y计算时元素高度与输出重叠次数相关
				if (rowTemp != null) {
					y += grid.getRowDrawingTimes(rowTemp) * rowTemp.getFeatHeight();
				}
			}
			// The localized "data row" label goes last, matching the detail band's start, which is
			// also recorded last.
			_groupField.Add (ResManager.LoadKDString("数据行", "002024030006655", SubSystemType.BOS));
			return _headerWidth;
		}
		
		/// <summary>
		/// Adds nothing without a data manager. The name is looked up first in the grid data
		/// source's field list. If that is blank, it is looked up in the object of the entity that
		/// owns the grouping field, keyed by the part before any '.', or by the data extend's name
		/// when that is set. A name still blank becomes the localized "field does not exist" label.
		/// Each level is at least 10 wider than the one inside it.
		/// </summary>
		private void addGroupField(R1DataGridGroup group) {
			string name = null;
			if (_dataManager != null) {
				string ds = grid.GetDataSource().GetDs();
				object data = _dataManager.GetObject(ds);
				name = GetDrawName(data, group);
				if (string.IsNullOrWhiteSpace(name))
				{
					if (_dataManager.FormMetaData != null && group != null)
					{
						string fieldkeyTemp = group.getAccording();
						if(!string.IsNullOrWhiteSpace(fieldkeyTemp))
						{
							string fieldkey = fieldkeyTemp;
							if (fieldkeyTemp.Contains("."))
							{
								fieldkey = fieldkeyTemp.Split('.')[0];
							}
							Field field = _dataManager.FormMetaData.BusinessInfo.GetField(fieldkey);
							if (field != null)
							{
								string ekey = field.EntityKey;
								DataExtend dataExtendTemp = _dataManager.GetDataExtend(ekey);
								if (dataExtendTemp != null && !Kingdee.BOS.Util.StringUtils.IsEmpty(dataExtendTemp.Name))
								{
									ekey = dataExtendTemp.Name;
								}
								object dataXtmp = _dataManager.GetObject(ekey);
								name = GetDrawName(dataXtmp, group);
							}
						}
					}
				}
				if (string.IsNullOrWhiteSpace(name))
				{
					name = ResManager.LoadKDString("字段不存在", "002024030006748", SubSystemType.BOS);
				}
				_groupField.Add (name);
				_headerWidth += 10;
				_headerWidth = controlWidth(_headerWidth, name);
				_listWidth.Add(_headerWidth);
			}
		}
		
		private FormMetadata GetBaseDataFieldLinkInfo(BaseDataField baseDataField)
		{
			FormMetadata BaseDatameta = null;
			string formId = null;
			if (baseDataField.LookUpObject != null)
			{
				formId = baseDataField.LookUpObject.FormId;
			}
			
			if (!string.IsNullOrEmpty(formId))
			{
				if (formMetaDataCache.ContainsKey(formId)) return formMetaDataCache[formId];
				MetadataServiceV9Proxy proxy = new MetadataServiceV9Proxy();
				BaseDatameta = proxy.GetFormMetadata(formId, true);
				formMetaDataCache[formId] = BaseDatameta;
			}



			return BaseDatameta;
		}

		private void setPrompPoint(int pagePositionX, int pagePosintY, Rectangle thisVisibleRect){
			Point pointPage = ContainerUtil.getPointAtPage(grid);
			int gridX = pointPage.X;
			int gridXBefore = gridX + grid.getWidth();
			
			// 计算右边要绘制的区域宽度
			int width = calculateWidth();
			// 如果左边空间够,就紧接着组合显示在左边,否则显示在右边
			_isLeft = gridX > width ;
			if (_isLeft) {
				// Example: grid at x 200, prompt 140 wide, visible area starting at x 100.
				// max(200, 240) = 240, so the prompt spans 100 to 240 and overlaps the grid rather
				// than leaving the visible area.
				_prompPosition.X = Math.Max(gridX, thisVisibleRect.X + width);
			} else{// 小于零说明宽度不够了
				// Example: grid right edge at 500, prompt 140 wide, visible area 0 to 600.
				// min(640, 600) - 140 = 460, which pulls the prompt left so it stays visible.
				_prompPosition.X = Math.Min(gridXBefore + width, thisVisibleRect.Width + thisVisibleRect.X) - width;
			}
			_prompPosition.Y = pointPage.Y;
		}
		
		/// <summary>
		/// Label width in pixels, measured with the default control font, can widen the band only
		/// up to 120. Width 50 with an 80-wide text gives 80; a 200-wide text gives 120; a width of
		/// 130 stays 130.
		/// </summary>
		private int controlWidth(int width, string groupFieldName) {
			SizeF sizeF = DevExpress.XtraPrinting.Native.Measurement.MeasureString( groupFieldName, Control.DefaultFont, GraphicsUnit.Pixel);
			int len = (int)sizeF.Width;
			if (len < 120) {
				if (width < len) {
					width = len;
				}
			} else {
				if (width < 120) {
					width = 120;
				}
			}
			return width;
		}
		
		
		/// <summary>
		/// 重新绘制分组打印时,Group宽度不够,数据界面显示漂移
		/// </summary>
		/// <param name="g"></param>
		/// <param name="grid"></param>
		/// <param name="pagePositionX">页面Grid坐标</param>
		/// <param name="pagePosintY">页面Grid坐标</param>
		/// <param name="thisVisibleRect">当前页面可视区域</param>
		public void draw(Graphics g, AbstractDataGrid grid,
		                 int pagePositionX, int pagePosintY, Rectangle thisVisibleRect)
		{
			this.grid = grid;
			Style style = Styles.getDefaultStyle();
			
			// 计算页面坐标
			setPrompPoint(pagePositionX, pagePosintY, thisVisibleRect);
			
			using (Brush brush = new SolidBrush(System.Drawing.Color.FromArgb(200,200, 200))) {
				// 绘制Title组头背景色
				if (_isLeft) {
					g.FillRectangle( brush, _prompPosition.X  - _headerWidth,		// x
				        	            _prompPosition.Y, _headerWidth,	// y
				        	            grid.getHeight());// height
				} else {
					g.FillRectangle( brush, _prompPosition.X + 1,		// x
				        	            _prompPosition.Y, _headerWidth,	// y
				        	            grid.getHeight());// height
				}
				int yBefore = 0;
				int yAfter = 0;
				// 绘制两个背景
				for (int i = 0; i < _listBefore.Count; i++) {
					// Widths are taken in reverse: the outermost level (i = 0) gets the last and
					// widest entry, and the detail band gets _listWidth[0], each less one. Widths
					// 40, 90, 140 therefore give 139, 89 and 39, so the narrower inner bands paint
					// over the outer ones.
					int width = (int) _listWidth[_listBefore.Count - i - 1] - 1;//宽度
					int before = (int )_listBefore[i];
					int after = 0;
					if (_stackAfter.Count > 0)
						after = (int) _stackAfter.Pop();
					string groupField = _groupField[i].ToString();
					int height = after - before;// 高度
					if(i != (_listBefore.Count - 1)){
						// The top label spans from this band's start to the next inner band's
						// start; the innermost band's label spans its whole height.
						yBefore = (int) _listBefore[i + 1] - before;
					}else{
						yBefore = height;
						yAfter = height;
					}
					if (_stackAfter.Count > 0) {
						// The bottom label spans from the next inner band's end, now on top of the
						// stack, down to this band's end.
						yAfter = after - (int) _stackAfter.Peek();
					}
					int x = _prompPosition.X;
					if (_isLeft) {
						x -= width;
					}
					int y = _prompPosition.Y + before;
					g.FillRectangle(brush, x, y, width ,height);// 绘制组头外边的背景色
					g.DrawRectangle (Pens.DarkGray, x, y, width , height);// 绘制前面的框
					// 绘制组头文字
					Rectangle rectB = new Rectangle(x,  y, width, yBefore);
					Rectangle rectA = new Rectangle(x, _prompPosition.Y + after - yAfter, width, yAfter);
					_complexTextRenderer.draw(g, rectB, groupField, style);
					_complexTextRenderer.draw(g, rectA, groupField, style);
				}
			}
		}
		
		public void setDataManager(IR1DataManager dataManager){
			_dataManager = dataManager;
		}
		
		public bool isLeft(){
			return _isLeft;
		}

		public int getPropmtWidth() {
			return _headerWidth;
		}

		/// <summary>
		/// data must be a List of report fields, or the cast throws. Returns null when data is null
		/// or nothing matches. A plain key yields the alias of the last field with that name. For a
		/// dotted key A.B, field A is found first, then B is looked for among A's flex-group fields
		/// or else among the fields of the form A's base-data field links to. The result is A's
		/// alias, a dot and B's name.
		/// </summary>
		private string GetDrawName(object data, R1DataGridGroup group)
		{
			string drawName = null;
			if (data != null) {
				string according = group.getAccording();
				List<ReportField> list = (List<ReportField>)data;
				if (!according.Contains('.')) {
					foreach (ReportField f in list) {
						if (f.Name == according) {
							drawName = f.Alias;
						}
					}
				} else {
					string[] aboset = according.Split('.');
					string baseFieldKey = aboset[0];
					ReportField field = list.Find(p => p.Name.Equals(baseFieldKey));
					if (field != null) {
						if (field.FieldObject is RelatedFlexGroupField) {
							List<Field> fieldList = ((RelatedFlexGroupField)field.FieldObject).RelateFlexBusinessInfo.GetFieldList();
							foreach (var g in fieldList) {
								Field fieldList1 = g;
								if (fieldList1.Key == aboset[1]) {
									drawName = field.Alias + "." + (string)fieldList1.Name;
								}
							}
						} else {
							FormMetadata baseDatameta = GetBaseDataFieldLinkInfo((BaseDataField)field.FieldObject);
							if (baseDatameta != null) {
								List<Field> fieldList = baseDatameta.BusinessInfo.GetFieldList();
								foreach (var g in fieldList) {
									Field fieldList1 = g;
									if (fieldList1.Key == aboset[1]) {
										drawName = field.Alias + "." + (string)fieldList1.Name;
									}
								}
							}
						}
					}
				}
			}
			return drawName;
		}
	}
}
