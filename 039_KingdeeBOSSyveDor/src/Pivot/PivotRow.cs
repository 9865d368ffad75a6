/*
 * Represents one row of pivot cells: the row is itself the cell collection, and it adds a row
 * style property, a height, an index and an optional link to the owning data model, which only the
 * internal constructor or setter can assign.
 */
using System;
using System.ComponentModel;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [Serializable]
    public class PivotRow : PivotCellCollection
    {
        private PivotDataModel _dataModel;
        private Property _property = new Property();

        
        internal PivotRow(PivotDataModel dataModel)
        {
            this._dataModel = dataModel;
        }
         public PivotRow()
        {
            
        }

         /// <summary>
         /// 获取行样式
         /// </summary>
         public Property Property
         {
                 get { return this._property; }
         }

         /// <summary>
         /// 行高
         /// </summary>
        public decimal Height { get; set; }

         /// <summary>
         /// 单元格集合
         /// </summary>
        public PivotCellCollection Cells
        {
            // Returns the row itself, so Cells and the row enumerate and change the same
            // collection.
            get { return this; }
        }
        
         /// <summary>
         /// 作为行所在模型
         /// </summary>
         [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PivotDataModel DataModel
        {
            get { return _dataModel; }
            internal set { _dataModel = value; }
        }

         /// <summary>
         /// 获取行索引
         /// </summary>
        public int Index
        {
            get;
            set;
        }


    }
}
