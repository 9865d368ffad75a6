/*
 * Reads grouping and field usage from print data grids. getGroups collects the distinct groups of
 * the group rows above the first detail row. groupField2Level turns a group's according-field into
 * a 1-based level. GetDataGridFieldEntryInfo scans every cell and group row for field keys.
 * AddField then maps each key to the entry it belongs to, skipping the grid's own data source, and
 * groups the keys by the entry's data set name.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Group;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.Core;
using Kingdee.BOS.Log;
using System;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Field = Kingdee.BOS.Core.Metadata.FieldElement.Field;
using static Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.R1PrintEngine;



namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Utils
{
    public class DataGridUtil
    {
        public static int groupField2Level(AbstractDataGrid dataGrid, String fieldName)
        {

            // The level is the group's position plus one. With groups [a, b], field b gives 2, and
            // an unmatched field gives 0.
            R1DataGridGroup[] groups = getGroups(dataGrid);
            for (int i = 0; i < groups.Length; i++)
            {
                if (Kingdee.BOS.NotePrinting.Ctrl.Common.Util.StringUtil.Equals(fieldName, groups[i].getAccording()))
                {
                    return i + 1;
                }
            }

            return 0;
        }

        public static R1DataGridGroup[] getGroups(AbstractDataGrid grid)
        {
            ArrayList ret = new ArrayList();
            // Scanning stops at the first detail row, so group rows below it are ignored.
            for (int i = 0, n = grid.getRowsCount(); i < n; i++)
            {
                AbstractRow row = grid.getRow(i);
                if (row is AbstractDetailRow)
                {
                    break;
                }
                else if (row is AbstractGroupRow)
                {
                    R1DataGridGroup grp = ((AbstractGroupRow)row).getGroup();
                    // One group object can be referenced by several group rows. It is listed once,
                    // in the order of its first row.
                    if (!ret.Contains(grp))
                    {
                        ret.Add(grp);
                    }
                }

            }
            return (R1DataGridGroup[])ret.ToArray(typeof(R1DataGridGroup));
        }

        /// <summary>
        /// 获取表格中引用的单据体数据
        /// </summary>
        /// <param name="grid">打印模板表格</param>
        /// <param name="dataManager">打印模板数据管理器</param>
        /// <returns></returns>
        public static Dictionary<string, List<string>> GetDataGridFieldEntryInfo(AbstractDataGrid grid, IR1DataManager dataManager)
        {
            // Entry keys are compared case-insensitively, so keys differing only in case share one
            // list.
            Dictionary<string, List<string>> rst = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            try
            {
                // A missing grid, data manager, form metadata or business info yields an empty
                // result.
                if (grid == null || dataManager == null
                    || dataManager.FormMetaData == null
                    || dataManager.FormMetaData.BusinessInfo == null)
                    return rst;

                // With no data source, mainDs is empty and no entry key is skipped as the main
                // one.
                string mainDs = grid.GetDataSource() == null ? string.Empty : grid.GetDataSource().GetDs();
                int rowsCount = grid.getRowsCount();
                int colCount = grid.getColumnsCount();
                for (int r = 0; r < rowsCount; r++)
                {
                    AbstractRow row = grid.getRow(r);
                    if (row == null)
                        continue;

                    // 单元格
                    for (int c = 0; c < colCount; c++)
                    {
                        // A cell that is not an AbstractDataGridCell throws here. The catch below
                        // then returns whatever was collected so far.
                        AbstractDataGridCell cell = (AbstractDataGridCell)row.getCell(c);
                        if (cell == null)
                            continue;
                        
                        ICellValue cellValue = cell.getValue();
                        if (cellValue == null)
                            continue;

                        // Only cells whose type code is 2 are read as CellField. Other cell values
                        // contribute nothing.
                        if (cellValue.getCellType() == 2)
                        {
                            // 直接表单属性
                            CellField field = (CellField)cellValue;
                            if (field == null)
                                continue;
                            string fieldKey = field.Name;
                            AddField(fieldKey, dataManager.FormMetaData.BusinessInfo, mainDs, rst, dataManager);
                        }
                    }

                    // 分组行
                    if (row is AbstractGroupRow)
                    {
                        // A group row's according-field counts as a referenced field, just like a
                        // cell field.
                        R1DataGridGroup group = ((AbstractGroupRow)row).getGroup();
                        if (group == null || Kingdee.BOS.Util.StringUtils.IsEmpty(group.getAccording()))
                            continue;

                        string fieldKey = group.getAccording();
                        AddField(fieldKey, dataManager.FormMetaData.BusinessInfo, mainDs, rst, dataManager);
                    }
                }
                return rst;
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the partly filled dictionary is returned instead of
                // propagating.
                Logger.Error("NotePrint", "DataGridUtil.GetDataGridFieldEntryInfo", ex);
                return rst;
            }
        }

        /// <summary>
        /// Adds fieldKey to the list for the entry owning that field. Empty keys, missing inputs,
        /// fields without an entity key, and fields of the main data source are all ignored.
        /// </summary>
        private static void AddField(string fieldKey, BusinessInfo businessInfo, string mainDs, Dictionary<string, List<string>> dict, IR1DataManager dataManager)
        {
            // 表单属性Key
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(fieldKey) || businessInfo == null || mainDs == null || dict == null)
                return;

            string tempFieldKey = null;
            Field field = null;
            // For a dotted key such as "a.b", only "a" is looked up, but the full key "a.b" is
            // what gets stored.
            if (fieldKey.Contains("."))
            {
                tempFieldKey = fieldKey.Split('.')[0];
                // 判断是否是表单属性
                field = businessInfo.GetField(tempFieldKey);
            }
            else
            {
                field = businessInfo.GetField(fieldKey);
            }

            if (field == null || Kingdee.BOS.Util.StringUtils.IsEmpty(field.EntityKey))
                return;

            // Fields on the grid's main data source are skipped, so only other entries are
            // reported.
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(mainDs, field.EntityKey))
                return;

            // 单据体
            string key = field.EntityKey;

            // 根据复制单据体的标识计算实际数据集Key
            if (dataManager != null)
            {
                // When the data manager has an extension with a non-empty name for this entity,
                // that name becomes the dictionary key instead of the entity key.
                DataExtend dataExtend = dataManager.GetDataExtend(key);
                if (dataExtend != null && !Kingdee.BOS.Util.StringUtils.IsEmpty(dataExtend.Name))
                {
                    key = dataExtend.Name;
                }
            }

            // Within one entry, keys are deduplicated case-insensitively. A new entry starts with
            // a one-item list.
            if (dict.ContainsKey(key))
            {
                // 集合中已经添加过该单据体
                List<string> list = dict[key];
                // 添加单据体字段
                if (list.Find(delegate (string p) { return Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(p, fieldKey); }) == null)
                {
                    dict[key].Add(fieldKey);
                }
            }
            else
            {
                // 添加单据体到集合中
                dict[key] = new List<string>() { fieldKey };
            }
        }
    }


}
