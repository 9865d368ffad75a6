/*
 * Provides the base for grids bound to one named data source. It refreshes cell bindings from the
 * data manager, binds fields dragged onto cells and checks that a data source is set.
 * UpdateFieldInfo walks every cell and resolves CellField and StatField values, first against the
 * grid's own dataset and then against the entity dataset that the form metadata points to. Each
 * path reaches the dataset name through GetDataSource(), which returns null in this base, so a
 * subclass must override it before any of these methods can run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Group;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.Check;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Const;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz
{
    [Serializable]
    public abstract class AbstractDataGrid : AbstractGrid, Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBind, Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core.IGroupPrompt
    {
        /// <summary>
        /// 数据绑定源
        /// </summary>
        [NonSerialized]
        protected Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBindDataSource _bindDs = null;

        /// <summary>
        /// 定位最后的明细行
        /// </summary>
        /// <returns></returns>
        public virtual int[] locateDetailRow()
        {
            // res[1] is always negative at the check, so the result is always {0, rowsCount}; for
            // a 5-row grid that is {0, 5}.
            int[] res = new int[2];
            res[1] = -1;
            int rowsCount = this.getRowsCount();

            if (res[1] < 0)
            {
                res[1] = rowsCount;
            }

            return res;
        }

        /// <summary>
        /// 获取分组值的个数(去除重复的值)
        /// </summary>
        /// <returns></returns>
        public int getGroupCount()
        {
            // The table is created empty and nothing is added, so this always returns 0.
            System.Collections.Hashtable info = new System.Collections.Hashtable();
            return info.Keys.Count; //返回分组值的个数 (去除重复的值)
        }

        /// <summary>
        /// 获得绑定字段。
        /// </summary>
        /// <returns></returns>
        public Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBindField GetBindField()
        {
            return null;//总表无绑定字段
        }

        /// <summary>
        /// 供交叉表的行列节点获取显示值
        /// </summary>
        /// <returns></returns>
        public Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBindField GetDisplayField()
        {
            return null; //总表无显示字段
        }

        /// <summary>
        /// 根据当前的数据集信息刷新绑字段中包含的属性信息
        /// </summary> 
        public void UpdateFieldInfo(Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IR1DataManager dm)
        {
            // A null return from GetDataSource() makes this line throw, so it depends on the
            // subclass override.
            string ds = GetDataSource().GetDs();
            object dt = dm.GetObject(ds);

            // When the data manager has no object for the dataset name, no cell is changed.
            if (dt == null)
            {
                return;
            }

            // Every cell is handled on its own, so the reverse order does not affect the result.
            // Each row must hold at least getColumnsCount cells, all of them AbstractDataGridCell,
            // or the cast or getValue call fails.
            for (int i = this.getRowsCount() - 1; i >= 0; i--)
            {
                AbstractRow row = getRow(i);
                for (int j = this.getColumnsCount() - 1; j >= 0; j--)
                {
                    AbstractDataGridCell cell = (AbstractDataGridCell)row.getCell(j);
                    ICellValue value = cell.getValue();
                    if (value != null)
                    {
                        if (value.getCellType() == ReportEleConst.CELLTYPE_CELL_FIELD)
                        {
                            CellField cf = (CellField)value;
                            // On success the cell's value is replaced by a new CellField built
                            // from the resolved field, not updated in place.
                            Field field = DataUtil.updateFieldInfo(cf, dt);
                            if (field != null)
                            {
                                cell.setValue(CellField.create(field));
                            }
                            else if (dm.FormMetaData != null && dm.FormMetaData.BusinessInfo != null
                                    && cf != null && !StringUtils.IsEmpty(cf.Name))
                            {
                                Kingdee.BOS.Core.Metadata.FieldElement.Field oField = null;
                                // For a dotted name such as A.B, only the part before the first
                                // dot is looked up in the business info.
                                if (cf.Name.Contains("."))
                                {
                                    string firstKey = cf.Name.Split('.')[0];
                                    oField = dm.FormMetaData.BusinessInfo.GetField(firstKey);
                                }
                                else
                                {
                                    oField = dm.FormMetaData.BusinessInfo.GetField(cf.Name);
                                }

                                // The owning entity's key is used as a dataset name in the data
                                // manager, and a throwaway Field that carries only the name is
                                // resolved against that dataset.
                                if (oField != null && oField.Entity != null
                                    && !StringUtils.IsEmpty(oField.Entity.Key))
                                {
                                    Field tempField = new Field();
                                    tempField.Name = cf.Name;
                                    object entityDt = dm.GetObject(oField.Entity.Key);
                                    field = DataUtil.updateFieldInfo(tempField, entityDt);
                                    // If the entity dataset also fails to resolve the field, the
                                    // cell keeps its old CellField.
                                    if (field != null)
                                        cell.setValue(CellField.create(field));
                                }
                            }
                        }
                        else if (value.getCellType() == ReportEleConst.CELLTYPE_STAT)
                        {
                            StatField sf = (StatField)value;
                            Field field = sf.getField();
                             // Resolution runs before the custom check, and its result is ignored
                             // for custom fields.
                             field = DataUtil.updateFieldInfo(field, dt);
                            if (sf.getIsCustomField())
                            {
                                // Passes the field's own value back, so a custom stat field is
                                // left unchanged.
                                sf.setField(sf.getField()); //对于自定义字段，不需要更新其信息
                            }
                            else
                            {
                                if (field == null)
                                {
                                    if (dm.FormMetaData != null && dm.FormMetaData.BusinessInfo != null
                                    && sf.getField() != null && !StringUtils.IsEmpty(sf.getField().Name))
                                    {
                                        Kingdee.BOS.Core.Metadata.FieldElement.Field oField = null;
                                        string fName = sf.getField().Name;
                                        if (fName.Contains("."))
                                        {
                                            string firstKey = fName.Split('.')[0];
                                            oField = dm.FormMetaData.BusinessInfo.GetField(firstKey);
                                        }
                                        else
                                        {
                                            oField = dm.FormMetaData.BusinessInfo.GetField(fName);
                                        }

                                        if (oField != null && oField.Entity != null
                                            && !StringUtils.IsEmpty(oField.Entity.Key))
                                        {
                                            // Unlike the CellField path, this passes the stat
                                            // field's current Field object rather than a new one.
                                            Field tempField = sf.getField();
                                            object entityDt = dm.GetObject(oField.Entity.Key);
                                            field = DataUtil.updateFieldInfo(tempField, entityDt);
                                        }
                                    }
                                }

                                // When neither the grid data nor the entity data resolves the
                                // field, the previously bound field is kept.
                                if (field != null)
                                    sf.setField(field);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否已经绑定数据
        /// </summary>
        /// <returns></returns>
        protected bool IsBindData()
        {
            // An empty or null dataset name counts as unbound; a null GetDataSource() throws here
            // as well.
            return !string.IsNullOrEmpty(GetDataSource().GetDs());
        }

        /// <summary>
        /// Returns null when the grid is bound, and otherwise one error entry naming the missing
        /// data source.
        /// </summary>
        public override ReportEleErrorInfo checkProperty()
        {
            if (!IsBindData())
            {
                ReportEleErrorInfo eleInfo = new ReportEleErrorInfo(this);
                eleInfo.addInfo(ResManager.LoadKDString("没有绑定数据源", "002024030006652", SubSystemType.BOS));
                return eleInfo;
            }
            return null;
        }

        /// <summary>
        /// 是否可以绑定数据
        /// </summary>
        /// <param name="mc"></param>
        /// <param name="mf"></param>
        /// <param name="subElement"></param>
        /// <returns></returns>
        public virtual bool IsDraggedCanBind(object mc, Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field mf, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement subElement)
        {
            // All three checks must pass: a source object, a field, and a target that is a
            // data-grid cell.
            return mc != null && mf != null && subElement is AbstractDataGridCell;
        }

        public virtual void BindDraggedData(string dsName, Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field mf, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement subElement, Control ctrl, string promptTitle, object mouseEvent)
        {
            // The cast holds only for targets that IsDraggedCanBind accepted.
            AbstractDataGridCell cell = (AbstractDataGridCell)subElement;

            // The dataset is set on the whole grid, so dropping a field from another dataset
            // rebinds every cell's dataset name.
            GetDataSource().SetDs(dsName);

            // The X of the returned point is used as the row index.
            System.Drawing.Point index = getIndexOfCell(cell);
            AbstractRow row = getRow(index.X);

            // A detail row receives a plain field binding. Every other row receives a StatField of
            // type 1 that wraps the dragged field.
            if (row is AbstractDetailRow)
            {
                cell.setValue(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.CellField.create(mf));
            }
            else
            {
                Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.StatField sField = new Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.StatField();
                sField.setType(1);
                sField.setField(mf);
                cell.setValue(sField);
            }
        }

        /// <summary>
        /// 获取当前表格绑定的数据源
        /// </summary>
        public virtual Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBindDataSource GetDataSource()
        {
            // Returns null in this base, so the methods here that reach the dataset need an
            // override.
            return default(Kingdee.BOS.NotePrinting.ReportOne.Common.Data.IBindDataSource);
        }

        /// <summary>
        /// 获得表格前后绑定的行
        /// </summary>
        /// <returns></returns>
        public virtual AbstractRow[] getBackwardForwardRow()
        {
            return null;
        }

        /// <summary>
        /// The grid acts as its own data-source parent.
        /// </summary>
        internal override AbstractReportObject GetDataSourceParentObject()
        {
            return this;
        }
    }
}
