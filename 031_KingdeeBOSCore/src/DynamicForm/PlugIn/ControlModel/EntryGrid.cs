/*
 * Wraps one grid control and turns server-side calls into FormState traffic keyed by the control's
 * appearance key or by a field key. Grid-wide settings go through SetControlProperty. Runtime
 * actions are queued as named client methods with argument arrays through InvokeControlMethod,
 * PreInvokeControlMethod or AftInvokeControlMethod. Per-cell styling goes through
 * SetFieldPropValue, which reads the field's existing row-keyed JSON map, adds the new row entry
 * and writes the whole map back, so successive calls for different rows build up one map. The
 * ...ForList variants skip that map and send a single UpdateFieldStates payload to the grid
 * control instead.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 动态单据体单据控件
    /// </summary>
    public class EntryGrid : Control
    {
        /// <summary>
        /// 创建查询列表控件
        /// </summary>
        /// <param name="entityAppearance"></param>
        public virtual void CreateDyanmicList(EntityAppearance entityAppearance)
        {
            // The base JSON comes from the appearance. A tree entry entity uses its own
            // KeyFieldName as primaryKey, and any other entity falls back to FIndex, the same
            // column used as indexKey; for example, a tree entity keyed FEntryID gets primaryKey
            // FEntryID and indexKey FIndex.
            var jsonObj = entityAppearance.CreateControl();
            if (entityAppearance.Entity is TreeEntryEntity)
            {
                jsonObj.Put("primaryKey", ((TreeEntryEntity)entityAppearance.Entity).KeyFieldName);
            }
            else
            {
                jsonObj.Put("primaryKey", "FIndex");
            }
            // indexKey is FIndex whatever the entity type, and paging starts at row 0 with 1000
            // rows per page; the overload that takes a dictionary can replace these values.
            jsonObj.Put("indexKey", "FIndex");
            jsonObj.Put("startRow", 0);
            jsonObj.Put("pageSize", 1000);

            // The configuration travels as the first argument, and an empty string goes as the
            // second.
            FormState.PreInvokeControlMethod(ControlAppearance, "CreateDyanmicList", new object[] { jsonObj, "" });
        }

        /// <summary>
        /// 创建查询列表控件
        /// </summary>
        /// <param name="entityAppearance"></param>
        /// <param name="dct"></param>
        public virtual void CreateDyanmicList(EntityAppearance entityAppearance, Dictionary<object, object> dct)
        {
            // This builds the same default configuration as the single-argument overload, and then
            // the caller's dictionary is laid over it.
            var jsonObj = entityAppearance.CreateControl();
            if (entityAppearance.Entity is TreeEntryEntity)
            {
                jsonObj.Put("primaryKey", ((TreeEntryEntity)entityAppearance.Entity).KeyFieldName);
            }
            else
            {
                jsonObj.Put("primaryKey", "FIndex");
            }
            jsonObj.Put("indexKey", "FIndex");
            jsonObj.Put("startRow", 0);
            jsonObj.Put("pageSize", 1000);
            // A null dictionary leaves the defaults as they are. Entries with a null key are
            // skipped, and other keys are turned into strings with ToString. Because the entries
            // are written after the defaults, a caller entry such as "pageSize" → 200 is put last
            // on that key. Null values are still put.
            if (dct != null)
            {
                foreach (var item in dct)
                {
                    if (item.Key != null)
                    {
                        jsonObj.Put(item.Key.ToString(), item.Value);
                    }
                }
            }

            FormState.PreInvokeControlMethod(ControlAppearance, "CreateDyanmicList", new object[] { jsonObj, "" });
        }

        /// <summary>
        /// 根据字段创建查询列表控件
        /// </summary>
        /// <param name="option"></param>
        /// <param name="fields"></param>
        public virtual void CreateDyanmicList(GridOption option,
            IEnumerable<FieldAppearance> fields)
        {
            // Only fields whose IsBillVisible returns true become columns, and colIndex counts
            // only those, so the indexes have no gaps. For example, with fields A, B and C where B
            // is hidden, A gets 0, C gets 1, and the index column gets 2.
            JSONArray columns = new JSONArray();
            int colIndex = 0;
            foreach (FieldAppearance item in fields)
            {
                //跳过不可见的列
                if (item.IsBillVisible())
                {
                    JSONObject column = this.CreateColumn(item);
                    column.Put("colIndex", colIndex);
                    columns.Add(column);
                    colIndex++;
                }
            }
            //索引列
            columns.Add(this.createIndexColumn(colIndex));
            // Unlike the entity-based overloads, this configuration has no primaryKey, and
            // indexKey, startRow and pageSize all come from the option.
            var json = new JSONObject();
            json.Put("indexKey", option.IndexKey);
            json.Put("columns", columns);
            json.Put("startRow", option.StartRow);
            json.Put("pageSize", option.PageRows);
            // 重新生成控件
            FormState.PreInvokeControlMethod(ControlAppearance, "CreateDyanmicList", new object[] { json, "" });
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void ReNewView()
        {
            // The client method is invoked with a null argument array.
            FormState.InvokeControlMethod(this.ControlAppearance, "RenewView", null);
        }

        /// <summary>
        /// 删除行前事件  
        /// </summary>
        public void BeforeDeleteRow()
        {
            // Row deletion is bracketed by two calls: the start goes through
            // PreInvokeControlMethod, and the end goes through plain InvokeControlMethod.
            FormState.PreInvokeControlMethod(this.ControlAppearance, "BeforeDeleteRow", null);
        }

        /// <summary>
        /// 删除行后事件  
        /// </summary>
        public void AfterDeleteRow()
        {
            FormState.InvokeControlMethod(this.ControlAppearance, "AfterDeleteRow", null);
        }

        /// <summary>
        /// 构建索引列
        /// </summary>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        protected virtual JSONObject createIndexColumn(int colIndex)
        {
            // The index column carries the FIndex data but is set up to stay out of view: it has a
            // blank header, zero width, the inherited FS_VISIBLE flag set to false, and its column
            // menu disabled.
            JSONObject json = new JSONObject();
            json.Put("colIndex", colIndex);
            json.Put("dataIndex", "FIndex");
            json.Put("header", " ");
            json.Put("width", 0);
            json.Put(FS_VISIBLE, false);
            json.Put("menuDisabled", true);
            return json;
        }

        /// <summary>
        /// 设置表格显示数据
        /// </summary>
        /// <param name="data"></param>
        public virtual void SetData(JSONObject data)
        {
            // Grid-wide properties like this one are stored under the control's own key rather
            // than under a field key.
            this.FormState.SetControlProperty(ControlAppearance.Key, "data", data);
        }

        /// <summary>
        /// 是否允许布局设置
        /// </summary>
        /// <param name="allow"></param>
        public virtual void SetAllowLayoutSetting(bool allow)
        {
            this.FormState.SetControlProperty(ControlAppearance.Key, "AllowLayoutSetting", allow);
        }

        /// <summary>
        /// 设置默认非可用背景色
        /// </summary>
        /// <param name="color"></param>
        public virtual void SetDefaultDisabeCellBackground(string color)
        {
            // The property names are sent exactly as spelled here, including "Disabe", so the
            // client side must read them under these names.
            this.FormState.SetControlProperty(ControlAppearance.Key, "DefaultDisabeCellBackground", color);
        }

        /// <summary>
        /// 设置默认非可用前景色
        /// </summary>
        /// <param name="color"></param>
        public virtual void SetDefaultDisabeCellForeground(string color)
        {
            this.FormState.SetControlProperty(ControlAppearance.Key, "DefaultDisabeCellForeground", color);
        }

        /// <summary>
        /// 设置最大分页条数
        /// </summary>
        /// <param name="maxPageRow"></param>
        public virtual void SetMaxPageRow(int maxPageRow)
        {
            this.FormState.SetControlProperty(ControlAppearance.Key, "MaxPageRow", maxPageRow);
        }

        /// <summary>
        /// 设置是否允许默认选中
        /// </summary>
        /// <param name="allowdefaultselected"></param>
        public virtual void AllowDefaultSelected(bool allowdefaultselected)
        {
            this.FormState.SetControlProperty(ControlAppearance.Key, "AllowDefaultSelected", allowdefaultselected);
        }

        /// <summary>
        /// 设置单元格编辑框文字光标状态
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="foucsmodel"> 0编辑框获得焦点时原有的逻辑  1获点时光标移动到第一次显示位置  2获点时光标移动到最后一位 3获点时光标移动到第一次显示位置，并选中第一行 </param>
        public virtual void SetEditorFocusSelectMode(string fieldKey, int foucsmodel)
        {
            // This setting is addressed to the field key, not the grid, with -1 in the row slot as
            // the other column-level setters in this class use. The meaning of each mode value is
            // given in the parameter comment above.
            string prop = "FocusSelectMode";
            this.FormState.SetControlProperty(fieldKey, -1, prop, foucsmodel);
        }

        /// <summary>
        /// 设置mk
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="ismk"></param>
        public virtual void SetGridColMKStatus(string fieldKey, bool ismk)
        {
            // This is the column-wide IsMk flag, stored as a property on the field key with row
            // -1.
            string prop = "IsMk";
            this.FormState.SetControlProperty(fieldKey, -1, prop, ismk);
        }


        /// <summary>
        /// 设置mk
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="ismk"></param>
        public virtual void SetGridColMKStatusForList(string fieldKey, bool ismk)
        {

            // The list form does not store a property. It sends a single {key, IsMk, row: -1}
            // object to the grid's UpdateFieldStates method.
            JSONObject fldState = new JSONObject();
            fldState["key"] = fieldKey;
            fldState["IsMk"] = ismk;
            fldState["row"] = -1;
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateFieldStates", new object[] { fldState });
        }

        /// <summary>
        /// 设置mk
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="model"></param>
        /// <param name="row">行</param>
        public virtual void SetGridColMKModel(string fieldKey, int model, int row)
        {
            // Unlike IsMk, the MkModel value is stored for the row the caller passes.
            string prop = "MkModel";
            this.FormState.SetControlProperty(fieldKey, row, prop, model);
        }

        public virtual void SetGridColMKModelForList(string fieldKey, int model, int row)
        {
            // List form of SetGridColMKModel: it packs key, MkModel and the given row into one
            // object for the grid's UpdateFieldStates method.
            JSONObject fldState = new JSONObject();
            fldState["key"] = fieldKey;
            fldState["MkModel"] = model;
            fldState["row"] = row;
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateFieldStates", new object[] { fldState });
        }


        /// <summary>
        /// 设置mk
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="value"></param>
        /// <param name="row">行</param>
        public virtual void SetGridColMKValue(string fieldKey, string value, int row)
        {
            // The MkVal string is stored on the field key for the given row.
            string prop = "MkVal";
            this.FormState.SetControlProperty(fieldKey, row, prop, value);
        }

        /// <summary>
        /// 单元格模板
        /// </summary>
        /// <param name="templateKey"></param>
        public virtual void SetCellTemplateKey(string templateKey)
        {
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "CellTemplateKey", templateKey);
        }

        /// <summary>
        /// 设置快速编辑输入列
        /// </summary>
        /// <param name="colKeys"></param>
        public virtual void SetQuickInputColKeys(string[] colKeys)
        {
            // The keys are joined with commas, so {"FQty","FPrice"} becomes "FQty,FPrice" and an
            // empty array becomes an empty string. Because string.Join throws
            // ArgumentNullException on a null array, callers must pass an array.
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "QuickInputColKeys", string.Join(",", colKeys));
        }

        /// <summary>
        /// 根据需要分组合计相关字段，组合合计时传入分组的依据字段一起传入
        /// </summary>
        /// <param name="groupInfo"></param>
        public virtual void SetSummaryGroupInfo(JSONArray groupInfo)
        {
            // The group description array is stored whole as a grid property; the method does not
            // check its contents.
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "SummaryGroupInfo", groupInfo);
        }

        /// <summary>
        /// 自动导航到文本框中
        /// </summary>
        /// <param name="IsAutoNavEditor">是否自动导航</param>
        public virtual void SetAutoNavEditor(bool IsAutoNavEditor)
        {
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "IsAutoNavEditor", IsAutoNavEditor);
        }

        /// <summary>
        /// 动态设置单元格内文本对齐样式，center、left、right
        /// </summary>
        /// <param name="key"></param>
        /// <param name="celltextalign"></param>
        /// <param name="rowIndex"></param>
        public virtual void SetCellTextAlign(string key, string celltextalign, int rowIndex)
        {
            // This goes through SetFieldPropValue, so the alignment is kept per row inside the
            // field's row-keyed map. A rowIndex of -1 is stored under the key "-1" like any other
            // row.
            string prop = "celltextalign";
            this.SetFieldPropValue(key, prop, celltextalign, rowIndex);
        }

        /// <summary>
        /// 创建列
        /// </summary>
        /// <param name="fldCtl"></param>
        /// <returns></returns>
        private JSONObject CreateColumn(FieldAppearance fldCtl)
        {
            // The header text is StringUtils.GetString applied to the field caption with the
            // arguments shown.
            string caption = StringUtils.GetString(fldCtl.Caption, 1, "+");
            JSONObject columnJo = new JSONObject();
            columnJo.Put("dataIndex", fldCtl.Key.ToUpperInvariant());//传过来的Key可能小写，统一转为大写
            columnJo.Put("header", caption);
            // The width is cast to int, so any fractional part is cut off.
            columnJo.Put("width", (int)fldCtl.Width);

            // A field whose Locked value is -1 gets a column with no editor; any other value
            // attaches the editor JSON from CreateEditorControl.
            if (fldCtl.Locked != -1)
            {
                JSONObject edtJo = fldCtl.CreateEditorControl();
                columnJo.Put("editor", edtJo);
            }
            return columnJo;
        }

        /// <summary>
        /// 得到当前焦点行索引
        /// </summary>
        public virtual int GetFocusRowIndex()
        {
            // The index comes straight from FormState for this grid's key; this class does no
            // conversion.
            return this.FormState.GetFocusRowIndex(this.ControlAppearance.Key);
        }

        /// <summary>
        /// 得到当前选中行
        /// </summary>
        /// <returns></returns>
        public virtual int[] GetSelectedRows()
        {
            // The selected row indexes come from FormState as an array; this class adds no
            // filtering or ordering.
            return this.FormState.GetSelectedRows(this.ControlAppearance.Key);
        }

        /// <summary>
        /// 设置焦点行索引
        /// </summary>
        /// <param name="rowIndex"></param>
        public virtual void SetFocusRowIndex(int rowIndex)
        {
            // The current focus field is read before anything changes. The row is registered as
            // selected together with that field, and only then is FocusRowIndex set. The five
            // methods that follow repeat these steps and differ only in the property name they set
            // last. rowIndex is not range-checked here.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["row"] = rowIndex;
            dic["fieldKey"] = this.GetFocusField();
            //选择行
            this.FormState.AddSelectedRows(this.ControlAppearance.Key, dic);
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "FocusRowIndex", rowIndex);
        }

        /// <summary>
        /// 设置默认焦点行索引
        /// </summary>
        /// <param name="rowIndex"></param>
        public virtual void SetDefaultFocusRowIndex(int rowIndex)
        {
            // This takes the same selection step as SetFocusRowIndex but records the row under
            // DefaultFocusRow.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["row"] = rowIndex;
            dic["fieldKey"] = this.GetFocusField();
            //选择行
            this.FormState.AddSelectedRows(this.ControlAppearance.Key, dic);
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "DefaultFocusRow", rowIndex);
        }

        /// <summary>
        /// 移动至第一行
        /// </summary>
        /// <param name="rowIndex"></param>
        public virtual void SetMoveFirstRowIndex(int rowIndex)
        {
            // This takes the same selection step, and the row goes under MoveFirstRowIndex. The
            // caller supplies the row number, so nothing here forces it to be the first row.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["row"] = rowIndex;
            dic["fieldKey"] = this.GetFocusField();
            //选择行
            this.FormState.AddSelectedRows(this.ControlAppearance.Key, dic);
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "MoveFirstRowIndex", rowIndex);
        }

        /// <summary>
        /// 移动至上一行
        /// </summary>
        /// <param name="rowIndex"></param>
        public virtual void SetMovePreviousRowIndex(int rowIndex)
        {
            // This takes the same selection step, and the row goes under MovePreviousRowIndex. The
            // caller computes the previous row; this method does not subtract 1.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["row"] = rowIndex;
            dic["fieldKey"] = this.GetFocusField();
            //选择行
            this.FormState.AddSelectedRows(this.ControlAppearance.Key, dic);
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "MovePreviousRowIndex", rowIndex);
        }

        /// <summary>
        /// 移动至下一行
        /// </summary>
        /// <param name="rowIndex"></param>
        public virtual void SetMoveNextRowIndex(int rowIndex)
        {
            // This takes the same selection step, and the row goes under MoveNextRowIndex. The
            // caller computes the next row; this method does not add 1.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["row"] = rowIndex;
            dic["fieldKey"] = this.GetFocusField();
            //选择行
            this.FormState.AddSelectedRows(this.ControlAppearance.Key, dic);
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "MoveNextRowIndex", rowIndex);
        }

        /// <summary>
        /// 移动至最后一行
        /// </summary>
        /// <param name="rowIndex"></param>
        public virtual void SetMoveLastRowIndex(int rowIndex)
        {
            // This takes the same selection step, and the row goes under MoveLastRowIndex. The
            // caller supplies the last row index.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["row"] = rowIndex;
            dic["fieldKey"] = this.GetFocusField();
            //选择行
            this.FormState.AddSelectedRows(this.ControlAppearance.Key, dic);
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "MoveLastRowIndex", rowIndex);
        }

        /// <summary>
        /// 得到当前焦点列
        /// </summary>
        /// <returns></returns>
        public virtual string GetFocusField()
        {
            // The five row-moving setters above also use this value to pair the selected row with
            // the current column.
            return this.FormState.GetFocusField(this.ControlAppearance.Key);
        }
        
        /// <summary>
        /// 设置支持行改变事件触发
        /// </summary>
        public virtual void SetFireRowChangeEvent(bool val)
        {
            // The event switches use the SetControlProperty overload that takes the appearance
            // object itself rather than its Key string.
            this.FormState.SetControlProperty(ControlAppearance, "FireRowChangeEvent", val);
        }
        
        /// <summary>
        /// 让表格获得焦点
        /// </summary>
        public virtual void ForceFocus()
        {
            // An empty argument array is passed here, whereas RenewView and the deletion calls
            // pass null.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "ForceFocus", new object[] { });
        }

        /// <summary>
        /// 设置支持单元格焦点改变事件触发
        /// </summary>
        [Obsolete("Be replaced by SetFireCellSelectChangeEvent")]
        public virtual void SetFireCellFocuedEvent(bool val)
        {
            // This obsolete setter writes its own FireCellFocuedEvent property. It does not call
            // SetFireCellSelectChangeEvent, so the two flags are stored separately.
            this.FormState.SetControlProperty(ControlAppearance, "FireCellFocuedEvent", val);
        }

        /// <summary>
        /// 设置支持单元格选中发生改变
        /// </summary>
        public virtual void SetFireCellSelectChangeEvent(bool val)
        {
            this.FormState.SetControlProperty(ControlAppearance, "FireCellSelectChangeEvent", val);
        }

        /// <summary>
        /// 设置支持双击选中事件
        /// </summary>
        public virtual void SetFireDoubleClickEvent(bool fired)
        {
            this.FormState.SetControlProperty(ControlAppearance, "FireDoubleClickEvent", fired);
        }

        /// <summary>
        /// 设置前景色
        /// </summary>
        public virtual void SetForecolor(string key, string color, int rowIndex)
        {
            // The colour string goes into the field's per-row forecolor map through
            // SetFieldPropValue, which keeps earlier rows' colours.
            string prop = "forecolor";
            this.SetFieldPropValue(key, prop, color, rowIndex);
        }

        /// <summary>
        /// 设置单元格背景色
        /// </summary>
        /// <param name="key"></param>
        /// <param name="color">颜色信息</param>
        /// <param name="rowIndex">行索引</param>
        public virtual void SetBackcolor(string key, string color, int rowIndex)
        {
            // For example, SetBackcolor("FQty", "#FF0000", 3) followed by row 5 leaves the FQty
            // backcolor map holding both "3" and "5".
            string prop = "backcolor";
            this.SetFieldPropValue(key, prop, color, rowIndex);
        }

        /// <summary>
        /// 设置单元格校验错误
        /// </summary>
        public virtual void SetHasError(string key, bool hasError, int rowIndex)
        {
            // The hasError flag is a per-row boolean in the field's map, so clearing it for one
            // row means passing false for that row.
            string prop = "hasError";
            this.SetFieldPropValue(key, prop, hasError, rowIndex);
        }

        /// <summary>
        /// 设置单元格显示正负数的配色，正数黑色，负数红
        /// </summary>
        /// <param name="IsRedBlue"></param>
        public void SetRedBlue(bool IsRedBlue)
        {
            // The red/blue switch covers the whole grid, not one column.
            string prop = "IsRedBlue";
            this.FormState.SetControlProperty(ControlAppearance, prop, IsRedBlue);
        }

        /// <summary>
        /// 设置表格的行高
        /// </summary>
        /// <param name="rowHeight"></param>
        public void SetRowHeight(int rowHeight)
        {
            // The height is clamped to the range 21–600 before it is stored: 10 becomes 21, 800
            // becomes 600, and 30 passes unchanged.
            string prop = "RowHeight";
            if (rowHeight < 21)
            {
                rowHeight = 21;
            }
            else if (rowHeight > 600)
            {
                rowHeight = 600;
            }
            this.FormState.SetControlProperty(ControlAppearance, prop, rowHeight);
        }

        /// <summary>
        /// 设置表格编辑时，控制选项，当数据强制提交的时候是否强制卸载编辑框
        /// </summary>
        /// <param name="allowedForceCommitForm"></param>
        public void SetAllowedForceCommitForm(bool allowedForceCommitForm)
        {
            // This is a grid-wide flag passed through as given.
            string prop = "AllowedForceCommitForm";
            this.FormState.SetControlProperty(ControlAppearance, prop, allowedForceCommitForm);
        }

        /// <summary>
        /// 设置行背景色
        /// </summary>
        /// <param name="color"></param>
        /// <param name="rowIndex"></param>
        [Obsolete("SetBackColor")]
        public virtual void SetRowBackcolor(string color, int rowIndex)
        {
            // This obsolete single-row form sends {"backcolor": {"<row>": color}} with no field
            // key. For row 3 the payload is {"backcolor": {"3": color}}, and it goes straight to
            // UpdateFieldStates without touching any stored property.
            string prop = "backcolor";
            JSONObject propJo = new JSONObject();
            JSONObject dataJo = new JSONObject();
            propJo[prop] = dataJo;
            dataJo[rowIndex.ToString()] = color;
            this.FormState.InvokeControlMethod(ControlAppearance, "UpdateFieldStates", new object[] { propJo });
        }

        /// <summary>
        /// 设置选中行提示信息
        /// </summary>
        /// <param name="js"></param>
        public virtual void SetSelectRowsTips(JSONArray js)
        {
            // The tips array is forwarded unchanged as the only argument.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "SetSelectRowsTips", new object[] { js });
        }

        /// <summary>
        /// 在单据体设置的分页菜单模式下，触发菜单命令
        /// 快捷键CTRL+ALT+E 为ExcelSetting, CTRL+ALT+D 为DataSetting, CTRL+ALT+F 为ForceRefresh
        /// 注： 如果使用了CTRL+N等浏览器热键，会导致浏览器菜单，要设置Prevent Default方法
        /// </summary>
        /// <param name="sKeyCmd"></param>
        public void DoColPagerKeyCmd(string sKeyCmd)
        {
            // The command string is passed through as is. The summary above lists which shortcut
            // maps to which command name.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "DoColPagerKeyCmd", new object[] { sKeyCmd });
        }

        /// <summary>
        /// 得到行背景色的json串
        /// </summary>
        /// <param name="colors"></param>
        private object GetRowBackColorJson(List<KeyValuePair<int, string>> colors)
        {
            // Each pair becomes its own object in the array, not a shared map. For example,
            // [(0,"a"),(2,"b")] gives [{"backcolor":{"0":"a"}}, {"backcolor":{"2":"b"}}]. Two
            // pairs for the same row give two entries.
            string prop = "backcolor";
            JSONArray array = new JSONArray();
            foreach (var kv in colors)
            {
                JSONObject propJo = new JSONObject();
                JSONObject dataJo = new JSONObject();
                propJo[prop] = dataJo;
                dataJo[kv.Key.ToString()] = kv.Value;
                array.Add(propJo);
            }

            return array;
        }

        /// <summary>
        /// 批量设置行背景色
        /// </summary>
        public virtual void SetRowBackcolor(List<KeyValuePair<int, string>> colors)
        {
            // A null list sends nothing, while an empty list still sends an empty array.
            if (colors == null)
            {
                return;
            }
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateFieldStates",
                                               new object[] { this.GetRowBackColorJson(colors) });
        }

        /// <summary>
        /// 后置：批量设置行背景色
        /// </summary>
        public virtual void AftSetRowBackcolor(List<KeyValuePair<int, string>> colors)
        {
            // This builds the same payload as SetRowBackcolor(list) but routes it through
            // AftInvokeControlMethod instead of InvokeControlMethod.
            if (colors == null)
            {
                return;
            }
            this.FormState.AftInvokeControlMethod(this.ControlAppearance, "UpdateFieldStates",
                                                  new object[] { this.GetRowBackColorJson(colors) });
        }

        /// <summary>
        /// 批量设置属性
        /// </summary>
        /// <param name="jValue"></param>
        public void UpdateFieldStates(JSONArray jValue)
        {
            // The two UpdateFieldStates overloads forward a caller-built array or object without
            // changes. The other setters in this class build the same shapes themselves.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateFieldStates", new object[] { jValue });
        }

        /// <summary>
        /// 批量设置属性
        /// </summary>
        /// <param name="jValue"></param>
        public void UpdateFieldStates(JSONObject jValue)
        {
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateFieldStates", new object[] { jValue });
        }

        /// <summary>
        /// 设置表头
        /// </summary>
        /// <param name="key"></param>
        /// <param name="header"></param>
        public void UpdateHeader(string key, string header)
        {
            // A {key, header} object goes to the client's SetColHeader method, not to
            // UpdateFieldStates.
            string propKey = "header";
            JSONObject fldState = new JSONObject();
            fldState["key"] = key;
            fldState[propKey] = header;
            this.FormState.InvokeControlMethod(this.ControlAppearance, "SetColHeader", new object[] { fldState });
        }

        #region 列属性设置

        /// <summary>
        /// 设置悬浮提示是否可用
        /// </summary>
        /// <param name="key"></param>
        /// <param name="enabled"></param>
        public void SetTooltipEnabled(string key, bool enabled)
        {
            // The field map is written under row "-1" through SetFieldPropValue, the column-level
            // slot this class uses for whole-column flags.
            string prop = "tooltipenabled";
            this.SetFieldPropValue(key, prop, enabled, -1);
        }


        /// <summary>
        /// 设置悬浮提示是否可用: 基础资料列表适用
        /// </summary>
        /// <param name="key"></param>
        /// <param name="enabled"></param>
        public void SetTooltipEnabledForList(string key, bool enabled)
        {
            // The list form sends {key, tooltipenabled} directly to UpdateFieldStates and stores
            // no property.
            var dic = new JSONObject();
            dic["key"] = key;
            dic["tooltipenabled"] = enabled;
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateFieldStates", new object[] { dic });
        }

        /// <summary>
        /// 设置悬浮提示左上角是否可用: 基础资料列表适用
        /// </summary>
        /// <param name="key"></param>
        /// <param name="enabled"></param>
        public void SetTooltipIndicatorEnabledForList(string key, bool enabled)
        {
            // This follows the same pattern as SetTooltipEnabledForList but with the
            // tooltipindicatorenabled flag.
            var dic = new JSONObject();
            dic["key"] = key;
            dic["tooltipindicatorenabled"] = enabled;
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateFieldStates", new object[] { dic });
        }


        /// <summary>
        /// 设置单据体单元格的类型为下拉框
        /// </summary>
        /// <param name="key">列编号</param>
        /// <param name="xColDspCtrlType">列类型为下拉框</param>
        public void SetXColDspCtrlType(string key, string xColDspCtrlType)
        {
            // The display-type string is packed as {key, xColDspCtrlType} and sent to
            // UpdateFieldStates at once, with no row and no stored property.
            string prop = "xColDspCtrlType";
            JSONObject fldState = new JSONObject();
            fldState["key"] = key;
            fldState[prop] = xColDspCtrlType;
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateFieldStates", new object[] { fldState });
        }

        /// <summary>
        /// 设置是否必录
        /// </summary>
        /// <param name="key"></param>
        /// <param name="mustInput"></param>
        public void SetMustInput(string key, bool mustInput)
        {
            // Required input is recorded column-wide under row "-1" in the field's mustInput map.
            string prop = "mustInput";
            this.SetFieldPropValue(key, prop, mustInput, -1);
        }

        /// <summary>
        /// 批量设置单元格背景色
        /// </summary>
        /// <param name="key"></param>
        /// <param name="colors">颜色信息</param>
        public virtual void SetCellsBackcolor(string key, List<KeyValuePair<int, string>> colors)
        {
            // A null list does nothing. Otherwise each pair makes a separate read-modify-write
            // through SetFieldPropValue, so all rows build up in one backcolor map. A later pair
            // for the same row is assigned to the same key after the earlier one.
            if (colors == null)
            {
                return;
            }
            string prop = "backcolor";
            foreach (var item in colors)
            {
                this.SetFieldPropValue(key, prop, item.Value, item.Key);
            }
        }

        /// <summary>
        /// 批量设置单元格背景色-基础资料列表设置适用
        /// </summary>
        /// <param name="key"></param>
        /// <param name="colors">颜色信息</param>
        public virtual void SetCellsBackcolorForList(string key, List<KeyValuePair<int, string>> colors)
        {
            // The list form collects every pair into one nested object, such as {"backcolor":
            // {"0":"a","2":"b"}, "key": key}, and sends it in a single UpdateFieldStates call.
            if (colors == null)
            {
                return;
            }
            var dic = new JSONObject();
            var dicCellBackcolor = new JSONObject();
            dic["backcolor"] = dicCellBackcolor;
            dic["key"] = key;
            foreach (var item in colors)
            {
                dicCellBackcolor[item.Key.ToString()] = item.Value;
            }
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateFieldStates", new object[] { dic });
        }

        /// <summary>
        /// 批量设置单元格前景色
        /// </summary>
        /// <param name="key"></param>
        /// <param name="colors">颜色信息</param>
        public virtual void SetCellsForecolor(string key, List<KeyValuePair<int, string>> colors)
        {
            // This uses the same per-pair, read-modify-write loop as SetCellsBackcolor but against
            // the forecolor map.
            if (colors == null)
            {
                return;
            }
            string prop = "forecolor";
            foreach (var item in colors)
            {
                this.SetFieldPropValue(key, prop, item.Value, item.Key);
            }
        }

        /// <summary>
        /// 批量设置单元格前景色-基础资料列表设置适用
        /// </summary>
        /// <param name="key"></param>
        /// <param name="colors">颜色信息</param>
        public virtual void SetCellsForecolorForList(string key, List<KeyValuePair<int, string>> colors)
        {
            // This builds the same single payload as SetCellsBackcolorForList, but under
            // "forecolor".
            if (colors == null)
            {
                return;
            }
            var dic = new JSONObject();
            var dicCellForecolor = new JSONObject();
            dic["forecolor"] = dicCellForecolor;
            dic["key"] = key;
            foreach (var item in colors)
            {
                dicCellForecolor[item.Key.ToString()] = item.Value;
            }
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateFieldStates", new object[] { dic });
        }

        /// <summary>
        /// 设置单元格提示信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tip"></param>
        /// <param name="rowIndex"></param>
        public virtual void SetCellTooltip(string key, TooltipEntity tip, int rowIndex)
        {
            // The TooltipEntity object itself is stored as the row's value in the field's Tooltip
            // map.
            string prop = "Tooltip";
            this.SetFieldPropValue(key, prop, tip, rowIndex);
        }

        /// <summary>
        /// 设置单元格提示信息-基础资料列表设置
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tip"></param>
        /// <param name="rowIndex"></param>
        public virtual void SetCellTooltipForList(string key, TooltipEntity tip, int rowIndex)
        {
            // Only the E and T members are copied into the payload, and tip is dereferenced
            // without a null check. The row appears twice, as "row" and as the key inside the
            // Tooltip object. For example, row 4 gives {key, row: 4, Tooltip: {"4": {E, T}}}, and
            // that object is wrapped in a one-element array.
            JSONObject jTooltipEntity = new JSONObject();
            jTooltipEntity["E"] = tip.E;
            jTooltipEntity["T"] = tip.T;

            JSONObject jRows = new JSONObject();
            jRows[rowIndex.ToString()] = jTooltipEntity;
            JSONObject jtips = new JSONObject();
            jtips["key"] = key;
            jtips["row"] = rowIndex;
            jtips["Tooltip"] = jRows;

            JSONArray jtipsArray = new JSONArray();
            jtipsArray.Add(jtips);
            // This calls the InvokeControlMethod helper on the control rather than
            // FormState.InvokeControlMethod.
            this.InvokeControlMethod("UpdateFieldStates", new object[] { jtipsArray });
        }

        /// <summary>
        /// 设置单元格是否隐藏
        /// </summary>
        /// <param name="key"></param>
        /// <param name="hidden"></param>
        /// <param name="rowIndex"></param>
        public virtual void SetCellHidden(string key, HiddenEntity hidden, int rowIndex)
        {
            // The HiddenEntity object is stored as that row's value in the field's CellHidden map.
            string prop = "CellHidden";
            this.SetFieldPropValue(key, prop, hidden, rowIndex);
        }

        /// <summary>
        /// 设置单元格是否加粗
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bold"></param>
        /// <param name="rowIndex"></param>
        public virtual void SetFontBold(string key, bool bold, int rowIndex)
        {
            // Bold is stored as a per-row boolean like the colour setters.
            string prop = "fontbold";
            this.SetFieldPropValue(key, prop, bold, rowIndex);
        }

        /// <summary>
        /// 设置表格的汇总栏类型
        /// </summary>
        /// <param name="dtKey"></param>
        public void SetSumItemStyleKey(string dtKey)
        {
            // This is a grid-wide property stored against the appearance object.
            string prop = "SumItemStyleKey";
            this.FormState.SetControlProperty(ControlAppearance, prop, dtKey);
        }

        /// <summary>
        /// 设置列排序方式
        /// </summary>
        /// <param name="key"></param>
        /// <param name="order"></param>
        public void SetSort(string key, EntryGridFieldSortOrder order)
        {
            // The string SortColumns serves both as the client method name and as the payload key.
            // For example, ("FDate", descending order) gives {"SortColumns": {"FDate": order}},
            // with the enum value put directly.
            string prop = "SortColumns";
            JSONObject fldState = new JSONObject();
            JSONObject dataJo = new JSONObject();
            fldState[prop] = dataJo;
            dataJo[key] = order;
            this.FormState.InvokeControlMethod(this.ControlAppearance, prop, new object[] { fldState });
        }

        /// <summary>
        /// 设置列排序方式
        /// </summary>
        /// <param name="sorts"></param>
        public void SetSort(List<KeyValuePair<string, EntryGridFieldSortOrder>> sorts)
        {
            // A null list sends nothing. All pairs go into one SortColumns object, so a repeated
            // column key is assigned again by the later pair.
            if (sorts == null)
            {
                return;
            }
            string prop = "SortColumns";
            JSONObject fldState = new JSONObject();
            JSONObject dataJo = new JSONObject();
            fldState[prop] = dataJo;
            foreach (var item in sorts)
            {
                dataJo[item.Key] = item.Value;
            }
            this.FormState.InvokeControlMethod(this.ControlAppearance, "SortColumns", new object[] { fldState });
        }

        /// <summary>
        /// 简化除指定名的其他列-不影响cols中的key值对应列的状态显示才有用影响其他的显示，如果不在cols内的key都不可用
        /// </summary>
        /// <param name="cols"></param>
        public void SetSimplizationColumns(List<string> cols)
        {
            // A null list sends nothing, while an empty list sends an empty array of names.
            // SimplizationAllColumns is a separate call with no names.
            if (cols == null)
            {
                return;
            }
            JSONArray names = new JSONArray();
            foreach (var name in cols)
            {
                names.Add(name);
            }
            this.FormState.InvokeControlMethod(ControlAppearance, "SimplizationColumns", new object[] { names });
        }

        /// <summary>
        /// 恢复所有列的显示
        /// </summary>
        public void SimplizationAllColumns()
        {
            this.FormState.InvokeControlMethod(ControlAppearance, "SimplizationAllColumns", new object[] { });
        }

        /// <summary>
        /// 指定列以纯文本方式呈现
        /// </summary>
        /// <param name="cols"></param>
        public void SetColHeaderAsText(List<string> cols)
        {
            // Column names are copied one by one into a JSON array; null skips the call.
            if (cols == null)
            {
                return;
            }
            JSONArray names = new JSONArray();
            foreach (var name in cols)
            {
                names.Add(name);
            }
            this.FormState.InvokeControlMethod(ControlAppearance, "SetColHeaderAsText", new object[] { names });
        }

        /// <summary>
        /// 所有列以纯文本方式呈现
        /// </summary>
        public void SetAllColHeaderAsText()
        {
            this.FormState.InvokeControlMethod(ControlAppearance, "SetAllColHeaderAsText", new object[] { });
        }

        /// <summary>
        /// 设置选中类型
        /// </summary>
        /// <param name="type"></param>
        public void SetGridSelectedType(ENUM_GridSelectedType type)
        {
            // The string SetGridSelectedType is used both as the client method name and as the key
            // holding the enum value.
            string prop = "SetGridSelectedType";
            JSONObject data = new JSONObject();
            data[prop] = type;
            this.FormState.InvokeControlMethod(ControlAppearance, prop, new object[] { data });
        }

        /// <summary>
        /// 交换行索引
        /// </summary>
        /// <param name="srcRowIdx">行索引1</param>
        /// <param name="targetRowIdx">行索引2</param>
        public virtual void ExchangeRowIndex(int srcRowIdx, int targetRowIdx)
        {
            string prop = "ExchangeRowIndexs";
            // The two-index form sends an empty sync field and base index 0 as the third and
            // fourth arguments, the same as the four-argument form called with "" and 0.
            this.FormState.InvokeControlMethod(this.ControlAppearance, prop, new object[] { srcRowIdx, targetRowIdx, "", 0 });
        }

        /// <summary>
        /// 交换行索引
        /// </summary>
        /// <param name="srcRowIdx">行索引1</param>
        /// <param name="targetRowIdx">行索引2</param>
        public virtual void ExchangeRowIndex(int srcRowIdx, int targetRowIdx, bool focusTargetRow)
        {
            string prop = "ExchangeRowIndexs";
            // This form sends the same four positional arguments plus the focus flag as a fifth.
            this.FormState.InvokeControlMethod(this.ControlAppearance, prop, new object[] { srcRowIdx, targetRowIdx, "", 0, focusTargetRow });
        }

        /// <summary>
        /// 交换行索引，要求业务行的唯一标识在一个字段上，且要从该字段的某个值开始进行同步
        /// </summary>
        /// <param name="srcRowIdx">行索引1</param>
        /// <param name="targetRowIdx">行索引2</param>
        /// <param name="synField">同步字段名</param>
        /// <param name="baseSynIdx">从该值的指开始进行同步, 小于该值的数据行，其同步字段值将不变化</param>
        public virtual void ExchangeRowIndex(int srcRowIdx, int targetRowIdx, string synField, int baseSynIdx)
        {
            string prop = "ExchangeRowIndexs";
            // The arguments keep a fixed order: source, target, sync field name, base sync index.
            // The client matches them by position.
            this.FormState.InvokeControlMethod(this.ControlAppearance, prop, new object[] { srcRowIdx, targetRowIdx, synField, baseSynIdx });
        }

        /// <summary>
        /// 交换行索引，要求业务行的唯一标识在一个字段上，且要从该字段的某个值开始进行同步
        /// </summary>
        /// <param name="srcRowIdx">行索引1</param>
        /// <param name="targetRowIdx">行索引2</param>
        /// <param name="synField">同步字段名</param>
        /// <param name="baseSynIdx">从该值的指开始进行同步, 小于该值的数据行，其同步字段值将不变化</param>
        public virtual void ExchangeRowIndex(int srcRowIdx, int targetRowIdx, string synField, int baseSynIdx, bool focusTargetRow)
        {
            string prop = "ExchangeRowIndexs";
            // This form sends the same four positional arguments as the previous overload, then
            // focusTargetRow as the fifth.
            this.FormState.InvokeControlMethod(this.ControlAppearance, prop, new object[] { srcRowIdx, targetRowIdx, synField, baseSynIdx, focusTargetRow });
        }

        /// <summary>
        /// 设置表格是否分页状态，当前服务器端是否开始了数据分页算法
        /// 如果已分页, 调用该方法显示为关闭分页, 数据会刷新为: 所有的数据
        /// 如果未分页, 调用该方法显示为开启分页, 数据会刷新为: 规定的分页数据
        /// </summary>
        /// <param name="splitPage">当前序列数据是否已经分页</param>
        /// <param name="pageRows">

        /// 1. 当已分页时, 传入的参数值应当是当前已级联生成单据体控件或者初始化单据体时

        /// 传入的数据框架 data中的pageSize参数值；

        /// 2.当未分页时, 传入的参数值无效。
        /// </param>
        public virtual void SetSplitPage(bool splitPage, int pageRows)
        {
            // Page menu buttons are collected only when paging is turned on, pageRows is positive
            // and the appearance is an EntityAppearance. In every other case pageMenus is an empty
            // array. pageSize is sent as given even when paging is off, so (true, 0) sends
            // isSplitPage true, pageSize 0 and no menus.
            string prop = "SetSplitPage";
            JSONObject jo = new JSONObject();

            JSONArray menus = new JSONArray();
            if (splitPage && pageRows > 0)
            {
                // 同步单据体的分页菜单
                EntityAppearance appe = this.ControlAppearance as EntityAppearance;
                if (appe != null)
                {
                    foreach (var btn in appe.PageButtons)
                    {
                        menus.Add(btn.CreateWebControl());
                    }
                }
            }

            jo["isSplitPage"] = splitPage;
            jo["pageSize"] = pageRows;
            jo["pageMenus"] = menus;

            this.FormState.InvokeControlMethod(this.ControlAppearance, prop, new object[] { jo });
        }

        /// <summary>
        /// 列冻结-区域左右可以任意选择，只不过一般左边冻结，右边冻结，左边可以上下同时冻结，右边可以上下同时冻结
        /// </summary>
        /// <param name="leftKey">左冻结时的分割key</param>
        /// <param name="rightKey">右冻结时的分割key</param>
        public void SetFrozen(string leftKey, string rightKey)
        {
            // Both split keys are put as given, so either one can be null when only one side
            // should be frozen.
            string prop = "SetFrozen";
            JSONObject jo = new JSONObject();
            jo["left"] = leftKey;
            jo["right"] = rightKey;
            this.FormState.InvokeControlMethod(this.ControlAppearance, prop, new object[] { jo });
        }

        /// <summary>
        /// 转变列是否虚拟化
        /// </summary>
        /// <param name="virtualColumn"></param>
        public void UpdateViewColumnVirtualization(bool virtualColumn)
        {
            // The flag is the only argument to the client method of the same name.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateViewColumnVirtualization", new object[] { virtualColumn });
        }

        /// <summary>
        /// 设置选中行(客户端)
        /// </summary>
        /// <param name="rowIndexs"></param>      
        public virtual void SelectRows(int[] rowIndexs)
        {
            // The row indexes go to the client as a single array argument; they are not added to
            // FormState's selected rows here.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "SelectRows", new object[] { rowIndexs });
        }

        /// <summary>
        /// 设置grid Filter值变化时是否马上更新
        /// </summary>
        public void SetFilterStringUpdate(bool value)
        {
            // This flag only switches the update timing; the filter text itself is sent by
            // SetFilterString.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "SetFilterStringUpdate", new object[] { value });
        }

        /// <summary>
        /// The filter string is passed through untouched as the only argument.
        /// </summary>
        public void SetFilterString(string filterString)
        {
            this.FormState.InvokeControlMethod(this.ControlAppearance, "SetFilterString", new object[] { filterString });
        }

        /// <summary>
        /// 设置进度条
        /// </summary>
        public void SetProgressBar(bool enable)
        {
            // The enable flag is passed as the only argument to SetProgressBar.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "SetProgressBar", new object[] { enable });
        }

        /// <summary>
        /// 设置回车时是否到下一个字段
        /// </summary>
        /// <param name="isenter"></param>
        public void SetEnterMoveNextColumnCell(bool isenter)
        {
            // This is a grid-wide flag stored against the appearance object.
            this.FormState.SetControlProperty(ControlAppearance, "EnterMoveNextColumnCell", isenter);
        }

        //按JSONObject要求的格式设置控制回车键跳转逻辑
        public void SetSpecNextFields(JSONObject jo)
        {
            // The caller supplies the whole JSON object, and it is forwarded unchecked.
            // SpecToNextField depends on this having been sent first.
            string prop = "SpecNextFields";
            this.FormState.InvokeControlMethod(this.ControlAppearance, prop, new object[] { jo });
        }

        //从SetSpecNextFields里指定的第一个字段开始跳转处理
        public void SpecToNextField()
        {
            this.FormState.InvokeControlMethod(this.ControlAppearance, "SpecToNextField", null);
        }
        /// <summary>
        /// 设置块粘贴时是否自动赋值
        /// </summary>
        /// <param name="jo"></param>
        public void AllowBlockPasteAutoAssign(JSONObject jo)
        {
            // This goes through the control's custom-property setter rather than
            // FormState.SetControlProperty.
            this.SetCustomPropertyValue("AllowBlockPasteAutoAssign", jo);
        }

        /// <summary>
        /// 设置当前表格是否启用列头自动换行
        /// </summary>
        /// <param name="isEnable"></param>
        public void SetIsEnableColumnHeaderAutoWrap(bool isEnable)
        {
            // Like AllowBlockPasteAutoAssign, this is stored through SetCustomPropertyValue.
            this.SetCustomPropertyValue("IsEnableColumnHeaderAutoWrap", isEnable);
        }

        public int GetPageSize()
        {
            // The page size is read from the grid property at row 0. If it is absent, the
            // appearance's PageRows is used.
            var pageSize = this.FormState.GetControlProperty(this.ControlAppearance.Key, 0, "pageSize");
            int nPageSize = 0;
            if (pageSize == null)
            {
                EntityAppearance entity = this.ControlAppearance as EntityAppearance;
                nPageSize = entity.PageRows;
            }
            else
            {
                // A stored value is parsed from its string form. Because TryParse leaves 0 on
                // failure, "50" gives 50 and "abc" gives 0.
                int.TryParse(pageSize.ToString(), out nPageSize);
            }
            return nPageSize;
        }

        /// <summary>
        /// 设置字段的属性值
        /// </summary>
        /// <param name="key">字段Key</param>
        /// <param name="propName">字段属性名</param>
        /// <param name="value">字段属性值</param>
        /// <param name="rowIndex">行号</param>
        private void SetFieldPropValue(string key, string propName, object value, int rowIndex)
        {
            // Key：行号；Value：propName的属性值
            JSONObject dataJo = this.FormState.GetControlProperty(key, -1, propName) as JSONObject;
            // If the field has no stored map for this property, or the stored value is not a
            // JSONObject, a fresh map is started, and earlier rows are then not kept.
            if (dataJo == null)
            {
                dataJo = new JSONObject();
            }
            // The row number becomes the map key as a string, so row 2 is stored under "2" and
            // column-level calls under "-1".
            dataJo[rowIndex.ToString()] = value;
            // The whole map is written back under row -1. That is why a later call for another row
            // finds and keeps this one.
            this.FormState.SetControlProperty(key, -1, propName, dataJo);
        }
        #endregion
    }
}
