/*
 * Maintains, as user parameters, the list of columns (field key, caption, width, sequence) for
 * batch editing of plan orders. When the form binds, it either appends missing fields to the saved
 * rows or builds a default list. That list is made from the fixed entries of GetFieldOrder plus
 * list-visible fields taken from the metadata of the form named by GetBatchEditFormId. Rows can be
 * moved up or down one step by swapping their values, moved to a typed line number through
 * FUpdateLine by renumbering Seq, reset to the default list, or searched. The field lastSearchData
 * keeps the search position between clicks, and saving clears the search text and target-line
 * fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.Business.PlugIn.PLNSystemParam
{
    /// <summary>
    /// 计划订单批量维护客户端插件
    /// </summary>
    [Description("计划订单批量维护用户参数客户端插件")]
    public class POrderBatchParamEdit : BaseMFGSysParamEditPlugIn
    {
        /// <summary>
        /// Holds the last searched text and the index, within that search's matches, of the row
        /// last focused. FSPACEBTN reads it to step to the next match when the same text is
        /// searched again, and resets it to an empty pair when the search text is blank.
        /// </summary>
        KeyValuePair<string, int> lastSearchData;

        /// <summary>
        /// Runs after the base binding and picks one of two paths, depending on whether FEntity
        /// already holds rows loaded from the saved user parameters.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            // Works on the entry's live data collection, so rows appended to it by
            // InitFieldDataByUserParamater become part of the model.
            DynamicObjectCollection dataObject = this.View.Model.GetEntityDataObject(entity);
            if (!dataObject.IsEmpty())
            {
                // Saved rows exist, so their order and widths are kept and only fields not yet
                // listed are appended after them.
                InitFieldDataByUserParamater(dataObject, entity);
                // Returns early so the default build below does not add a second copy of every
                // field on top of the saved rows.
                return;
            }

            // 初始化序号,选中字段,显示名称,字段标识,宽度
            InitFieldData(entity);
        }

        /// <summary>
        /// Appends to the saved rows every field in the combined list (GetFieldOrder entries plus
        /// metadata fields from GetDynaField) whose key is not yet present. New fields therefore
        /// appear at the end, and existing rows keep their position and width.
        /// </summary>
        private void InitFieldDataByUserParamater(DynamicObjectCollection dataObject, Entity entity)
        {
            // 获取需要的对应关系
            Dictionary<string, string> dicField = GetFieldOrder();

            // Loads the metadata of the target form (PLN_PLANORDER unless overridden) to find
            // fields beyond the fixed list.
            string formId = GetBatchEditFormId();
            FormMetadata metadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, formId, true);
            List<Field> allbillHeadFields = new List<Field>();
            metadata.BusinessInfo.GetEntity("FBILLHEAD").Fields.ForEach(p => allbillHeadFields.Add(p));
            // Passes the FBILLHEAD field keys to GetSubBusinessInfo, so the select fields come
            // from the query info of that sub business info rather than from the whole form.
            List<SelectField> allfields = metadata.BusinessInfo.GetSubBusinessInfo( AddFieldsToList(allbillHeadFields)).GetQueryInfo().SelectFields;
            // Adds the qualifying metadata fields to dicField after the fixed entries; dicField is
            // changed in place.
            GetDynaField(metadata, allfields, dicField);

            // 1) 初始化动态列表格式
            List<string> keys = dataObject.GetDynamicObjectColumnValues<string>("FieldKey").ToList<string>();

            // 获取当前档案中最大的序号
            int seq = dataObject.LastOrDefault<DynamicObject>().GetDynamicValue<int>("Seq", 0);
            // Keys are compared with List.Contains, which is case-sensitive. Seq continues from
            // the last saved row: with saved rows ending at Seq 10 and two new keys, the new rows
            // get Seq 11 and 12. On an empty collection LastOrDefault gives null, but this method
            // is only reached when rows exist.
            foreach (var item in dicField)
            {
                string key = item.Key;
                if (keys.Contains(key))
                {
                    continue;
                }

                DynamicObjectType t = entity.DynamicObjectType;
                DynamicObject line = new DynamicObject(t);
                line.SetDynamicObjectItemValue("FieldName", item.Value);
                line.SetDynamicObjectItemValue("FieldKey", item.Key);
                // New rows get the same default width of 100 that InitFieldData uses.
                line.SetDynamicObjectItemValue("FieldWidth", 100);
                // Pre-increment, so the first appended row takes the last saved Seq plus one.
                line.SetDynamicObjectItemValue("Seq", ++seq);
                // Rows are added straight to the data collection instead of through
                // CreateNewEntryRow, so the grid only shows them after the UpdateView call below.
                dataObject.Add(line);
                continue;
            }
            View.UpdateView("FEntity");        
        }

        /// <summary>
        /// On save, FSearchText and FUpdateLine are emptied before the operation runs, so the saved
        /// parameters hold empty values for the search text and the target line.
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Comparing in upper case matches the operation code however it is cased.
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "SAVE":
                    {
                        this.View.Model.SetValue("FSearchText", "");
                        this.View.Model.SetValue("FUpdateLine", "");
                    }
                    break;
            }
        }

        /// <summary>
        /// 计划订单批量维护用户参数--客户端插件
        /// </summary>
        private void InitFieldData(Entity entity)
        {
            // 1) 获取在客户端插件中初始化的 参数名/参数值 字典; 如报检单-报检单;单据编号
            Dictionary<string, string> dicField = GetFieldOrder();

            // Builds the same combined field list as InitFieldDataByUserParamater, then creates
            // one entry row per dictionary entry in its enumeration order. The GetFieldOrder keys
            // are added to the dictionary first and the GetDynaField additions after them.
            string formId = GetBatchEditFormId();
            FormMetadata metadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context,formId, true);
            List<Field> allbillHeadFields = new List<Field>();
            metadata.BusinessInfo.GetEntity("FBILLHEAD").Fields.ForEach(p => allbillHeadFields.Add(p));
            List<SelectField> allfields = metadata.BusinessInfo.GetSubBusinessInfo(AddFieldsToList(allbillHeadFields)).GetQueryInfo().SelectFields;

            GetDynaField(metadata, allfields, dicField);
            // 1) 初始化动态列表格式
            int currentRow = 0;
            foreach (var item in dicField)
            {
                // Inserts the new row at index currentRow. Since currentRow grows by one each
                // pass, the rows follow the dictionary order from index 0.
                this.View.Model.CreateNewEntryRow(entity, currentRow);

                this.View.Model.SetValue("FFieldName", item.Value, currentRow);                         // 参数名称
                this.View.Model.SetValue("FFieldKey", item.Key, currentRow);                            // 参数标识  
                // Every default row starts with a display width of 100.
                this.View.Model.SetValue("FFieldWidth", 100, currentRow);                               // 参数显示宽度
                currentRow++;
            }
            // Refreshes the grid so the rows created through the model are shown.
            View.UpdateView("FEntity");
        }

        /// <summary>
        /// 动态列表
        /// </summary>
        /// <param name="planOrderFormMeta"></param>
        /// <param name="selectFields"></param>
        /// <param name="dicField"></param>
        private void GetDynaField(FormMetadata planOrderFormMeta, List<SelectField> selectFields, Dictionary<string, string> dicField)
        {
            // 没有配置字段显示格式时，按照默认的显示
            LayoutInfo layoutInfo = planOrderFormMeta.GetLayoutInfo();

            // Adds to dicField each select field that has a layout appearance, whose Visible flags
            // are not None, that is list-visible in the layout and flagged ListShow, and whose key
            // is not already present. Fields failing any of these tests are skipped.
            foreach (SelectField field in selectFields)
            {
                string key = field.RealKey;
                Field advConFiled = planOrderFormMeta.BusinessInfo.GetField(key);
                FieldAppearance fieldAppearance = layoutInfo.GetFieldAppearance(key);
                if (fieldAppearance == null)
                {
                    // Fields with no appearance in the form layout cannot be shown in a list, so
                    // they are left out.
                    continue;
                }

                if (field.Visible == Enu_SelectFieldVisble.None)
                {
                    continue;
                }

                // Several select fields can share the real key FAuxPropId. Only the one whose own
                // key equals the real key is kept, so that field gives at most one entry.
                if (key == "FAuxPropId" && field.Key != key)
                {
                    continue;
                }
                // The key check ignores case. It stops a key already in the fixed list from being
                // added again in another casing, which the dictionary's case-sensitive comparer
                // would accept, and it prevents Add from throwing on an exact duplicate.
                if (fieldAppearance.IsListVisible() && field.Visible.HasFlag(Enu_SelectFieldVisble.ListShow) && !dicField.Any(a => a.Key.EqualsIgnoreCase(key)))
                {
                    // Converting the LocaleValue to string picks the caption for the current
                    // user's locale LCID.
                    dicField.Add(key, (string)new LocaleValue(field.Caption, this.Context.UserLocale.LCID));
                }
            }
        }

        /// <summary>
        /// Returns the Key of each head field in the input order; an empty input yields an empty
        /// list.
        /// </summary>
        private List<string> AddFieldsToList(List<Field> billHeadFields)
        {
            var strs = new List<string>();
            foreach (var item in billHeadFields)
            {
                strs.Add(item.Key);
            }
            return strs;
        }

        /// <summary>
        /// 插入行、删除行按钮、上移、下移按钮、默认列表按钮
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // Handles the entry toolbar items; the same actions are repeated for the form buttons
            // in ButtonClick.
            base.EntryBarItemClick(e);

            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBMOVEUP":
                    // AdjustFieldSeq returns false when the move is refused (no rows, no
                    // selection, or first or last row), and the click is then cancelled.
                    if (!AdjustFieldSeq(true))
                    {
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "TBMOVEDOWN":
                    if (!AdjustFieldSeq(false))
                    {
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "TBDEFAULT":
                    {
                        // Deleting all rows and rebuilding with InitFieldData discards the saved
                        // order and widths and restores the default list.
                        this.View.Model.DeleteEntryData("FEntity");
                        Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                        this.InitFieldData(entity);
                    }
                    break;
            }
        }

        /// <summary>
        /// 上移/下移/全部按钮/定位按钮
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Handles the form buttons: move up or down, reset to the default list, and search
            // with FSPACEBTN.
            base.ButtonClick(e);
            switch (e.Key.ToUpperInvariant())
            {
                case "FUPBTN":
                    if (!AdjustFieldSeq(true))
                    {
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "FDOWNBTN":
                    if (!AdjustFieldSeq(false))
                    {
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "FDEFAULTBTN":
                    {
                        // Same reset as TBDEFAULT: all rows are cleared and the default list is
                        // rebuilt.
                        this.View.Model.DeleteEntryData("FEntity");
                        Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                        this.InitFieldData(entity);
                    }
                    break;
                case "FSPACEBTN":
                    {
                        // 获取字段标识分录
                        Entity entry2 = this.View.BusinessInfo.GetEntity("FEntity");
                        DynamicObjectCollection dyns = this.View.Model.GetEntityDataObject(entry2);
                        // The search text is read from the model each time, so editing it between
                        // clicks starts a new search.
                        string text = MFGBillUtil.GetValue<string>(this.View.Model, "FSearchText");
                        if (text.IsNullOrEmptyOrWhiteSpace())
                        {
                            // A blank search also clears the saved search position, so the next
                            // valid search starts from its first match.
                            this.lastSearchData = new KeyValuePair<string, int>();
                            e.Cancel = true;
                            this.View.ShowMessage(ResManager.LoadKDString("搜索值不能为空！", "0151515153521000022813", SubSystemType.MFG, new object[0]));
                            return;
                        }
                        // A row matches when its caption or its key contains the text.
                        // String.Contains is ordinal and case-sensitive, and the matches keep the
                        // grid's row order.
                        List<DynamicObject> list = dyns.Where(w => w.GetDynamicValue<string>("FieldName", null).Contains(text) || w.GetDynamicValue<string>("FieldKey", null).Contains(text)).ToList();
                        if (list.IsEmpty<DynamicObject>())
                        {
                            e.Cancel = true;
                            this.View.ShowMessage(ResManager.LoadKDString("未匹配到查询结果！", "0151515153521000022814", SubSystemType.MFG, new object[0]));
                            return;
                        }

                        // 记录之前已经搜索到的值
                        if (!lastSearchData.IsNullOrEmpty() && text == lastSearchData.Key)
                        {
                            if (lastSearchData.Value < (list.Count - 1))
                            {
                                lastSearchData = new KeyValuePair<string, int>(text, lastSearchData.Value + 1);
                            }
                            else
                            {
                                lastSearchData = new KeyValuePair<string, int>(text, 0);
                            }
                        }
                        else
                        {
                            lastSearchData = new KeyValuePair<string, int>(text, 0);
                        }
                        // The list holds the same row objects as dyns, so IndexOf returns the grid
                        // row index used to set the focus.
                        DynamicObject key = list[lastSearchData.Value];
                        // 获取第一个值所在的行数
                        int focusRowIndex = dyns.IndexOf(key);
                        this.View.SetEntityFocusRow("FEntity", focusRowIndex);
                    }
                    break;
            }
        }

        /// <summary>
        /// 上移/下移-调用
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // When FUpdateLine changes, its value is taken as a 1-based target line, and the
            // selected row is moved there by rewriting the Seq values of the rows in between.
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FUpdateLine":
                    {
                        // A negative index means no row is selected; the change is then cancelled
                        // with a message.
                        var curIndex = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                        if (curIndex < 0)
                        {
                            e.Cancel = true;
                            this.View.ShowMessage(ResManager.LoadKDString("当前没有选中行！", "0151515153521000022815", SubSystemType.MFG, new object[0]));
                            return;
                        }
                        // 获取字段标识分录
                        Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                        DynamicObjectCollection dyns = this.View.Model.GetEntityDataObject(entity);

                        int UpdateLine = 0;
                        // 移动的行数不是数字，不允许移动
                        if (int.TryParse((e.Value).ToString(), out UpdateLine))
                        {
                            // Targets outside 1 to the row count are rejected by cancelling the
                            // change.
                            if (UpdateLine < 1 || UpdateLine > dyns.Count)
                            {
                                e.Cancel = true;
                                return;
                            }

                            #region 当前行向上移动2行及以上
                            // Rows are matched by Seq equal to curIndex + 1, so this assumes each
                            // row's Seq is its position plus one. Example: the selected row is at
                            // index 4 (Seq 5) and the target is 2. Rows with Seq 2 to 5 are taken,
                            // Seq 5 becomes 2, and Seq 2, 3 and 4 become 3, 4 and 5.
                            if (UpdateLine < curIndex + 1)      //  curIndex从0开始，维护行数从1开始
                            {
                                var collect = dyns.Where(w => w.GetDynamicValue<int>("Seq", 0) >= UpdateLine && w.GetDynamicValue<int>("Seq", 0) <= (curIndex + 1)).ToList();
                                // 1、被移动行下方行数、选中的行与被移动的行下方行数直接的数据 seq都加1
                                collect.ForEach(f =>
                            {
                                    int seq = f.GetDynamicValue<int>("Seq", 0);
                                    if (seq == (curIndex + 1))
                                    {
                                    // 2、设置被移动行的seq为 移动行数
                                    f.SetDynamicObjectItemValue("Seq", UpdateLine);
                                    }
                                // 3、其他seq都加1
                                else
                                    {
                                        f.SetDynamicObjectItemValue("Seq", seq + 1);
                                    }
                                });
                            }
                            #endregion
                            #region 当前行向下移动2行及以上
                            else if (UpdateLine > curIndex + 1)     //  curIndex从0开始，维护行数从1开始
                            {
                                // Example: the selected row is at index 1 (Seq 2) and the target
                                // is 5. Rows with Seq 2 to 5 are taken, Seq 2 becomes 5, and Seq
                                // 3, 4 and 5 become 2, 3 and 4. A target equal to the current line
                                // matches neither branch, so no Seq changes.
                                var collect = dyns.Where(w => w.GetDynamicValue<int>("Seq", 0) <= UpdateLine && w.GetDynamicValue<int>("Seq", 0) >= (curIndex + 1)).ToList();

                                // 1、被移动行上方行数、选中的行与被移动的行上方行数直接的数据 seq都减1
                                collect.ForEach(f =>
                                {
                                    int seq = f.GetDynamicValue<int>("Seq", 0);
                                    if (seq == (curIndex + 1))
                                    {
                                        // 2、设置被移动行的seq为 移动行数
                                        f.SetDynamicObjectItemValue("Seq", UpdateLine);
                                    }
                                    // 3、其他seq都-1
                                    else
                                    {
                                        f.SetDynamicObjectItemValue("Seq", seq -1);
                                    }
                                });
                            }
                            #endregion
 
                            // Refreshes the grid after the Seq rewrite, then puts the focus on the
                            // 0-based index of the target line.
                            View.UpdateView("FEntity");
                            this.View.SetEntityFocusRow("FEntity", UpdateLine - 1);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// 移动单据体字段显示顺序
        /// <remarks>
        /// 确定是向上移动还是向下移动
        /// 获取移动行
        /// 判断是否可以移动
        /// 暂存移动行数据
        /// 获取最先移动数据
        /// 赋值移动行数据
        /// 赋值暂存行
        /// 移动行的缓存由系统自动维护
        /// 移动焦点到移动行
        /// 设置页面为已修改状态
        /// </remarks>
        /// </summary>
        /// <param name="isUp">是否上移</param>
        /// <returns></returns>
        public bool AdjustFieldSeq(bool isUp)
        {
            // Moves the selected row one step by exchanging the name, key and width values with
            // its neighbour; the Seq values stay in place. It returns false when the move is
            // refused, and the callers then cancel their event.
            Entity entry = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection dynamics = this.View.Model.GetEntityDataObject(entry);

            // 无分录直接返回
            if (dynamics.IsEmpty())
            {
                // With no rows it returns false without a message, unlike the other refusals.
                return false;
            }
            int curIndex = this.View.Model.GetEntryCurrentRowIndex("FEntity");
            // The model reports -1 when no entry row is selected.
            if (curIndex == -1)
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前没有选中行", "0151515153521030038293", SubSystemType.MFG, new object[0]));
                return false;
            }
            if (isUp && curIndex == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前已经是首行,不允许再上移", "0151515153521030038294", SubSystemType.MFG, new object[0]));
                return false;
            }
            // Moving down from the last row (index Count - 1) is refused, just as moving up from
            // index 0 is.
            if (!isUp && curIndex == dynamics.Count - 1)
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前已经是尾行,不允许再下移", "0151515153521030038295", SubSystemType.MFG, new object[0]));
                return false;
            }

            // 待移动行数据
            DynamicObject curDyn = this.View.Model.GetEntityDataObject(entry, curIndex);

            // 目标行数据,先获取才能设置对应字段。
            DynamicObject tatDyn = isUp ? this.View.Model.GetEntityDataObject(entry, curIndex - 1)
                : this.View.Model.GetEntityDataObject(entry, curIndex + 1);

            // 1) 暂存移动行数据
            Tuple<string, string, int> curData = new Tuple<string, string, int>(
                curDyn.GetDynamicValue<string>("FieldName", null),        // 参数名称     
                curDyn.GetDynamicValue<string>("FieldKey", null),         // 参数标识
                curDyn.GetDynamicValue<int>("FieldWidth", 0));            // 参数宽度

            // 2)当前行与移动行的对调
            this.View.Model.SetValue("FFieldName", tatDyn.GetDynamicValue<string>("FieldName", null), curIndex);                    // 参数名称
            // The selected row's values were saved in curData first, because these calls overwrite
            // them with the neighbour's values read from tatDyn.
            this.View.Model.SetValue("FFieldKey", tatDyn.GetDynamicValue<string>("FieldKey", null), curIndex);                      // 参数标识  
            this.View.Model.SetValue("FFieldWidth", tatDyn.GetDynamicValue<string>("FieldWidth", null), curIndex);                  // 参数宽度  
                                                                                                                                     // 更新数据
            this.View.Model.SetValue("FFieldName", curData.Item1, isUp ? curIndex - 1 : curIndex + 1);
            // Writes the saved values into the neighbour row, which completes the swap.
            this.View.Model.SetValue("FFieldKey", curData.Item2, isUp ? curIndex - 1 : curIndex + 1);
            this.View.Model.SetValue("FFieldWidth", curData.Item3, isUp ? curIndex - 1 : curIndex + 1);
            // Focus follows the moved content to the neighbour's index, so repeated clicks keep
            // moving the same field.
            this.View.SetEntityFocusRow("FEntity", isUp ? curIndex - 1 : curIndex + 1);

            // Tells the caller the swap succeeded, so the click is not cancelled.
            return true;
        }

        /// <summary>
        /// 获取在用户参数档案-基础资料-生产管理参数-计划订单-批量参数维护界面中初始化的参数和参数值
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<string, string> GetFieldOrder()
        {
            // The fixed fields always come first in the default list, each with a caption loaded
            // through ResManager. Metadata fields are appended after them by GetDynaField, which
            // skips keys already listed here whatever their case. Because the method is virtual,
            // an override replaces this whole list.
            return new Dictionary<string, string>
            {
                { "FReleaseStatus", ResManager.LoadKDString("业务状态", "0151515153521030038296", SubSystemType.MFG, new object[0])},
                { "FDocumentStatus", ResManager.LoadKDString("单据状态", "0151515153521030038297", SubSystemType.MFG, new object[0])},
                { "FBillTypeID", ResManager.LoadKDString("单据类型", "0151515153521030038298", SubSystemType.MFG, new object[0])},
                { "FReleaseType", ResManager.LoadKDString("投放类型", "0151515153521030038299", SubSystemType.MFG, new object[0])},
                { "FReleaseBillType", ResManager.LoadKDString("投放单据类型", "0151515153521000018139", SubSystemType.MFG, new object[0])},
                { "FBillNo", ResManager.LoadKDString("单据编号", "0151515153521000018140", SubSystemType.MFG, new object[0])},
                { "FMaterialId", ResManager.LoadKDString("物料编码", "0151515153521030038302", SubSystemType.MFG, new object[0])},
                { "FMaterialName", ResManager.LoadKDString("物料名称", "0151515153521030038303", SubSystemType.MFG, new object[0])},
                { "FSpecification", ResManager.LoadKDString("规格型号", "0151515153521030038304", SubSystemType.MFG, new object[0])},
                { "FUnitId", ResManager.LoadKDString("单位", "0151515153521000018144", SubSystemType.MFG, new object[0])},
                { "FSugQty", ResManager.LoadKDString("建议订单量", "0151515153521030038306", SubSystemType.MFG, new object[0])},
                { "FPlanStartDate", ResManager.LoadKDString("建议采购生产日期", "0151515153521000018146", SubSystemType.MFG, new object[0])},
                { "FPlanFinishDate", ResManager.LoadKDString("建议到货完工日期", "0151515153521030038308", SubSystemType.MFG, new object[0])},
                { "FFirmQty", ResManager.LoadKDString("确认订单量", "0151515153521000018148", SubSystemType.MFG, new object[0])},
                { "FFirmStartDate", ResManager.LoadKDString("确认采购生产日期", "0151515153521030038310", SubSystemType.MFG, new object[0])},
                { "FFirmFinishDate", ResManager.LoadKDString("确认到货完工日期", "0151515153521000018150", SubSystemType.MFG, new object[0])},
                { "FDemandOrgId", ResManager.LoadKDString("需求组织", "015098000018783", SubSystemType.MFG, new object[0])},
                { "FSupplyOrgId", ResManager.LoadKDString("采购/生产组织", "0151515153521030038326", SubSystemType.MFG, new object[0])},
                { "FInStockOrgId", ResManager.LoadKDString("入库组织", "0151515153521030038312", SubSystemType.MFG, new object[0])},
                { "FOwnerTypeId", ResManager.LoadKDString("货主类型", "0151515153521000018152", SubSystemType.MFG, new object[0])},
                { "FOwnerId", ResManager.LoadKDString("货主", "0151515153521030038314", SubSystemType.MFG, new object[0])},
                { "FPurDeptId", ResManager.LoadKDString("采购申请部门", "0151515153521030038315", SubSystemType.MFG, new object[0])},
                { "FPrdDeptId", ResManager.LoadKDString("生产车间", "0151515153521030038316", SubSystemType.MFG, new object[0])},
                { "FSupplierId", ResManager.LoadKDString("供应商", "0151515153521000018156", SubSystemType.MFG, new object[0])},
                { "FPlanerId", ResManager.LoadKDString("计划员", "0151515153521000018157", SubSystemType.MFG, new object[0])},
                { "FBomId", ResManager.LoadKDString("BOM版本", "0151515153521000018158", SubSystemType.MFG, new object[0])},
                { "FAuxPropId", ResManager.LoadKDString("辅助属性", "0151515153521000018159", SubSystemType.MFG, new object[0])},
                { "FMtoNo", ResManager.LoadKDString("计划跟踪号", "0151515153521030038321", SubSystemType.MFG, new object[0])},
                { "FDataSource", ResManager.LoadKDString("数据来源", "0151515153521030038322", SubSystemType.MFG, new object[0])},
                { "FComputerNo", ResManager.LoadKDString("运算编号", "0151515153521030038323", SubSystemType.MFG, new object[0])},
                { "FDescription", ResManager.LoadKDString("备注", "0151515153521030038324", SubSystemType.MFG, new object[0])}
            };
        }

        protected virtual string GetBatchEditFormId()
        {
            // Names the form whose metadata supplies the extra list-visible fields; an override
            // points the same logic at another form.
            return "PLN_PLANORDER";
        }

    }
}
