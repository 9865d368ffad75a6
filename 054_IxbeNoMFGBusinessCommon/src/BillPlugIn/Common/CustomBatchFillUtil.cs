/*
 * Copies the value in the focused cell of an entry grid onto the other rows of that entry, either
 * on the calling thread or, when ParameterUtils.GetAsyncBlockPasting approves it for the row
 * count, as a queued background task with a progress form. ExecuteOperation reads the focused
 * field and selected rows and picks a base row. It then builds a closure that fires the model's
 * before and after batch-fill events, reads the base row's value by field kind, and walks the
 * rows, letting the caller's per-row delegate cancel each one. Plain fields are written through
 * SetValue plus the field update service. Flex-group columns go through FlexGroupFieldBatchFill
 * and FlexGroupFieldBatchFillExt, which compare the related base data of the base row and the
 * target row. FBatchFillIsNull limits writes to rows whose value counts as empty, and two virtual
 * hooks let subclasses widen the set of rows filled.
 */
using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.KDThread;
using System.Reflection;
using System.Threading;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    public class CustomBatchFillUtil
    {
        /// <summary>
        /// The view supplies the grid controls, the business and layout metadata, the style manager
        /// and the Session entry that carries fill progress.
        /// </summary>
        private IDynamicFormView View { get; set; }
        private IDynamicFormModel Model { get; set; }
        public CustomBatchFillUtil(IDynamicFormView view, IDynamicFormModel model)
        {
            this.View = view;
            this.Model = model;
        }

        /// <summary>
        /// Called once per entry row inside the fill loop; setting Cancel on the args skips that
        /// row without ending the loop.
        /// </summary>
        public delegate void BeforeEachBatchFillDelegate(BeforeEachBatchFillArgs args);

        /// <summary>
        /// When true, a row is overwritten only if its current value counts as empty under
        /// IsNullValue, or IsNullFlexValue for flex subfields; rows that already hold a value are
        /// skipped.
        /// </summary>
        public bool FBatchFillIsNull { get; set; }

        /// <summary>
        /// Returns false when setup throws (the message is shown), when a plug-in cancels the
        /// before-fill event, or when the field lacks the batch-fill bit on the synchronous path.
        /// Returns true otherwise, including as soon as async work is queued.
        /// beforeEachBatchFillEvent is invoked without a null check.
        /// </summary>
        public bool ExecuteOperation(string OperationObjectKey, BeforeEachBatchFillDelegate beforeEachBatchFillEvent)
        {
            try
            {
                DynamicObjectCollection DynObjColl = null;
                int BaseRowIndex = 0;
                string columnFKey = "";
                string columnKey = "";

                // columnFKey starts as the grid's focus field key; for flex columns the closure
                // later replaces it with the flex group field key.
                columnFKey = View.GetControl<EntryGrid>(OperationObjectKey).GetFocusField().ToString();
                // 批量修改时，批量控制档案属性字段是否开启
                bool bBatchControlFlex = false;

                int[] selectRows = View.GetControl<EntryGrid>(OperationObjectKey).GetSelectedRows();
                //添加标志位，标识使用选中行进行批量填充
                bool bUseSelectBatchFill = false; 
                // Sorting makes selectRows[0] the lowest selected index (used as base row) and the
                // last element the highest (used as loop bound). For example, a selection of {5,
                // 2, 8} becomes {2, 5, 8}.
                Array.Sort(selectRows);
                //如果选择行数大于1，即为选择了部分行=============================================================
                if (selectRows.Length > 1)
                {
                    bUseSelectBatchFill = true;
                }

                RelatedFlexGroupArgs flexArgs = null;
                // RelatedFlexGroupArgs throws KDBusinessException for a malformed flex key; the
                // outer catch shows that message and returns false.
                if (this.View.Model.IsFlexField(columnFKey))
                {
                    bBatchControlFlex = KDConfigurationServiceHelper.GetIsEnableBatchControlFlex(View.Context);
                    flexArgs = new RelatedFlexGroupArgs(columnFKey, View.BillBusinessInfo);
                }
                EntryEntity entity = View.BusinessInfo.GetEntity(OperationObjectKey) as EntryEntity;
                DynObjColl = View.Model.GetEntityDataObject(entity);

                //批量填充时是以列为方向的，设置成单元格默认选中的行的索引====================================================================
                if (bUseSelectBatchFill)
                {
                    // The base row supplies the value that is copied, and it is the row before
                    // which nothing is written by default.
                    BaseRowIndex = selectRows[0];
                }
                else
                {
                    BaseRowIndex = View.GetControl<EntryGrid>(OperationObjectKey).GetFocusRowIndex();
                }

                // isAsync is true only when running on the background worker. The closure
                // reassigns the captured columnFKey and columnKey, so it is meant to run once per
                // ExecuteOperation call.
                Func<bool, bool> batchFillFunc = delegate (bool isAsync)
                {
                    if (DynObjColl != null && DynObjColl.Count > 0)
                    {
                        if (isAsync)
                        {
                            // On the worker path, the closure waits one second before making the
                            // base row current again.
                            Thread.Sleep(1000);
                            View.Model.SetEntryCurrentRowIndex(entity.Key, BaseRowIndex);
                        }
                        DynamicFormModelPlugInProxy dynamicFormModelService = this.View.GetService<DynamicFormModelPlugInProxy>();
                        BeforeBatchFillEventArgs argsRow = new BeforeBatchFillEventArgs(entity, columnFKey, BaseRowIndex);
                        // A plug-in can cancel the whole fill here; no row is changed and the
                        // after-fill event is not fired.
                        dynamicFormModelService.FireBeforeEntryBatchFill(argsRow);
                        if (argsRow.Cancel)
                        {
                            return false;
                        }

                        if (this.View.BusinessInfo.GetField(columnFKey) != null)
                        {
                            columnKey = this.View.BusinessInfo.GetField(columnFKey).PropertyName;
                        }
                        // For a flex subfield column, the key and property switch to the whole
                        // flex group field, so the value read below is the flex object rather than
                        // the subfield value.
                        if (flexArgs != null && flexArgs.FlexField != null)
                        {
                            columnFKey = flexArgs.FlexFieldKey;
                            columnKey = flexArgs.FlexField.PropertyName;
                        }

                        // When no property was resolved or the column control is disabled, no row
                        // is written, but the after-fill event still fires.
                        if (columnKey != "" && View.GetControl(columnFKey).Enabled)
                        {
                            object obj = null;
                            object currentValue = null;
                            Field field = View.BusinessInfo.GetField(columnFKey);

                            // A field without the batch-fill function bit ends the fill with false
                            // before any row is touched, and the after-fill event is not fired.
                            if ((field.FunControl & Field.FUNCONTROL_BATCHFILL) != Field.FUNCONTROL_BATCHFILL)
                                return false;

                            // The base value is read by field kind. Multi-select base data gives
                            // an array of Ids, lot and base-data-text fields give the model value,
                            // other base data gives the referenced object's Id, and remaining
                            // fields (including RelatedFlexGroupField) give the raw stored
                            // property. Base property fields leave it null.
                            if (!(field is BasePropertyField))
                            {
                                if (field is MulBaseDataField || field is MulAssistantField)
                                {
                                    DynamicObjectCollection dyColl = ((DynObjColl[BaseRowIndex][columnKey]) as DynamicObjectCollection);
                                    currentValue = dyColl.Select(p => (p[columnKey] as DynamicObject)["Id"]).ToArray();
                                }
                                else if (field is BaseDataField && !(field is RelatedFlexGroupField))
                                {
                                    if (field is LotField || field is BaseDataTextField)
                                    {
                                        currentValue = View.Model.GetValue(columnFKey, BaseRowIndex);
                                    }
                                    else if (DynObjColl[BaseRowIndex][columnKey] != null)
                                    {
                                        currentValue = (DynObjColl[BaseRowIndex][columnKey] as DynamicObject)["Id"];
                                    }
                                }
                                else
                                {
                                    currentValue = DynObjColl[BaseRowIndex][columnKey];
                                }
                            }
                            
                            DynamicObject dy = this.View.Model.GetEntityDataObject(entity)[BaseRowIndex];
                            Field keyField = entity.GetKeyField();

                            //批量填充==========================================================================
                            for (int i = 0; i < DynObjColl.Count; i++)
                            {
                                // The delegate receives the row at the loop index before that
                                // index is moved forward to a selected row below.
                                BeforeEachBatchFillArgs args = new BeforeEachBatchFillArgs(entity, columnFKey, BaseRowIndex, DynObjColl[i]);
                                beforeEachBatchFillEvent(args);
                                if (args.Cancel)
                                {
                                    continue;
                                }
                                //如果使用的列数组，则优化循环次数设置；只执行选中的行即break结束；
                                if (bUseSelectBatchFill && !IsSelectBatchFillDisabled() &&
                                    i > selectRows[(selectRows.Count() - 1)])
                                {
                                    break;
                                }
                                if (bUseSelectBatchFill && !IsSelectBatchFillDisabled())
                                {
                                    // Jumps i forward to the next selected row. For example, with
                                    // {2, 5, 8}: i=3 becomes 5; the next pass i=6 becomes 8; then
                                    // i=9 exceeds 8 and the loop ends.
                                    i = ModifyParam(i, selectRows);
                                }
                                // 如果填充列不是单据头主键，且记录主键空值，则不进行批量填充
                                if (keyField != null && !string.Equals(
                                    columnFKey, keyField.Key, StringComparison.InvariantCultureIgnoreCase)
                                    && ObjectUtils.IsNullOrEmptyOrWhiteSpace(View.Model.GetValue(keyField, i)))
                                {
                                    // 未保存的再差行，尝试根据是否复制多行判断是否要去复制该行
                                    bool isBatchFillAllRows = false;
                                    if (View is IBillView && ((View as IBillView).Model.GlobalParameter) != null &&
                                        (View as IBillView).Model.GlobalParameter.BatchFillAllRows == true)
                                    {
                                        isBatchFillAllRows = true;
                                    }
                                    // 不是复制多行，则直接过程正在复制的行
                                    if (!isBatchFillAllRows) { continue; }
                                }

                                // 根据填充规则进行填充
                                if (BaseRowIndex < i || 
                                    (this.IsBatchFillAfterBaseRowIndexDisabled() && BaseRowIndex != i))
                                {

                                    // The target cell must be editable and, for flex columns, the
                                    // style manager must report the flex subfield as enabled on
                                    // that row.
                                    if (View.GetFieldEditor(columnFKey, i).Enabled
                                        && this.CurRowIsFlexEnabled(flexArgs, DynObjColl[i]))
                                    {
                                        // obj holds the target row's current stored value and is
                                        // used only for the FBatchFillIsNull emptiness checks.
                                        obj = View.Model.GetEntityDataObject(entity)[i][columnKey];
                                        if (flexArgs != null && flexArgs.FlexField != null)
                                        {
                                            if (FBatchFillIsNull && !this.IsNullFlexValue(flexArgs, obj))
                                            {
                                                continue;
                                            }
                                            var sourceDyObj = (DynamicObject)currentValue;
                                            // The target row is made current before writing, so
                                            // handlers that read the current row see the row being
                                            // filled.
                                            View.Model.SetEntryCurrentRowIndex(entity.Key, i);
                                            FlexGroupFieldBatchFill(BaseRowIndex, columnFKey, flexArgs, i, sourceDyObj,
                                                bBatchControlFlex);
                                        }
                                        else if (field is RelatedFlexGroupField)
                                        {
                                            if (FBatchFillIsNull && !this.IsNullValue(field, obj))
                                            {
                                                continue;
                                            }
                                            // The whole flex group column is wrapped without
                                            // subfield data, so FlexGroupFieldBatchFillExt can
                                            // only write it in its Short display branch.
                                            var flexBase = new RelatedFlexGroupBase((RelatedFlexGroupField) field);
                                            var sourceDyObj = (DynamicObject) currentValue;
                                            View.Model.SetEntryCurrentRowIndex(entity.Key, i);
                                            FlexGroupFieldBatchFill(BaseRowIndex, columnFKey, flexBase, i, sourceDyObj,
                                                bBatchControlFlex);
                                        }
                                        else
                                        {
                                            // 如果填充区域仅选择空值区域，并且当前值不是空值，则跳过
                                            if (FBatchFillIsNull)
                                            {
                                                // 特殊处理，对于批次/基础资料文本字段，应该从文本数据初始化
                                                if (field is LotField || field is BaseDataTextField)
                                                {
                                                    // For these two field kinds, emptiness is tested on
                                                    // field.GetFieldValue of the target row rather than
                                                    // on the raw stored property.
                                                    obj = field.GetFieldValue(View.Model.GetEntityDataObject(entity)[i]);
                                                }

                                                if (!this.IsNullValue(field, obj))
                                                {
                                                    continue;
                                                }
                                            }

                                            View.Model.SetEntryCurrentRowIndex(entity.Key, i);
                                            View.Model.SetValue(columnFKey, currentValue, i);
                                            // Running the field update service after SetValue lets
                                            // field-level logic on that row react to the copied
                                            // value.
                                            View.InvokeFieldUpdateService(columnFKey, i);
                                        }
                                    }
                                }
                                if (DynObjColl.Count > 0)
                                {
                                    // Progress percentage read through the session, using integer
                                    // division. For example, i=4 of 10 rows gives 50. Because
                                    // selected-row jumps move i, the value can skip ahead.
                                    View.Session["ProcessRateValue"] = (i + 1) * 100 / DynObjColl.Count;
                                }
                            }
                            // After the loop, the base row is made current again, whichever row
                            // was filled last.
                            View.Model.SetEntryCurrentRowIndex(entity.Key, BaseRowIndex);

                        }
                        dynamicFormModelService.FireAfterEntryBatchFill(new AfterBatchFillEventArgs(entity, columnFKey, BaseRowIndex));
                    }
                    return true;
                };

                // The row count passed to the async decision is the selection size when more than
                // one row is selected, otherwise the whole entry.
                int iCount = selectRows.Length > 1 ? selectRows.Length : DynObjColl.Count;

                bool asyncBlockPasting = ParameterUtils.GetAsyncBlockPasting(View, iCount);

                if(!asyncBlockPasting)
                {
                    return batchFillFunc(false);
                }

                //显示进度条
                ViewUtils.ShowProcessFormInCurrentForm(View, delegate (FormResult result){}, true, "正在进行批量填充");

                // Exceptions on the worker are logged, not shown to the user. The finally block
                // also covers a cancelled fill, which returns false before the loop sets progress.
                System.Action work = () =>
                {
                    try
                    {
                        batchFillFunc(true);
                    }
                    catch (Exception e)
                    {
                        LoggerWithContext.Error(View.Context, "BatchFillOperation", "批量填充出错。", e);
                    }
                    finally
                    {
                        // 确保进度条关闭
                        View.Session["ProcessRateValue"] = 100;
                    }
                };
                // Logs failures that the worker reports in its AsynResult, separately from
                // exceptions caught inside work.
                System.Action<AsynResult> workCompleted = (AsynResult ar) =>
                {
                    // 操作执行过程出现异常
                    if (!ar.Success && ar.Exception != null)
                    {
                        LoggerWithContext.Error(View.Context, "BatchFillOperation", "批量填充操作出错。", ar.Exception);
                    }
                };

                // 异步执行处理
                MainWorker.QuequeTask(View.Context, work, workCompleted);
                // Returns before the queued fill runs, so the caller cannot learn whether it was
                // cancelled or failed.
                return true;

            }
            catch (Exception error)
            {
                // Errors from setup or from a synchronous fill reach the user as a notice, and the
                // method returns false.
                View.ShowMessage(error.Message, MessageBoxType.Notice); 
                return false;
            }
        }

        /// <summary>
        /// Returns true when the column is not a flex column; otherwise returns the style manager's
        /// flex-enabled state for the subfield column on the given row.
        /// </summary>
        private bool CurRowIsFlexEnabled(RelatedFlexGroupArgs flexArgs, DynamicObject dy)
        {
            var enabled = true;
            if (flexArgs != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(flexArgs.ColumnKey))
            {
                enabled = View.StyleManager.GetFlexEnabled(flexArgs.ColumnKey, dy);
            }
            return enabled;
        }

        /// <summary>
        /// Compares the Ids of the related base data on the base row and the target row. If they
        /// match, the value is copied without a value-control check. If they differ, it is copied
        /// only when batch control of flex is enabled in configuration, and then with the check.
        /// For example, Ids 100 and 100 are copied; Ids 100 and 200 are skipped while that
        /// configuration is off.
        /// </summary>
        private void FlexGroupFieldBatchFill(int BaseRowIndex, string columnFKey, RelatedFlexGroupBase flexArgs, int i, DynamicObject flexObj, bool bBatchControlFlex)
        {
            string baseRowBaseDataId = GetFlexBaseDataValue(flexArgs.FlexField, BaseRowIndex);
            string rowBaseDataId = GetFlexBaseDataValue(flexArgs.FlexField, i);
            if (baseRowBaseDataId == rowBaseDataId)
            {
                FlexGroupFieldBatchFillExt(columnFKey, flexArgs, i, flexObj, false);
                return;
            }
            if (bBatchControlFlex)
            {
                FlexGroupFieldBatchFillExt(columnFKey, flexArgs, i, flexObj, true);
            }
        }

        /// <summary>
        /// Works on a copy of the source flex object. In Details format with subfield args, only
        /// the layout appearance matching the subfield key is written. In Short format, the whole
        /// flex object's Id is written. Other formats, and Details without subfield args, write
        /// nothing.
        /// </summary>
        private void FlexGroupFieldBatchFillExt(string columnFKey, RelatedFlexGroupBase flexBase, int i,
            DynamicObject flexObj, bool checkValComControl)
        {
            var flexedCopyCur = (DynamicObject) ObjectUtils.CreateCopy(flexObj);
            bool flexedIsNull = flexedCopyCur == null;
            var flexArgs = flexBase as RelatedFlexGroupArgs;
            if (flexBase.FlexField.FlexDisplayFormat == FlexType.Format.Details && flexArgs != null)
            {
                var flexAppearance =
                    View.LayoutInfo.GetFieldAppearance(flexArgs.FlexFieldKey) as RelatedFlexGroupFieldAppearance;
                foreach (FieldAppearance fieldApp in flexAppearance.RelateFlexLayoutInfo.GetFieldAppearances())
                {
                    if (fieldApp.Key.Equals(flexArgs.FlexSubFieldKey, StringComparison.OrdinalIgnoreCase))
                    {
                        object currentValue = flexedIsNull ? null : flexedCopyCur[fieldApp.Field.PropertyName];
                        var lookUpField = flexArgs.FlexSubField as ILookUpField;

                        if (lookUpField != null)
                        {
                            // When checking value control, the subfield is left unwritten if the
                            // related base data field is missing, the target row has no base data
                            // object, or IsValComControl reports the value as controlled.
                            if (checkValComControl)
                            {
                                var baseField =
                                    View.BillBusinessInfo.GetField(flexBase.FlexField.RelatedBaseDataFlexGroupField) as
                                        BaseDataField;
                                if (baseField == null)
                                {
                                    return;
                                }

                                var baseRowDy = View.Model.GetValue(baseField, i) as DynamicObject;
                                if (baseRowDy == null)
                                {
                                    return;
                                }

                                var isValControlled = flexBase.FlexField.IsValComControl(flexArgs.ColumnKey, baseField,
                                    baseRowDy, View.Context);
                                if (isValControlled)
                                {
                                    return;
                                }
                            }

                            var obj = currentValue as DynamicObject;

                            // Lookup values are set by their number when the source object carries
                            // the number property, so the target row resolves its own object.
                            // Otherwise the object itself is set.
                            if (lookUpField.NumberProperty == null
                                || obj == null
                                || !obj.DynamicObjectType.Properties.Contains(lookUpField.NumberProperty.PropertyName))
                            {
                                View.Model.SetValue(flexArgs.ColumnKey, currentValue, i);
                                View.InvokeFieldUpdateService(flexArgs.FlexField.Key, i);
                            }
                            else
                            {
                                View.Model.SetItemValueByNumber(flexArgs.ColumnKey,
                                    ObjectUtils.Object2String(obj[lookUpField.NumberProperty.PropertyName]), i);
                                View.InvokeFieldUpdateService(flexArgs.FlexField.Key, i);
                            }
                        }
                        else
                        {
                            View.Model.SetValue(flexArgs.ColumnKey, currentValue, i);
                            View.InvokeFieldUpdateService(flexArgs.FlexField.Key, i);
                        }
                    }
                }
            }
            else if (flexBase.FlexField.FlexDisplayFormat == FlexType.Format.Short)
            {
                // A missing source flex object writes 0, clearing the flex value on the target
                // row.
                var setValue = flexedIsNull ? 0 : Convert.ToInt64(flexedCopyCur["Id"]);
                View.Model.SetValue(columnFKey, setValue, i);
                View.InvokeFieldUpdateService(flexBase.FlexField.Key, i);
            }
        }
        /// <summary>
        /// Returns i when it is selected, otherwise the first selected index greater than i. The
        /// caller stops once i exceeds the highest selected index, so a greater selected index
        /// always exists here, and FirstOrDefault's default of 0 is not reached from that call.
        /// </summary>
        private int ModifyParam(int i, int[] selectRows)
        {
            int j = i;
            if (!selectRows.Contains(i))
            {
                j = selectRows.Where(o => o > i).FirstOrDefault();
            }
            return j;
        }

        /// <summary>
        /// A value counts as empty when it is null, empty or whitespace, when a decimal or integer
        /// field parses to zero (for example "0.00"), or when it is an empty collection.
        /// </summary>
        private bool IsNullValue(Field field, object currentValue)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentValue))
            {
                return true;
            }

            if (field is DecimalField || field is IntegerField)
            {
                decimal numValue;
                if (decimal.TryParse(currentValue.ToString(), out numValue) && numValue == 0)
                {
                    return true;
                }
            }

            if (currentValue is DynamicObjectCollection &&
                (currentValue as DynamicObjectCollection).Count == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A flex value is empty when there is no flex object or when its subfield property is
        /// null, empty or whitespace.
        /// </summary>
        private bool IsNullFlexValue(RelatedFlexGroupArgs flexArgs, object value)
        {
            DynamicObject flexObj = value as DynamicObject;
            if (flexObj == null)
            {
                return true;
            }
            object valueSub = flexObj[flexArgs.FlexSubField.PropertyName];
            return ObjectUtils.IsNullOrEmptyOrWhiteSpace(valueSub);
        }

        /// <summary>
        /// Returns the related base data Id as text, or "-1" when the row has none, so two rows
        /// without base data compare as equal.
        /// </summary>
        private string GetFlexBaseDataValue(RelatedFlexGroupField field, int row)
        {
            var baseObj = this.View.Model.GetValue(field.RelatedBaseDataFlexGroupField, row) as DynamicObject;
            string result = "-1";
            if (baseObj != null)
            {
                result = baseObj["Id"].ToString();
            }
            return result;
        }

        /// <summary>
        /// Carries only the flex group field, for fills of the whole flex column where there is no
        /// subfield.
        /// </summary>
        class RelatedFlexGroupBase
        {
            public RelatedFlexGroupField FlexField { get; protected set; }

            internal RelatedFlexGroupBase(RelatedFlexGroupField flexField)
            {
                FlexField = flexField;
            }
        }

        /// <summary>
        /// Parses a column key of two leading characters, the flex field key, "__", then the
        /// subfield key. For example, "XXFFlex__FSub" gives flex key "FFlex" and subfield "FSub".
        /// It throws KDBusinessException when "__" is missing or either field is not found.
        /// </summary>
        class RelatedFlexGroupArgs : RelatedFlexGroupBase
        {
            public readonly string ColumnKey;
            public readonly string FlexFieldKey;
            public readonly string FlexSubFieldKey;
            public readonly Field FlexSubField;

            /// <summary>
            /// The base constructor receives null; FlexField is assigned only after the key has
            /// been parsed.
            /// </summary>
            internal RelatedFlexGroupArgs(string columnKey, BusinessInfo billBusinessInfo) : base(null)
            {
                ColumnKey = columnKey;

                int idx = ColumnKey.IndexOf("__");
                if (idx == -1)
                {
                    var ex = new KDBusinessException("EntryOperation.BatchFill.RelatedFlexGroupFillArgs",
                        $"维度关联字段字段标识异常，字段标识：{columnKey}，Error:Index");
                    throw ex;
                }
                FlexFieldKey = ColumnKey.Substring(2, idx - 2);
                FlexSubFieldKey = ColumnKey.Substring(idx + 2);
                FlexField = billBusinessInfo.GetField(FlexFieldKey) as RelatedFlexGroupField;
                if (FlexField == null)
                {
                    var ex = new KDBusinessException("EntryOperation.BatchFill.RelatedFlexGroupFillArgs",
                        $"维度关联字段字段标识异常，字段标识：{columnKey}，Error:FlexField");
                    throw ex;
                }
                FlexSubField = FlexField.RelateFlexBusinessInfo.GetField(FlexSubFieldKey);
                if (FlexSubField == null)
                {
                    var ex = new KDBusinessException("EntryOperation.BatchFill.RelatedFlexGroupFillArgs",
                        $"维度关联字段字段标识异常，字段标识：{columnKey}，Error:FlexSubField");
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Returning true makes the loop ignore the selection and consider every row, while the
        /// base row still stays the lowest selected index.
        /// </summary>
        protected virtual bool IsSelectBatchFillDisabled()
        {
            return false;
        }

        /// <summary>
        /// Returning true also writes rows above the base row; the default limits writes to rows
        /// after it.
        /// </summary>
        protected virtual bool IsBatchFillAfterBaseRowIndexDisabled()
        {
            return false;
        }
    }

    /// <summary>
    /// Built once per row. StartIndex is the base row index, nowRow is the row at the loop index,
    /// and Cancel skips that row.
    /// </summary>
    public class BeforeEachBatchFillArgs
    {
        public Entity entity { get; set; }
        public string FieldKey { get; set; }
        public int StartIndex { get; set; }
        public DynamicObject nowRow { get; set; }
        public bool Cancel { get; set; }
        public BeforeEachBatchFillArgs(Entity entry, string fieldKey, int startIndex, DynamicObject nRow)
        {
            entity = entry;
            FieldKey = fieldKey;
            StartIndex = startIndex;
            nowRow = nRow;
        }
    }
}
