/*
 * Builds a read-only DevExpress grid from a JSON column list. LoadSubConfig creates a fresh
 * GridView, sets selection, appearance and navigation options, then adds one column per visible
 * entry, in config order, with caption, name, width and an editor from the repository item
 * factory. LoadColumnKeyMap reads columns from that view, so it only finds them after
 * LoadSubConfig.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid.Blending;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.Utils;
using DevExpress.XtraGrid.Drawing;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDTable : GridControl, IKDControl
    {
        /// <summary>
        /// Each call installs a new GridView as MainView, so columns from an earlier call are not
        /// carried over.
        /// </summary>
        public void LoadSubConfig(JSONObject config)
        {
            GridView gridView = new GridView();
            this.MainView = gridView;

            // Selection works per cell, and the row indicator can also select whole rows.
            gridView.OptionsSelection.MultiSelect = true;
            gridView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CellSelect;
            gridView.OptionsSelection.UseIndicatorForSelection = true;

            // 奇数行颜色
            gridView.OptionsView.EnableAppearanceOddRow = true;

            // 字段自动缩放还是美观性排版
            gridView.OptionsView.ColumnAutoWidth = false;

            // 关闭页脚
            gridView.OptionsView.ShowFooter = false;

            // 关闭最上方右键菜单Group
            gridView.OptionsView.ShowGroupPanel = false;

            // 新建行显示在底部
            gridView.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
            // 回车下一个
            gridView.OptionsNavigation.EnterMoveNextColumn = true;
            //左右方向键代表向左向右移动不需要TAB键
            gridView.OptionsNavigation.UseTabKey = false;

            //这里实现列的添加，得按照配置的顺序插入到列配置中
            JSONArray columns = (JSONArray)config["columns"];
            foreach (JSONObject col in columns)
            {
                object visibleObject = null;
                bool bIsVisible = true;
                // A column without a "visible" key counts as visible; a present value is cast to
                // bool.
                bIsVisible = col.TryGetValue("visible", out visibleObject) ? (bool)visibleObject : true;
                if (!bIsVisible)
                    continue;

                GridColumn tempColumn = new GridColumn();
                // Hidden columns are skipped rather than added invisible, so they never reach
                // LoadColumnKeyMap either.
                gridView.Columns.Add(tempColumn);
                tempColumn.Caption = col["header"].ToString();
                tempColumn.Name = col["dataIndex"].ToString();

                object startWidth;
                if (col.TryGetValue("width", out startWidth))
                {
                    // Convert.ToInt32 accepts numbers or numeric strings; without "width" the grid
                    // default applies.
                    tempColumn.Width = System.Convert.ToInt32(startWidth);
                }
                // 单元格只读
                tempColumn.OptionsColumn.ReadOnly = true;
                tempColumn.Visible = true;

                // 处理Editor插入问题
                object editor = null;
                // A missing "editor" key, or a value that is not a JSONObject, reaches the factory
                // as null.
                col.TryGetValue("editor", out editor);
                tempColumn.ColumnEdit =
                    Kingdee.BOS.WinForm.KDRepositoryItem.KDRepositoryItemFactory.CreateRepositoryItem(
                        editor as JSONObject);
            }
        }

        public void LoadColumnKeyMap(Dictionary<string, object> mapColumns)
        {
            GridView gridView = this.MainView as GridView;
            if (gridView != null)
            {
                foreach (GridColumn col in gridView.Columns)
                {
                    // A name already in the dictionary keeps its earlier value and is not
                    // overwritten.
                    if (!mapColumns.ContainsKey(col.Name))
                        mapColumns.Add(col.Name, col);
                }
            }
        }

        public Control GetControl() { return this; }
        public LocaleValue LocalText { get; set; }
    }
}
