/*
 * Defines the base grid row: a list of cells that a subclass-supplied factory creates, plus a row
 * height in Lom and flags about fixed height, auto-adjusting, priority and showing on every page.
 * The constructor calls the abstract factory hook once for each cell it creates. After that, cells
 * are appended, inserted or removed by index, and every index-based method returns null instead of
 * throwing when the index is out of range. The height is kept in Lom and converted to pixels only
 * in getFeatHeight.
 */
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid
{
    /// <summary>
    /// 描述：该类是一个抽象行类，是一个必须实现基类接口的抽象类。
    /// 是当表格在绘制时的最小单元元素组成，行表示的是表格中的一行，
    /// 表示这一行的宽度为整个表格的纵向宽度。
    /// </summary>
    [Serializable]
    public abstract class AbstractRow : AbstractElement
    {
        /// <summary>
        /// Called from the base constructor through addCell and getCreatedCell, so an override runs
        /// before the subclass constructor body. It may use subclass field initializers but nothing
        /// that the subclass constructor assigns.
        /// </summary>
        protected abstract Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.IGridsFactory getGridsFactory();

        /// <summary>
        /// 保存该行下单元格的集合
        /// </summary>
        [NonSerialized]
        private System.Collections.ArrayList _cells;

        /// <summary>
        /// 表示该行的高度，单位Lom
        /// </summary>
        private int _height;

        /// <summary>
        /// 是否固定行高度
        /// </summary>
        private bool _isFixedHeight = true;

        /// <summary>
        /// Stored and returned only through getPriY and setPriY.
        /// </summary>
        private int _priY = 0;

        /// <summary>
        /// Defaults to false and is only stored here.
        /// </summary>
        private bool _isEveryPageShow = false;

        /// <summary>
        /// 标记是否自动调整行高度
        /// </summary>
        private bool isAutoAdjustRows;

        /// <summary>
        /// 标记该行中的文本是否自动调整高度
        /// </summary>
        private bool textAdjust;

        /// <summary>
        /// 标记该行中的图片是否自动调整高度
        /// </summary>
        private bool picAdjust;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="size">该行中单元格的个数</param>
        public AbstractRow(int size)
        {
            // The capacity is preset to size; a negative size makes ArrayList throw
            // ArgumentOutOfRangeException, and zero leaves the row with no cells.
            _cells = new System.Collections.ArrayList(size);

            for (int i = 0; i < size; i++)
            {
                // Each cell comes from getCreatedCell, so a subclass that overrides it controls
                // the initial cells.
                addCell();
            }
        }

        /// <summary>
        /// 获取新创建的单元格的工厂方法，通过GridsFactory来创建对象
        /// </summary>
        /// <returns></returns>
        protected virtual Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractCell getCreatedCell()
        {
            return this.getGridsFactory().createCell();
        }

        /// <summary>
        /// 追加表格一个单元格。
        /// </summary>
        /// <returns></returns>
        public virtual Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractCell addCell()
        {
            Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractCell cell = this.getCreatedCell();

            // Count is always a valid insert position, so appending never hits the null branch of
            // the private overload.
            return addCell(_cells.Count, cell);
        }

        /// <summary>
        /// 插入表格一个单元格。
        /// </summary>
        /// <param name="cellIndex">插入单元格的位置</param>
        /// <returns></returns>
        public virtual Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractCell insertCell(int cellIndex)
        {
            // Calls the factory directly instead of getCreatedCell, so an override of
            // getCreatedCell affects addCell and the constructor but not insertCell.
            Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractCell cell = this.getGridsFactory().createCell();

            return addCell(cellIndex, cell);
        }

        /// <summary>
        /// 在对应的索引上添加一个单元格。
        /// </summary>
        /// <param name="cellIndex">单元格索引</param>
        /// <returns>单元格对象</returns>
        private Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractCell addCell(int cellIndex, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractCell cell)
        {
            // Valid positions run from 0 to Count inclusive. With 3 cells, index 3 appends, while
            // index 4 or -1 returns null and the created cell is dropped.
            if (cellIndex < 0 || cellIndex > _cells.Count)
            {
                return null;
            }

            _cells.Insert(cellIndex, cell);
            return cell;
        }

        /// <summary>
        /// 移除指定的单元格。
        /// </summary>
        /// <param name="cellIndex">单元格索引。</param>
        /// <returns>移除的单元格。</returns>
        public virtual Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractCell removeCell(int cellIndex)
        {
            if (cellIndex < 0 || cellIndex >= _cells.Count)
            {
                return null;
            }

            // The cell is fetched before RemoveAt so it can still be returned after it leaves the
            // list.
            Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractCell cell = getCell(cellIndex);
            _cells.RemoveAt(cellIndex);
            return cell;
        }

        /// <summary>
        /// 返回指定单元格。
        /// </summary>
        /// <param name="cellIndex">单元格索引。</param>
        /// <returns>单元格。</returns>
        public virtual Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractCell getCell(int cellIndex)
        {
            if (cellIndex < 0 || cellIndex >= _cells.Count)
            {
                return null;
            }
            return (Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractCell)_cells[cellIndex];
        }

        /// <summary>
        /// 返回单元格个数。
        /// </summary>
        /// <returns>单元格个数。</returns>
        public virtual int getCellCount()
        {
            return _cells.Count;
        }

        /// <summary>
        /// 返回所有单元格。
        /// </summary>
        /// <returns>单元格集合。</returns>
        public virtual System.Collections.ArrayList getCells()
        {
            // Returns the live list, so a caller that adds to or removes from it changes the row
            // directly.
            return _cells;
        }

        /// <summary>
        /// 设置行高度。
        /// </summary>
        /// <param name="h">高度，单位：Lom。</param>
        public virtual void setHeightLom(int h)
        {
            _height = h;
        }

        /// <summary>
        /// 返回行高度。
        /// </summary>
        /// <returns>行高度，单位：Lom。</returns>
        public virtual int getHeightLom()
        {
            return _height;
        }

        /// <summary>
        /// 设置是否固定高度。
        /// </summary>
        /// <param name="isFixedHeight">是否固定高度。</param>
        public virtual void setFixedHeight(bool isFixedHeight)
        {
            _isFixedHeight = isFixedHeight;
        }

        /// <summary>
        /// 是否固定高度
        /// </summary>
        /// <returns></returns>
        public virtual bool isFixedHeight()
        {
            return _isFixedHeight;
        }

        public virtual void setEveryPageShow(bool isEveryPageShow)
        {
            this._isEveryPageShow = isEveryPageShow;
        }

        public virtual bool isEveryPageShow()
        {
            return _isEveryPageShow;
        }

        /// <summary>
        /// 标记是否自动调整行高度（分页算法中使用）
        /// </summary>
        public virtual bool IsAutoAdjustRows
        {
            get { return isAutoAdjustRows; }
            set { isAutoAdjustRows = value; }
        }

        /// <summary>
        /// 获取行显示调整后的高度
        /// </summary>
        /// <returns></returns>
        public virtual int getFeatHeight()
        {
            // Converts the Lom height to pixels and clamps the result to at least 2, so a height
            // of 0 is drawn as 2 pixels.
            int featheight = Utils.Util.lom2Pixel(_height);
            return (featheight < 2) ? 2 : featheight;
        }

        /// <summary>
        /// 获取行优先级
        /// </summary>
        /// <returns></returns>
        public virtual int getPriY()
        {
            return this._priY;
        }

        /// <summary>
        /// 设置行优先级
        /// </summary>
        /// <param name="priY"></param>
        public virtual void setPriY(int priY)
        {
            this._priY = priY;
        }

        public override string GetIdPrefix()
        {
            return "row";
        }

        public Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.IPropertyPanel getExtendPropertyPanel(string key)
        {
            return null;
        }

        public bool IsTextAdjustHeight
        {
            get { return textAdjust; }
            set { textAdjust = value; }
        }

        /// <summary>
        /// Reads and writes picAdjust as stored, with no inversion applied.
        /// </summary>
        public bool PictureNotAdjustHeight
        {
            get { return picAdjust; }
            set { picAdjust = value; }
        }
    }
}
