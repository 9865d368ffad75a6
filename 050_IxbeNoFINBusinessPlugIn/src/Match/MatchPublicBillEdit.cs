/*
 * Base form plug-in for match bills: copies rows of server data into grid rows or entry objects
 * and builds grid columns from a column list the server sends. Both SetRowDate overloads pick a
 * writer by field name in a fixed order. A special setter registered in the constructor comes
 * first, then the base-field and skip lists, then a plain copy from a column that may carry a
 * "_showName" suffix. CreateColumn clears the entry layout, calls the CreateprivateColumn hook,
 * re-adds columns in ColIndex order, builds the grid and re-adds the remaining original fields
 * hidden. The scale helpers format numbers using the precision columns FAmountDigits and
 * FBASICUNITIDDigits of the same data row.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.ServiceHelper.Match;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    [Description("核销单据公共插件")]
    public class MatchPublicBillEdit : AbstractDynamicFormPlugIn
    {
        #region 属性
        /// <summary>
        /// Virtual so subclasses can return their own value; this class returns "1".
        /// </summary>
        protected virtual string MatchType => "1";
        /// <summary>
        /// Field names that SetRowDate(row) copies as-is. CreateColumn also shortens any column
        /// name containing one of these names to that name and takes the field from the full
        /// layout.
        /// </summary>
        public List<string> showBaseField = new List<string>();
        #endregion

        #region 字段
        public List<string> AmountFields = new List<string>();
        public List<string> QTYFields = new List<string>();
        public List<string> PriceFields = new List<string>();
        public List<string> Suffixs = new List<string>();
        /// <summary>
        /// Special writers for the row-index path, matched case-insensitively. The entry-object
        /// path uses CreateFieldValue with the same keys, so both paths treat these fields the same
        /// way.
        /// </summary>
        protected Dictionary<string, Action<string, string, DynamicObject, int>> rowValueSetters;
        public List<string> QTYFieldsByUnit = new List<string>();
        protected Dictionary<string, Action<string, string, DynamicObject, DynamicObject>> CreateFieldValue;
        public List<string> sumField = new List<string>();
        /// <summary>
        /// Field names that SetRowDate(row) leaves untouched. The entry-object overload does not
        /// check this list.
        /// </summary>
        public List<string> customizeBlankList = new List<string>();
        #endregion

        public MatchPublicBillEdit()
        {
            //创建表字段公用方法-Dictionary
            rowValueSetters = new Dictionary<string, Action<string, string, DynamicObject, int>>(StringComparer.OrdinalIgnoreCase);
            // The same method group binds to the int-row or entry-object overload depending on the
            // dictionary's delegate type.
            rowValueSetters.Add("FCONTACTUNITTYPE", SetContatunitTypeValue);
            rowValueSetters.Add("FOTHERCONTACTUNIT", SetOtherContatunitValue);
            rowValueSetters.Add("FEndDate", SetEndDateValue);
            CreateFieldValue = new Dictionary<string, Action<string, string, DynamicObject, DynamicObject>>(StringComparer.OrdinalIgnoreCase);
            CreateFieldValue.Add("FCONTACTUNITTYPE", SetContatunitTypeValue);
            CreateFieldValue.Add("FOTHERCONTACTUNIT", SetOtherContatunitValue);
            CreateFieldValue.Add("FEndDate", SetEndDateValue);
            showBaseField.Add("FCURRENCYID");
            showBaseField.Add("FBASICUNITID");
            customizeBlankList.Add("FJOINRECEIVBILLNO");
        }
        #region 通用方法
        /// <summary>
        /// 设置核销记录列表数据
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        /// <param name="row"></param>
        protected void SetRowDate(string fieldKey, string fieldName, string showName, int row, DynamicObject data)
        {
            // Checks run in order. A registered setter wins even if the name is also in
            // showBaseField or customizeBlankList.
            Action<string, string, DynamicObject, int> action = null;
            if (rowValueSetters.TryGetValue(fieldName, out action))
            {
                rowValueSetters[fieldName].Invoke(fieldKey, fieldName, data, row);
            }
            else if (showBaseField.Contains(fieldName))
            {
                View.Model.SetValue(fieldKey, data[fieldName], row);
            }
            else if (customizeBlankList.Contains(fieldName))
            {
                return;
            }
            else
            {
                // Example: fieldName "FSUPPLIERID" with showName "FName" reads the column
                // "FSUPPLIERID_FName". A blank showName reads "FSUPPLIERID" itself.
                fieldName = string.IsNullOrWhiteSpace(showName) ? fieldName : $"{fieldName}_{showName}";
                // An FSrcDate value equal to DateTime.MinValue is skipped, leaving the cell unset.
                // Null values still go through to SetValue.
                if (!CheckFSrcDate(fieldKey, fieldName, data))
                {
                    View.Model.SetValue(fieldKey, data[fieldName], row);
                }
            }
        }
        private bool CheckFSrcDate(string fieldKey, string fieldName, DynamicObject data)
        {
            return StringUtils.EqualsIgnoreCase(fieldKey, "FSrcDate")&&data[fieldName]!=null
                && Convert.ToDateTime(data[fieldName]) == DateTime.MinValue;
        }
        protected void SetRowDate(string fieldKey, string fieldName, string showName, DynamicObject entryData, DynamicObject data, Field field)
        {
            Action<string, string, DynamicObject, DynamicObject> action = null;
            // FBillNo is handled before every other rule and always goes to the "BillNo" property,
            // whatever the field's key.
            if (StringUtils.EqualsIgnoreCase(fieldKey, "FBillNo"))
            {
                entryData["BillNo"] = data[fieldName];
            } else  if (CreateFieldValue.TryGetValue(fieldName, out action))
            {
                CreateFieldValue[fieldName].Invoke(fieldKey, fieldName, data, entryData);
            }
            else if (field.FieldType== Kingdee.BOS.Orm.MetaDataType.CheckBox)
            {
                fieldName =string.IsNullOrWhiteSpace(showName) ? fieldName : $"{fieldName}_{showName}";
                field.DynamicProperty.SetValueFast(entryData, Convert.ToBoolean(data[fieldName]));
            }
            else
            {
                fieldName = string.IsNullOrWhiteSpace(showName) ? fieldName : $"{fieldName}_{showName}";
                // All other fields are stored under fieldKey, reading the possibly suffixed column
                // name.
                entryData[fieldKey] = data[fieldName];
            }
        }

        /// <summary>
        /// 根据服务端返回值，生成表字段
        /// </summary>
        protected void CreateColumn(string entryKey, List<ColumnField> columnInfos)
        {
            // Removes every field of this entry from both the entry layout and the form layout.
            // Only columns added back below, or by CreateprivateColumn, show up in the new grid.
            EntityAppearance entityAppearance = this.View.LayoutInfo.GetEntityAppearance(entryKey);
            List<FieldAppearance> NeedShowFields = entityAppearance.Layoutinfo.GetFieldAppearances();//需要展现的界面字段
            foreach (FieldAppearance fa in NeedShowFields)
            {
                entityAppearance.Layoutinfo.Remove(fa);
                this.View.LayoutInfo.Remove(fa);
            }
            this.CreateprivateColumn(this.View.LayoutInfo);

            // Taken after the removal and the subclass hook, so only fields still in the layout
            // can be found for base-field columns.
            List<FieldAppearance> allFieldAppearances = this.View.LayoutInfo.GetFieldAppearances();
            foreach (var columnInfo in columnInfos.OrderBy(r => r.ColIndex))//按服务端返回的字段进行显示
            {
                // Stops at the first base name the column name contains. For example, a column
                // named "FCURRENCYID_FName" becomes "FCURRENCYID".
                foreach (string value in showBaseField)
                {
                    if (columnInfo.FieldName.Contains(value))
                    {
                        columnInfo.FieldName = value;
                        break;
                    }
                }
                //先按界面layout里面有没有该字段

                FieldAppearance fieldAppearance = NeedShowFields.Where(r => StringUtils.EqualsIgnoreCase(r.Key, columnInfo.FieldName)).FirstOrDefault();
                // The column is not one of the entry's original fields. Only base fields found
                // elsewhere in the layout are added, bound to this entry at a fixed width of 100;
                // other unknown columns are dropped.
                if (fieldAppearance == null)
                {
                    //通用业务信息的字段处理
                    if (showBaseField.Contains(columnInfo.FieldName))
                    {
                        fieldAppearance = allFieldAppearances.Where(r => StringUtils.EqualsIgnoreCase(r.Key, columnInfo.FieldName)).FirstOrDefault();
                        if (fieldAppearance != null)
                        {
                            fieldAppearance.Field = View.BusinessInfo.GetField(fieldAppearance.Key);
                            fieldAppearance.EntityKey = entryKey;
                            fieldAppearance.Width = new LocaleValue("100", View.Context.UserLocale.LCID);
                            fieldAppearance.Locked = -1;
                            entityAppearance.Layoutinfo.Add(fieldAppearance);
                        }
                    }

                }
                else
                {
                    //按服务端传的字段宽度进行显示
                    if (!this.View.LayoutInfo.Appearances.Any(p => StringUtils.EqualsIgnoreCase(p.Key, columnInfo.FieldName)))
                    {
                        fieldAppearance.Width = new LocaleValue(columnInfo.ColWidth.ToString(), View.Context.UserLocale.LCID);
                        fieldAppearance.Visible = columnInfo.Visible ? -1 : 29;
                        fieldAppearance.EntityKey = entryKey;
                        fieldAppearance.Locked = -1;
                        this.View.LayoutInfo.Add(fieldAppearance);
                    }
                }
            }

            EntryGrid mainGridPanel = this.View.GetControl<EntryGrid>(entryKey);
            // The grid is built from the entry appearance as it stands after all the changes
            // above.
            mainGridPanel.CreateDyanmicList(this.View.LayoutInfo.GetEntityAppearance(entryKey));

            //其他列隐藏
            foreach (var layoutinfo in NeedShowFields)
            {
                // Original fields that were not re-added go back into the form layout hidden,
                // after the grid has been built.
                if (!entityAppearance.Layoutinfo.Appearances.Any(p => StringUtils.EqualsIgnoreCase(p.Key, layoutinfo.Key)))
                {
                    layoutinfo.Visible = 29;
                    this.View.LayoutInfo.Add(layoutinfo);
                }
            }
        }

        /// <summary>
        /// 设置数量，根据基本单位精度设置
        /// </summary>
        protected void SetQtyValue(string key, string fieldName, DynamicObject data, int row)
        {
            // The raw value is written first and then overwritten with the value scaled to the
            // basic unit's precision, so the scaled value is what remains.
            View.Model.SetValue(key, data[fieldName], row);
            object valueWithScale = GetValueWithScale(data[fieldName], Convert.ToInt16(data["FBASICUNITIDDigits"]));
            View.Model.SetValue(key, valueWithScale, row);
        }
        protected void SetQtyValue(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
            // The entry-object path copies the raw quantity with no scaling.
            entryData[key] = data[fieldName];
        }
        /// <summary>
        /// 设置数据值并进行根据本位币精度进行设置
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        /// <param name="row"></param>
        protected void SetValueForTextWithScale(string key, string fieldName, DynamicObject data, int row)
        {
            // Precision comes from the row's FAmountDigits column.
            object valueWithScale = GetValueWithScale(data[fieldName], Convert.ToInt16(data["FAmountDigits"]));

            View.Model.SetValue(key, valueWithScale, row);
        }
        protected void SetValueForTextWithScale(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
            var valueWithScale = GetValueWithScale(data[fieldName], Convert.ToInt16(data["FAmountDigits"]));

            entryData[key] = valueWithScale;
        }
        /// <summary>
        /// 设置金额数据，根据原币精度设置
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        /// <param name="row"></param>
        protected void SetAmountValue(string key, string fieldName, DynamicObject data, int row)
        {
            object valueWithScale = GetValueWithScale(data[fieldName], Convert.ToInt16(data["FAmountDigits"]));

            View.Model.SetValue(key, valueWithScale, row);
            View.Model.SetValue(key, data[fieldName], row);
        }
        protected void SetAmountValue(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
            decimal showValue = Convert.ToDecimal(GetValueWithScale(data[fieldName], Convert.ToInt16(data["FAmountDigits"])));
            entryData[key] = showValue;

            entryData[key] = data[fieldName];
        }
        /// <summary>
        /// 单据体锁住某行某列
        /// </summary>
        /// <param name="iRow"></param>
        /// <param name="fieldKey"></param>
        /// <param name="block"></param>
        protected void LockEntryRow(int iRow, string fieldKey, bool block)
        {
            // The row is taken from the field's own entity, so fieldKey must belong to an entry
            // entity. block is passed as the enabled flag, so false locks the cell and true
            // unlocks it.
            Field field = this.Model.BillBusinessInfo.GetField(fieldKey); // 取得指定字段
            DynamicObject dataRow = View.Model.GetEntityDataObject(this.View.Model.BusinessInfo.GetEntity(field.EntityKey), iRow); // 取得指定行数据
            View.StyleManager.SetEnabled(field, dataRow, fieldKey, block); // 锁定/解锁界面样式
        }
        /// <summary>
        /// 弹出信息面板
        /// </summary>
        /// <param name="operationResult"></param>
        protected void ShowMessage(IOperationResult operationResult)
        {
            // Merges operation results and validation errors into one collection, so a single
            // panel shows both kinds.
            OperateResultCollection operateResults = new OperateResultCollection();

            foreach (var item in operationResult.OperateResult)
            {
                operateResults.Add(item);
            }

            // 获取并显示错误提示信息
            foreach (ValidationErrorInfo errInfo in operationResult.ValidationErrors)
            {
                // Each validation error becomes a failed result that uses the error's title as its
                // name.
                var operateResult = new OperateResult();
                operateResult.Message = errInfo.Message;
                operateResult.Name = errInfo.Title;
                operateResult.MessageType = MessageType.Normal; // 提示信息的消息总类
                operateResult.SuccessStatus = false; // 执行失败
                operateResults.Add(operateResult);
            }

            // No panel is opened when there is nothing to report.
            if (operateResults.Count > 0)
            {
                View.ShowOperateResult(operateResults, "BOS_BatchTips");
            }
        }
        /// <summary>
        /// 根据本位币精度进行数据转换
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="sacle"></param>
        /// <returns></returns>
        protected object GetValueWithScale(object oldValue, short sacle)
        {
            string showValue = "0";
            // Null, empty or whitespace input returns the string "0". Any other value is formatted
            // by FINCommonFunc and returned as object, so callers convert it themselves (the entry
            // SetAmountValue uses Convert.ToDecimal).
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(oldValue))
            {
                return showValue;
            }
            var str = FINCommonFunc.GetAmountValueWithScale(oldValue, sacle);
            return (object)str;
        }

        /// <summary>
        /// Hook called by CreateColumn after the entry's fields are removed and before columns are
        /// added back. The default adds nothing.
        /// </summary>
        protected virtual void CreateprivateColumn(LayoutInfo layoutinfos)
        {

        }
        #endregion

        #region 特殊处理的方法
        private void SetContatunitTypeValue(string key, string fieldName, DynamicObject data, int row)
        {
            // Writes the display column "<fieldName>_FName" instead of the raw value.
            View.Model.SetValue(key, data[fieldName+ "_FName"], row);
        }
        private void SetContatunitTypeValue(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
            entryData[key] = data[fieldName + "_FName"];
        }
        private void SetOtherContatunitValue(string key, string fieldName, DynamicObject data, int row)
        {
            var value = data[fieldName].ToString();
            // A blank other-contact value falls back to the FCONTACTUNIT_FName display column.
            if (string.IsNullOrWhiteSpace(value))
            {
                View.Model.SetValue(key, data["FCONTACTUNIT_FName"], row);
            } else
            {
                View.Model.SetValue(key, value, row);
            }
        }
        private void SetOtherContatunitValue(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
            var value = data[fieldName].ToString();
            if (string.IsNullOrWhiteSpace(value))
            {
                entryData[key] = data["FCONTACTUNIT_FName"];
            }
            else
            {
                entryData[key] = value;
            }
        }
        private void SetEndDateValue(string key, string fieldName, DynamicObject data, int row)
        {
            // Dates in the year 1900 leave the target unset. Any other date is copied unchanged.
            if (Convert.ToDateTime(data[fieldName]).Year != 1900)
            {
                View.Model.SetValue(key, data[fieldName], row);
            }
        }
        private void SetEndDateValue(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
            if (Convert.ToDateTime(data[fieldName]).Year != 1900)
            {
                entryData[key] = data[fieldName];
            }
        }
        #endregion
    }
}
