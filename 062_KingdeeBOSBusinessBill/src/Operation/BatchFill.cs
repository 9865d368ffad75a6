/*
 * Fills one column of an entry grid with the value from a base row, either downward over the whole
 * grid or across a multi-row selection. ExecuteOperation reads the focused column and the selected
 * rows, picks the base row and reads its value by field type, then walks the rows and writes to
 * each eligible row through the view model. Before and after plug-in events wrap the fill, and a
 * before handler can cancel it. Linked dimension (flex) columns go through helper methods, which
 * parse the column key and copy a sub-value onto each row. Two virtual hooks let subclasses widen
 * which rows get filled.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 批量填充
    /// </summary>
    [Description("批量填充"), HotUpdate]
    public class BatchFill : AbstractEntryOperation
    {
        /// <summary>
        /// Builds a fresh BatchFill so each run of the operation works on its own instance.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new BatchFill();
        }

        /// <summary>
        /// 重写基类执行操作代码
        /// </summary>
        /// <returns></returns>
        protected override bool ExecuteOperation()
        {
            // Any exception raised while setting up or during a synchronous fill is caught at the
            // end, shown as a notice, and turned into a false result.
            try
            {
                DynamicObjectCollection DynObjColl = null;
                int BaseRowIndex = 0;
                string columnFKey = "";
                string columnKey = "";
                // The focused column's key may be replaced later by the flex field key when a
                // linked-dimension column is focused.
                columnFKey = this.View.GetControl<EntryGrid>(base.OperationObjectKey).GetFocusField().ToString();
                bool bBatchControlFlex = false;
                int[] selectRows = this.View.GetControl<EntryGrid>(base.OperationObjectKey).GetSelectedRows();
                bool bUseSelectBatchFill = false;
                // Sorting puts the selection in ascending order, so selectRows[0] is the topmost
                // row and the last element is the lowest row; the loop and ModifyParam depend on
                // this order.
                Array.Sort<int>(selectRows);
                // A single selected row does not count as a selection fill; in that case the whole
                // grid is filled downward from the focused row.
                if (selectRows.Length > 1) bUseSelectBatchFill = true;
                // 多行选填
                RelatedFlexGroupArgs flexArgs = null;
                if (this.View.Model.IsFlexField(columnFKey))
                {
                    bBatchControlFlex = KDConfigurationServiceHelper.GetIsEnableBatchControlFlex(this.View.Context);
                    // The constructor throws if the column key cannot be parsed, and the catch at
                    // the end of this method turns that into a notice.
                    flexArgs = new RelatedFlexGroupArgs(columnFKey, this.View.BillBusinessInfo);
                }
                var entity = (EntryEntity)this.View.BusinessInfo.GetEntity(base.OperationObjectKey);
                DynObjColl = this.View.Model.GetEntityDataObject(entity);
                if (bUseSelectBatchFill) // 多行选填
                {
                    // In selection mode the topmost selected row is the source of the value and is
                    // itself left unchanged.
                    BaseRowIndex = selectRows[ 0 ]; // 多行选填，基准行需取第一行
                } else
                {
                    BaseRowIndex = this.View.GetControl<EntryGrid>(base.OperationObjectKey).GetFocusRowIndex(); // 当row有多行dataRow组成时，无法获取。
                }


                // The row count passed to the async decision is the selection size in selection
                // mode and the full grid size otherwise; for example 3 selected rows out of 500
                // gives 3.
                int count = selectRows.Length > 1 ? selectRows.Length : DynObjColl.Count;
                // This parameter decides whether the fill runs in the background with a progress
                // form or runs directly on the current call.
                bool asyncBlockPasting = ParameterUtils.GetAsyncBlockPasting(this.View, count);


                // The fill runs as a delegate so the same code serves both paths; its return value
                // only reaches the caller on the synchronous path.
                Func<bool, bool> batchFillFunc = delegate (bool isAsync)
                {
                    if (DynObjColl != null && DynObjColl.Count > 0)
                    {
                        // On the background path it waits one second and then sets the model's
                        // current row back to the base row before filling.
                        if (isAsync)
                        {
                            Thread.Sleep(1000);
                            this.View.Model.SetEntryCurrentRowIndex(entity.Key, BaseRowIndex);
                        }
                        // 插件事件相关
                        var dynamicFormModelPlugInProxy = this.View.GetService<DynamicFormModelPlugInProxy>();
                        var beforeBatchFillEventArgs = new BeforeBatchFillEventArgs(entity, columnFKey, BaseRowIndex);
                        // A plug-in can stop the whole fill here; on cancel nothing is written and
                        // the after event is not raised.
                        dynamicFormModelPlugInProxy.FireBeforeEntryBatchFill(beforeBatchFillEventArgs);
                        if (beforeBatchFillEventArgs.Cancel)
                        {
                            return false; // 终止批量填充
                        }
                        // 数据相关
                        if (this.View.BusinessInfo.GetField(columnFKey) != null)
                            columnKey = this.View.BusinessInfo.GetField(columnFKey).PropertyName;
                                                                                                  // 关联核算项目的字段列
                        if (flexArgs != null && flexArgs.FlexField != null)
                        {
                            // For a linked-dimension column, the fill targets the flex field
                            // itself, and both the key and the property name are taken from the
                            // parsed arguments.
                            columnFKey = flexArgs.FlexFieldKey;
                            columnKey = flexArgs.FlexField.PropertyName;
                        }
                        // A disabled column, or a key with no field behind it, skips all writing,
                        // but the after event still fires.
                        if (columnKey != "" && this.View.GetControl(columnFKey).Enabled)
                        {
                            bool fillNull = false;
                            // When the FBatchFillIsNull form parameter is true, only target rows
                            // whose current value counts as empty are overwritten.
                            if (this.View.Model.ParameterData != null && this.View.Model.ParameterData.Contains("FBatchFillIsNull"))
                            {
                                fillNull = Convert.ToBoolean(this.View.Model.ParameterData["FBatchFillIsNull"]);
                            }
                            int i = -1;
                            object rowValue = null;
                            object value = null;
                            Field fd = this.View.BusinessInfo.GetField(columnFKey);
                            // A field without the batch-fill bit in its function control ends the
                            // fill with false, and the after event is skipped.
                            if ((fd.FunControl & Field.FUNCONTROL_BATCHFILL) != Field.FUNCONTROL_BATCHFILL)
                            {
                                return false;
                            }
                            // For property-type fields the source value stays null and nothing is
                            // read from the base row.
                            if (!(fd is BasePropertyField))
                            {
                                if (fd is MulBaseDataField || fd is MulAssistantField)
                                {
                                    // Multi-select fields hold a collection, so the source value
                                    // becomes an array of the Ids of the referenced objects.
                                    var dyc = DynObjColl[BaseRowIndex][columnKey] as DynamicObjectCollection;
                                    value = dyc.Select(p => (p[columnKey] as DynamicObject)["Id"]).ToArray();
                                }
                                else if (fd is BaseDataField)
                                {
                                    // 基础资料类型列，或者属性是高级档案，父标识列、下拉类型
                                    if (fd is LotField || fd is BaseDataTextField)
                                    {
                                        // Lot and text-style base data fields are read through the
                                        // model, which returns the value as typed rather than a
                                        // referenced object.
                                        value = View.Model.GetValue(columnFKey, BaseRowIndex);
                                    }
                                    else if (DynObjColl[BaseRowIndex][columnKey] != null)
                                    {
                                        // Ordinary base data fields are filled by Id; an empty
                                        // reference on the base row leaves the value null.
                                        value = (DynObjColl[BaseRowIndex][columnKey] as DynamicObject)["Id"];
                                    }
                                }
                                else
                                {
                                    value = DynObjColl[BaseRowIndex][columnKey];
                                }
                            }
                            var currentRow = this.View.Model
                                .GetEntityDataObject(entity)[BaseRowIndex];
                            var keyField = entity.GetKeyField();
                            // The loop counts with i rather than relying on dy2, because i can
                            // jump ahead to the next selected row while each pass still uses the
                            // row at index i.
                            foreach (DynamicObject dy2 in DynObjColl)
                            {
                                i++;
                                // Stops once past the last selected row. Worked example with rows
                                // 0–9 and selection {2,5}: i=0 jumps to 2, which is the base row
                                // and is left alone; i=3 jumps to 5, which is filled; i=6 is past
                                // 5, so the loop breaks.
                                if (bUseSelectBatchFill && !IsSelectBatchFillDisabled() && i > selectRows[selectRows.Count() - 1])
                                {
                                    break;
                                }
                                if (bUseSelectBatchFill && !IsSelectBatchFillDisabled())
                                {
                                    // Moves i to the next selected row when the current row is
                                    // outside the selection; in BatchFillAll this is switched off,
                                    // so every row is visited.
                                    i = ModifyParam(i, selectRows);
                                }
                                // Rows whose key field is empty are skipped, unless the focused
                                // column is the key itself or the bill's global parameter says to
                                // fill all rows.
                                if (null != keyField && !StringUtils.EqualsIgnoreCase(columnFKey, keyField.Key))
                                {
                                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(keyField, i)))
                                    {
                                        var batchFillAllRows = false;
                                        if (this.View is IBillView && (((IBillView)this.View).Model.GlobalParameter != null) && ((IBillView)this.View).Model.GlobalParameter.BatchFillAllRows)
                                        {
                                            batchFillAllRows = true;
                                        }
                                        
                                        if (!batchFillAllRows)
                                            continue;
                                    }
                                }
                                // 已经排除掉 6109反馈，表头，和 表体字段中间那条
                                if (BaseRowIndex < i || IsBatchFillAfterBaseRowIndexDisabled() && BaseRowIndex != i)
                                {
                                    // 进入的时候表体表头字段都是只读的
                                    if (View.GetFieldEditor(columnFKey, i).Enabled && CurRowIsFlexEnabled(flexArgs, DynObjColl[i]))
                                    {
                                        // The target row's current value is needed only for the
                                        // fill-empty-only check below.
                                        rowValue = this.View.Model.GetEntityDataObject(entity)[i][columnKey];

                                        if (flexArgs != null && flexArgs.FlexField != null)
                                        {
                                            // 根据参数判断是否只处理为空的值
                                            if (fillNull && !IsNullFlexValue(flexArgs, rowValue))
                                            {
                                                // In fill-empty-only mode a flex row is kept unless
                                                // its sub-field value is empty.
                                                continue;
                                            }
                                            var v = (DynamicObject)value;
                                            View.Model.SetEntryCurrentRowIndex(entity.Key, i);
                                            // Setting the current row first means field update
                                            // handling for row i runs with that row as the model's
                                            // current row.
                                            FlexGroupFieldBatchFill(BaseRowIndex, columnFKey, flexArgs, i, v, bBatchControlFlex);
                                        }
                                        else if (fd is RelatedFlexGroupField)
                                        {
                                            // 根据参数判断是否只处理为空的值(精确判断)
                                            if (fillNull && !IsNullValue(fd, rowValue))
                                            {
                                                continue;
                                            }
                                            // A linked-dimension field reached directly, not
                                            // through a flex column key, is wrapped without a
                                            // sub-field key, so only its number display format
                                            // leads to a write.
                                            var flexArgs1 = new RelatedFlexGroupBase((RelatedFlexGroupField)fd);
                                            var v = (DynamicObject)value;
                                            View.Model.SetEntryCurrentRowIndex(entity.Key, i);

                                            FlexGroupFieldBatchFill(BaseRowIndex, columnFKey, flexArgs1, i, v, bBatchControlFlex);
                                        }
                                        else   //普通字段、普通关联字段
                                        {
                                            // 根据参数判断是否只处理为空的值
                                            if (fillNull)
                                            {
                                                // 只处理裸文本（也就是文本框的显示信息）的，排除（如果是基础资料字段，并且当前值为null，当前文本框上还存在文字的，这种情况取的是裸文本）
                                                if (fd is LotField || fd is BaseDataTextField)
                                                {
                                                    // For lot and text-style base data fields the
                                                    // emptiness check uses the field's own stored value
                                                    // instead of the raw property.
                                                    rowValue = fd
                                                        .GetFieldValue(this.View.Model
                                                            .GetEntityDataObject(entity)[i]);
                                                }
                                                // Numeric fields equal to "0" and empty collections
                                                // also count as empty, so in this mode they are
                                                // overwritten as well.
                                                if (!IsNullValue(fd, rowValue))
                                                {
                                                    continue;
                                                }
                                            }
                                            View.Model.SetEntryCurrentRowIndex(entity.Key, i);
                                            // The value is written first, and then the field's
                                            // update services run for that row, so dependent logic
                                            // reacts to each row in turn.
                                            View.Model.SetValue(columnFKey, value, i);
                                            View.InvokeFieldUpdateService(columnFKey, i);
                                        }
                                    }
                                }
                                if (DynObjColl.Count > 0)
                                {
                                    // Progress is an integer percentage of the row index; for
                                    // example i=4 with 10 rows gives 50.
                                    this.View.Session["ProcessRateValue"] = (i + 1) * 100 / DynObjColl.Count;
                                }
                            }
                            // 恢复数据模型的当前行
                            View.Model.SetEntryCurrentRowIndex(entity.Key, BaseRowIndex);
                        }

                        // The after event reports the column key actually used, which for a flex
                        // column is the flex field key.
                        dynamicFormModelPlugInProxy.FireAfterEntryBatchFill(new AfterBatchFillEventArgs(entity, columnFKey, BaseRowIndex));
                    }
                    return true;
                };
                // On the background path the progress form opens first, the fill is queued, and
                // the operation returns true without waiting for the fill to finish.
                if (asyncBlockPasting)
                {
                    // 异步批量填充
                    ViewUtils.ShowProcessForm(this.View, delegate (FormResult result)
                    {
                    }, true, ResManager.LoadKDString("正在进行批量填充", "002012030032552", SubSystemType.BOS, new object[0]));
                    // Errors inside the queued fill are logged rather than shown, because this
                    // method has already returned by then.
                    MainWorker.QuequeTask(this.View.Context, delegate
                    {
                        try
                        {
                            batchFillFunc(true);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("BatchFillOperation", "批量填充出错。", ex);
                        }
                        finally
                        {
                            // Progress is forced to 100 whether the fill succeeded, was cancelled
                            // or threw.
                            this.View.Session["ProcessRateValue"] = 100;
                        }
                    }, delegate (AsynResult ar)
                    {
                        if (!ar.Success && ar.Exception != null)
                        {
                            Logger.Error("BatchFillOperation", "批量填充操作出错。", ar.Exception);
                        }
                    });
                }
                else
                {
                    // 同步批量填充
                    return batchFillFunc(false);
                }
                return true;
            }
            catch (Exception ex)
            {
                // The exception message is shown to the user as a notice, and the operation
                // reports failure.
                this.View.ShowMessage(ex.Message, MessageBoxType.Notice);
                return false;
            }
        }

        /// <summary>
        /// Returns true when there are no flex arguments; otherwise asks the style manager whether
        /// the flex column is enabled for this row.
        /// </summary>
        private bool CurRowIsFlexEnabled(RelatedFlexGroupArgs flexArgs, DynamicObject dy)
        {
            var flexEnabled = true;
            if (flexArgs != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(flexArgs.ColumnKey))
            {
                flexEnabled=View.StyleManager.GetFlexEnabled(flexArgs.ColumnKey, dy);  // flexCol name 必须等于 columnKey
            }
            return flexEnabled;
        }

        /// <summary>
        /// Compares the related base data on the base row and on the target row and decides whether
        /// to copy the dimension, and whether to check value control while doing so.
        /// </summary>
        private void FlexGroupFieldBatchFill(int BaseRowIndex, string columnFKey, RelatedFlexGroupBase flexArgs, int i,
            DynamicObject flexObj, bool bBatchControlFlex)
        {
            var flexVal = GetFlexBaseDataValue(flexArgs.FlexField, BaseRowIndex);
            var curVal = GetFlexBaseDataValue(flexArgs.FlexField, i);
            // Rows without related base data both yield "-1", so two empty rows count as the same
            // and are filled without a value-control check.
            if (flexVal.Equals(curVal))// 如果对应基础资料相同，按照不考虑前端对基础资料的权限控制
            {
                FlexGroupFieldBatchFillExt(columnFKey, flexArgs, i, flexObj, false);
            }
            else
            {
                // If the base data differs and batch control is off, the row is left unchanged.
                if (bBatchControlFlex) // 如果对应基础资料不相同，按照用户权限控制
                {
                    FlexGroupFieldBatchFillExt(columnFKey, flexArgs, i, flexObj, true);
                }
            }
        }

        /// <summary>
        /// Writes a copy of the base row's dimension object onto row i in a way that depends on the
        /// flex field's display format.
        /// </summary>
        private void FlexGroupFieldBatchFillExt(string columnFKey, RelatedFlexGroupBase flexBase, int i,
            DynamicObject flexObj, bool checkValComControl)
        {
            // A copy is taken so that writes for each row never share the base row's object.
            var newFlex = (DynamicObject)ObjectUtils.CreateCopy(flexObj);
            var isFlexObjNull = (newFlex == null) ? true : false;

            // The relation format is handled only when parsed column arguments exist, because the
            // sub-field key comes from them.
            if (flexBase.FlexField.FlexDisplayFormat == FlexType.Format.Relation && flexBase is RelatedFlexGroupArgs)
            {
                // 关联核算项目明显示格式
                var flexArgs = (RelatedFlexGroupArgs)flexBase;
                var flexAppearance =
                        (RelatedFlexGroupFieldAppearance)
                                            this.View.LayoutInfo.GetFieldAppearance(flexArgs.FlexFieldKey);
                // Only the layout entry whose key matches the sub-field key is written; the other
                // sub-fields of the dimension are left unchanged.
                foreach (var f in flexAppearance.RelateFlexLayoutInfo.GetFieldAppearances())
                {
                    if (f.Key.Equals(flexArgs.FlexSubFieldKey, StringComparison.OrdinalIgnoreCase))
                    {
                        var flexVal = isFlexObjNull ? null : newFlex[f.Field.PropertyName];
                        var subLookField = flexArgs.FlexSubField as ILookUpField;
                        if (subLookField != null)
                        {
                            // With checking enabled, a row without the related base data field, or
                            // without a value in it, is skipped, and so is a row for which
                            // IsValComControl returns true.
                            if (checkValComControl)
                            {
                                var field =
                                    this.View.BillBusinessInfo.GetField(
                                        flexBase.FlexField.RelatedBaseDataFlexGroupField) as
                                            BaseDataField;
                                if (null == field)
                                {
                                    return;
                                }
                                var dataObj = this.View.Model.GetValue(field, i) as DynamicObject;
                                if (dataObj == null) //数据不能为null
                                {
                                    return;
                                }
                                var bck = flexBase.FlexField.IsValComControl(flexArgs.ColumnKey, field, dataObj, this.View.Context);
                                if (bck)
                                {
                                    return;
                                }
                            }
                            var lookFlex = flexVal as DynamicObject;
                            // A lookup value is set by its number when the referenced object
                            // carries the number property; otherwise the object is set directly.
                            if (subLookField.NumberProperty == null || lookFlex == null || !lookFlex.DynamicObjectType.Properties.Contains(subLookField.NumberProperty.PropertyName))
                            {
                                this.View.Model.SetValue(flexArgs.ColumnKey, flexVal, i);
                                this.View.InvokeFieldUpdateService(flexBase.FlexField.Key, i);
                            }
                            else
                            {
                                this.View.Model.SetItemValueByNumber(flexArgs.ColumnKey, ObjectUtils.Object2String(lookFlex[subLookField.NumberProperty.PropertyName]), i);
                                this.View.InvokeFieldUpdateService(flexBase.FlexField.Key, i);
                            }
                        }
                        else
                        {
                            this.View.Model.SetValue(flexArgs.ColumnKey, flexVal, i);
                            this.View.InvokeFieldUpdateService(flexBase.FlexField.Key, i);
                        }
                    }
                }
            }
            else if (flexBase.FlexField.FlexDisplayFormat == FlexType.Format.Number)
            {
                // 核算项目号
                var flexVal = isFlexObjNull ? 0 : Convert.ToInt64(newFlex["Id"]);
                // In number format the dimension is stored as its Id in Int64 form, and 0 is used
                // when the base row has no dimension object.
                this.View.Model.SetValue(columnFKey, flexVal, i);
                this.View.InvokeFieldUpdateService(flexBase.FlexField.Key, i);
            }
        }

        /// <summary>
        /// Returns i when it is selected; otherwise returns the first selected index above it,
        /// which exists because the caller breaks before i passes the last selection. With
        /// selection {2,5}, i=3 gives 5.
        /// </summary>
        private int ModifyParam(int i, int[] selectRows)
        {
            var n = i;
            if (!selectRows.Contains(i)) // 当前循环行不在框选范围内
            {
                n = selectRows.Where(o => o > i).FirstOrDefault(); // 浏览所有列下标，取大于当前下标那个；框选数据没有序号，不好取，所以转换为序号取值；
            }
            return n;
        }

        /// <summary>
        /// Decides whether a target row counts as empty in fill-empty-only mode.
        /// </summary>
        private bool IsNullValue(Field field, object currentValue)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentValue))
            {
                return true;
            }
            if (field is DecimalField || field is IntegerField)
            {
                // Only a value whose text is exactly "0" counts as empty here.
                if (currentValue.ToString() == "0")
                {
                    return true;
                }
            }
            // Multi-value fields with no entries count as empty.
            if ((currentValue is DynamicObjectCollection) && ((DynamicObjectCollection)currentValue).Count == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A flex value counts as empty when it is not an object or when its sub-field property is
        /// null, empty or whitespace.
        /// </summary>
        private bool IsNullFlexValue(RelatedFlexGroupArgs flexArgs, object value)
        {
            var dyObjValue = value as DynamicObject;
            if (dyObjValue == null)
            {
                return true;
            }

            var flexValue = dyObjValue[flexArgs.FlexSubField.PropertyName];
            return ObjectUtils.IsNullOrEmptyOrWhiteSpace(flexValue);
        }

        /// <summary>
        /// Returns the Id of the related base data on a row as a string, or "-1" when the row has
        /// none; the result is used only for the equality check.
        /// </summary>
        private string GetFlexBaseDataValue(RelatedFlexGroupField field, int row)
        {
            var flexBaseValue = this.View.Model.GetValue(field.RelatedBaseDataFlexGroupField, row) as DynamicObject;
            string val = "-1";
            if (flexBaseValue != null)
            {
                val = flexBaseValue["Id"].ToString();
            }
            return val;
        }

        /// <summary>
        /// 禁止框选无间隔按序号填充数据。默认允许框选无间隔按序号填充数据，重写返回true会禁止框选无间隔按序号填充数据；
        /// </summary>
        protected virtual bool IsSelectBatchFillDisabled()
        {
            // Returning true turns off the jumps between selected rows, so every row of the grid
            // is visited.
            return false;
        }

        /// <summary>
        /// 禁止向当前行下进行多行批量填充的功能。默认允许向当前行下填充，重写返回true会禁止向当前行下批量填充
        /// </summary>
        protected virtual bool IsBatchFillAfterBaseRowIndexDisabled()
        {
            // Returning true lets rows above the base row be filled as well; only the base row
            // itself is skipped.
            return false;
        }

        /// <summary>
        /// 关联核算项目基类
        /// </summary>
        class RelatedFlexGroupBase
        {

            /// <summary>
            /// The setter is protected so that RelatedFlexGroupArgs can assign the field after the
            /// base constructor receives null.
            /// </summary>
            public RelatedFlexGroupField FlexField { get; protected set; }

            internal RelatedFlexGroupBase(RelatedFlexGroupField flexField)
            {
                this.FlexField = flexField;
            }

        }

        /// <summary>
        /// 单列选填处理关联核算项目参数
        /// </summary>
        class RelatedFlexGroupArgs : RelatedFlexGroupBase
        {

            public readonly string ColumnKey;

            public readonly string FlexFieldKey;

            public readonly string FlexSubFieldKey;

            public readonly Field FlexSubField;

            /// <summary>
            /// Splits a focused column key into the flex field key and the sub-field key and
            /// resolves both, throwing a logged business exception at each step that fails.
            /// </summary>
            internal RelatedFlexGroupArgs(string columnKey, BusinessInfo billBusinessInfo) : base(null)
            {
                this.ColumnKey = columnKey;
                var index = ColumnKey.IndexOf("__");
                if (index==-1)
                {
                    var kDBusinessException = new KDBusinessException("EntryOperation.BatchFill.RelatedFlexGroupFillArgs", string.Format("维度关联字段字段标识异常，字段标识：{0}，Error:Index", columnKey));
                    Kingdee.BOS.Log.Logger.Error(kDBusinessException.Code, kDBusinessException.Message, kDBusinessException);
                    throw kDBusinessException;
                }
                // The first two characters are dropped. For example, "ABFLEX__SUB" has "__" at
                // index 6, which gives FlexFieldKey "FLEX" and FlexSubFieldKey "SUB".
                this.FlexFieldKey = ColumnKey.Substring(2,index-2);
                this.FlexSubFieldKey = ColumnKey.Substring(index+2);
                this.FlexField= billBusinessInfo.GetField(this.FlexFieldKey) as RelatedFlexGroupField;
                if (null == this.FlexField)
                {
                    var kDBusinessException = new KDBusinessException("EntryOperation.BatchFill.RelatedFlexGroupFillArgs", string.Format("维度关联字段字段标识异常，字段标识：{0}，Error:FlexField", columnKey));
                    Kingdee.BOS.Log.Logger.Error(kDBusinessException.Code, kDBusinessException.Message, kDBusinessException);
                    throw kDBusinessException;
                }
                // The sub-field is looked up in the flex field's own business info, not the
                // bill's.
                this.FlexSubField = this.FlexField.RelateFlexBusinessInfo.GetField(this.FlexSubFieldKey);
                if (null == this.FlexSubField)
                {
                    var kDBusinessException = new KDBusinessException("EntryOperation.BatchFill.RelatedFlexGroupFillArgs", string.Format("维度关联字段字段标识异常，字段标识：{0}，Error:FlexSubField", columnKey));
                    Kingdee.BOS.Log.Logger.Error(kDBusinessException.Code, kDBusinessException.Message, kDBusinessException);
                    throw kDBusinessException;
                }

            }
        }
    }
}
