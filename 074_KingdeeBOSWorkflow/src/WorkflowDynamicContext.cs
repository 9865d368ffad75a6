/*
 * Resolves variable reads and writes for BOS expressions evaluated during a workflow action. The
 * constructor binds two delegates, so the base expression context routes every field access
 * through SetField and GetField. Writes go to the activity instance first and then to the process
 * instance. Reads send "WF"-prefixed keys and a few named approval keys to a wrapper object
 * through reflection. Keys qualified by an entry return a base64 JSON array with one value per
 * row. Any other key is read from the bill and formatted as display text, falling back to the
 * action context's own values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Workflow.Common;
using Kingdee.BOS.Workflow.Providers;
using Kingdee.BOS.Core.Util;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// Expression context tied to one workflow action; each variable access from a script evaluated
    /// here passes through the delegates registered in the constructor.
    /// </summary>
    public class WorkflowDynamicContext : BOSExpressionContext
    {
        /// <summary>
        /// Action event context that supplies the activity and process instances for writes and the
        /// process context (bill and business info) for reads.
        /// </summary>
        Kingdee.BOS.Workflow.Engine.ActionEventContext _workflowContext;

        /// <summary>
        /// Object whose public methods and properties back the "WF." keys; it is built once per
        /// context by CreateWFWrapper.
        /// </summary>
        protected WFWrapper _wfWrapper;

        /// <summary>
        /// 是否获取单据编号（基础资料或核算项目）
        /// </summary>
        public Boolean GetBaseNumber { get; set; }

        /// <summary>
        /// The wrapper is created before the delegates are bound, so a read routed to
        /// GetWfWrapperField always finds _wfWrapper set.
        /// </summary>
        public WorkflowDynamicContext( Engine.ActionEventContext ctx ):base(ctx.BOSContext)
        {
            _workflowContext = ctx;
            _wfWrapper = CreateWFWrapper( ctx );

            this.BindSetField( TrySetWFField );
            this.BindGetField( TryGetWFField );
        }

        /// <summary>
        /// Overridable factory, so a subclass can make "WF." keys resolve against another wrapper.
        /// It is called from the base constructor, so an override runs before the subclass's own
        /// constructor body and cannot rely on that subclass's fields.
        /// </summary>
        protected virtual WFWrapper CreateWFWrapper( Engine.ActionEventContext ctx )
        {
            return new WFWapperForDynamicText( ctx );
        }

        /// <summary>
        /// Always reports success; a key that neither instance accepts surfaces as the exception
        /// from SetField, not as a false return.
        /// </summary>
        bool TrySetWFField( string key, object value )
        {
            this.SetField( key, value );

            return true;
        }
        /// <summary>
        /// Same pattern for reads: returns true or lets the exception from GetField propagate.
        /// </summary>
        bool TryGetWFField( string key, out object value )
        {
            value = this.GetField( key );

            return true;
        }

        /// <summary>
        /// The activity instance is tried first, so an activity variable shadows a process variable
        /// with the same name.
        /// </summary>
        void SetField( string key, object value )
        {
            //定位key在哪个地方
            //活动变量
            if( _workflowContext.ActivityInstance.TrySetMember( key, value ) )
                return;

            //流程变更等
            if( _workflowContext.ProcessInstance.TrySetMember( key, value ) )
                return;
            // The localized message is followed by the key that could not be assigned.
            throw new Exception( ResManager.LoadKDString( "尝试赋值时找不到对应的流程/节点变量：", "002524030015988", SubSystemType.WF ) + key );
        }

        /// <summary>
        /// Checks run in a fixed order: the case-sensitive "WF" prefix, then the named shortcut
        /// keys, then entry-qualified keys, then bill fields and context values. For example,
        /// "Disposition" becomes "WF.Disposition" and is read from the wrapper.
        /// </summary>
        object GetField( string key )
        {
            //查流程数据
            if( key.StartsWith( "WF" ) )
                return GetWfWrapperField( key );

            // These bare names are matched ignoring case and rewritten to "WF.<key>", so
            // GetWfWrapperField can strip the same prefix as for explicit "WF." keys.
            if (StringUtils.EqualsIgnoreCase("ActionResult", key))
            {
                string wfKey = string.Format("{0}.{1}", "WF", key);
                return GetWfWrapperField(wfKey);
            }

            if (StringUtils.EqualsIgnoreCase("Disposition", key))
            {
                string wfKey = string.Format("{0}.{1}", "WF", key);
                return GetWfWrapperField(wfKey);
            }

            if (StringUtils.EqualsIgnoreCase("ApprovalUrl", key))
            {
                string wfKey = string.Format("{0}.{1}", "WF", key);
                return GetWfWrapperField(wfKey);
            }

            // This is a prefix match, so a key with an argument list such as
            // "MulLangApprovalUrl(a)" also goes to the wrapper, where the parentheses make it a
            // method call.
            if (key.ToLower().StartsWith("MulLangApprovalUrl".ToLower()))
            {
                string wfKey = string.Format("{0}.{1}", "WF", key);
                return GetWfWrapperField(wfKey);
            }

            if (StringUtils.EqualsIgnoreCase("PreviousApprover", key))
            {
                string wfKey = string.Format("{0}.{1}", "WF", key);
                return GetWfWrapperField(wfKey);
            }

            if (StringUtils.EqualsIgnoreCase("CurrentApprover", key))
            {
                string wfKey = string.Format("{0}.{1}", "WF", key);
                return GetWfWrapperField(wfKey);
            }

            if (StringUtils.EqualsIgnoreCase("RealApprover", key))
            {
                string wfKey = string.Format("{0}.{1}", "WF", key);
                return GetWfWrapperField(wfKey);
            }
            //查明细数据
            if ((_workflowContext.MapContext as Engine.ProcessContext).BusinessInfo.Entrys.Any(ent => key.StartsWith(ent.Key + ".")))
            {
                // Entry-qualified keys take the form "<entryKey>.<fieldKey>". The split is limited
                // to two parts, so later dots stay with the field: "FEntity.FQty" gives entity
                // "FEntity" and key "FQty".
                string EntityKey = key.Split(new char[] { '.' }, 2)[0];
                key = key.Split(new char[] { '.' }, 2)[1];
                Engine.ProcessContext ctx = _workflowContext.MapContext as Engine.ProcessContext;
                BOSDynamicRow billModel = ctx.BOSBill;
                // Each entry row is read through TryGetBillFieldValue with its row index, so it
                // gets the same display formatting as a header field; a null value becomes "".
                int rowCount = billModel.Model.GetEntryRowCount(EntityKey);
                var valueArray = Enumerable.Range(0, rowCount).Select(rowIndex => { object value; TryGetBillFieldValue( key, out value, rowIndex ); return (value ?? "").ToString(); }).ToArray();
                // The array is serialized to JSON, UTF-8 encoded and base64 encoded. Base64 output
                // contains only letters, digits, '+', '/' and '=', so the JSON's quotes, commas
                // and brackets never appear inside the returned "{EntityFieldJSON:...}" text.
                string jsonBase64 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes((Kingdee.BOS.Util.JsonUtil.Serialize(valueArray, true))));
                return "{EntityFieldJSON:" + jsonBase64 + "}";
            }
            //查单据
            object val;
            // A failed lookup sets val to "", but that value is not used; the method throws below
            // instead.
            if( TryGetBillFieldValue( key, out val ) )
            {
                return val;
            }

            // Reached only when the key is neither a bill field nor a value held by the action
            // context.
            throw new Exception( ResManager.LoadKDString( "找不到对应的变量", "002524030015991", SubSystemType.WF ) + key );
        }

        /// <summary>
        /// Callers pass "WF" plus one separator character; those first three characters are
        /// dropped, so "WF.CurrentApprover" becomes "CurrentApprover" and is read as a property.
        /// </summary>
        protected virtual object GetWfWrapperField( string key )
        {
            key = key.Substring( "WF".Length + 1 );

            // The text between the first "(" and the first ")" is the argument list. It is split
            // on commas with no trimming or quote handling.
            int lBraceIndex = key.IndexOf( "(" );
            int rBraceIndex = key.IndexOf( ")" );

            //是方法	            
            if( lBraceIndex != -1 && rBraceIndex != -1 )
            {
                var funName = key.Substring( 0, lBraceIndex );
                var paramString = key.Substring( lBraceIndex + 1, rBraceIndex - lBraceIndex - 1 );
                var paramArray = paramString.Split( ',' );

                // Looks up a public method by name on the wrapper's runtime type, so an overridden
                // wrapper exposes its own methods.
                var funInfo = _wfWrapper.GetType().GetMethod( funName );

                var parameterInfoArray = funInfo.GetParameters();
                var paramValueArray = new object[parameterInfoArray.Length];

                // Arguments are matched by position. String and value-type parameters get the text
                // converted by Convert.ChangeType (for example "3" to int 3); other reference-type
                // parameters stay null.
                for( int i = 0; i < parameterInfoArray.Length; ++i )
                {
                    var po = parameterInfoArray[i];
                    var pt = po.ParameterType;
                    if( pt.Equals( typeof( string ) ) || !pt.IsClass )
                        paramValueArray[i] = Convert.ChangeType( paramArray[i], pt );
                }
                // The wrapper method's return value is handed back as the field value unchanged.
                return funInfo.Invoke( _wfWrapper, paramValueArray );
            }

            //是属性
            return _wfWrapper.GetType().InvokeMember( key, BindingFlags.GetProperty, null, _wfWrapper, null );
        }

        /// <summary>
        /// row defaults to -1 for header reads, and GetField passes 0-based row indexes for entry
        /// reads. Returns false only when the key is neither a bill field nor a context value.
        /// Otherwise it returns true, with value converted to display text for the field types
        /// handled below and left raw for other types.
        /// </summary>
        protected virtual bool TryGetBillFieldValue( string key, out object value, int row =-1 )
        {
            Engine.ProcessContext ctx = _workflowContext.MapContext as Engine.ProcessContext;
            BOSDynamicRow billModel = ctx.BOSBill;
            Field fld = billModel.Model.BillBusinessInfo.GetField( key );
            if ( fld == null )
            {
                // Keys that are not bill fields fall back to the action context's own values; a
                // miss yields "" and false.
                if ( _workflowContext.TryGetValue( key, out value ))
                {
                    return true;
                }
                else
                {
                    value = "";
                    return false;
                }
            }

            // Raw model value. The first matching type test below wins, so the order of the
            // branches decides which formatting applies to a field that matches several tests.
            value = billModel.Model.GetValue( key,row );

            //格式化数据 仅支持以下数据类型，其他类型走默认
            FormMetadata formMetadata = null;
            // Form metadata is loaded only for decimal fields, where it supplies the field
            // appearance used by the decimal formatting calls; otherwise it stays null.
            if ( fld is DecimalField )
            {
                var formId = billModel.Model.BillBusinessInfo.GetForm().Id;
                formMetadata = ServiceProvider.Bill.GetFormMetadata( billModel.Model.Context, formId );
            }
            // Time and date values become fixed-pattern strings, "HH:mm:ss" and "yyyy-MM-dd",
            // regardless of culture settings.
            if ( fld is TimeField && value != null )
            {
                value = ( (DateTime)value ).ToString( "HH:mm:ss" );
            }
            else if ( fld is DateField && value != null )
            {
                value = ( (DateTime)value ).ToString( "yyyy-MM-dd" );
            }
            else if ( fld is IntegerField && value != null )
            {
                var decimalField = fld as DecimalField;
                // Without regional formatting the integer is written with ToString; otherwise it
                // goes through the same appearance-based decimal formatting used below.
                if ( !decimalField.IsUseRegion )
                {
                    value = value.ToString();
                }
                else
                {
                    // If no appearance is registered for the field, a default appearance bound to
                    // the field is used, so formatting still runs.
                    DecimalFieldAppearance appearanceInfo = MobileFieldValueUitils.GetFieldAppearance(formMetadata, decimalField) as DecimalFieldAppearance ?? new DecimalFieldAppearance() { Field = decimalField };
                    value = BillDetailData.GetDecimalFormatString(billModel.Model, fld, value.ToString(), row, appearanceInfo);
                }
            }
            else if ( fld is DecimalField && value != null )
            {
                // Decimal values are formatted from the field's appearance and the given row, so
                // entry values are formatted per row.
                var decimalField = fld as DecimalField;
                DecimalFieldAppearance appearanceInfo = MobileFieldValueUitils.GetFieldAppearance(formMetadata, decimalField) as DecimalFieldAppearance ?? new DecimalFieldAppearance() { Field = decimalField };
                value = BillDetailData.GetDecimalFormatString(billModel.Model, fld, value.ToString(), row, appearanceInfo);
            }
            else if ( fld is BasePropertyField )
            {
                // Property fields show a property of a referenced object. The controlling field
                // key names the value on this bill that holds that object.
                var fldBase = fld as BasePropertyField;
                var fldKey = fld.ControlFieldKey;

                DynamicObject currentBill;
                // Header and sub-header fields are read without a row; entry fields use the given
                // row.
                if( fld.Entity is HeadEntity || fld.Entity is SubHeadEntity )
                    currentBill = billModel.Model.GetValue(fldKey) as DynamicObject;
                else
                    currentBill = billModel.Model.GetValue(fldKey, row) as DynamicObject;

                // Taken only when the referenced object has the source property and that property
                // is not null.
                if ( currentBill != null && currentBill.DynamicObjectType.Properties.Contains( fldBase.SourceField.PropertyName ) && currentBill[fldBase.SourceField.PropertyName] != null )
                {
                    var sourceField = fldBase.SourceField;
                    if ( sourceField is BaseDataField )
                    {
                        // A base data source shows its Name when one exists; otherwise it shows
                        // the ToString of the raw property value.
                        var baseObj = currentBill[fldBase.SourceField.PropertyName] as DynamicObject;
                        if ( baseObj != null && baseObj.Contains( "Name" ) )
                        {
                            value = ( baseObj["Name"] ?? "" ).ToString();
                        }
                        else
                        {
                            value = currentBill[fldBase.SourceField.PropertyName].ToString();
                        }
                    }
                    else
                    {
                        value = currentBill[fldBase.SourceField.PropertyName].ToString();
                    }
                    // A decimal source property is formatted again from the source field's
                    // appearance, starting from the text produced above.
                    if ( fldBase.SourceField is DecimalField && value != null )
                    {
                        var decimalField = fldBase.SourceField as DecimalField;
                        DecimalFieldAppearance appearanceInfo = MobileFieldValueUitils.GetFieldAppearance(formMetadata, decimalField) as DecimalFieldAppearance ?? new DecimalFieldAppearance() { Field = decimalField };
                        value = BillDetailData.GetDecimalFormatString(billModel.Model, decimalField, value.ToString(), row, appearanceInfo);
                    }
                }
                //明细字段
                else if ( currentBill != null && fldBase.SourceField.Entity is SubHeadEntity && currentBill.DynamicObjectType.Properties.Contains( fldBase.SourceField.Entity.EntryName ) && currentBill[fldBase.SourceField.Entity.EntryName] != null )
                {
                    // Taken when the source property lives in a sub-header entity of the
                    // referenced object. Only the first row of that collection is read.
                    var entryData = currentBill[fldBase.SourceField.Entity.EntryName] as DynamicObjectCollection;
                    if ( entryData != null && entryData.Any() && entryData[0] != null && entryData[0].Contains( fldBase.SourceField.PropertyName ) )
                    {
                        value = entryData[0][fldBase.SourceField.PropertyName];
                        // Each source type is formatted like the matching top-level branch, with
                        // extra rounding for amount, price and quantity values.
                        if ( fldBase.SourceField is TimeField && value != null )
                        {
                            value = ( (DateTime)value ).ToString( "HH:mm:ss" );
                        }
                        else if ( fldBase.SourceField is DateField && value != null )
                        {
                            value = ( (DateTime)value ).ToString( "yyyy-MM-dd" );
                        }
                        else if ( fldBase.SourceField is AmountField && value != null )
                        {
                            // Amounts are rounded to the AmountDigits of the object under the
                            // controlling key. Math.Round rounds half to even, so 12.345 with 2
                            // digits gives 12.34.
                            var amountField = fldBase.SourceField as AmountField;
                            var currbill = billModel.Model.GetValue(amountField.ControlFieldKey, row) as DynamicObject;
                            // Rounding is skipped when no controlling object is set or its Id is
                            // 0, which leaves the unrounded decimal.
                            if ( currbill != null && Convert.ToInt64( currbill["Id"] ) != 0 )
                            {
                                int amountDigit = ObjectUtils.Object2Int( currbill["AmountDigits"], 0 );
                                value = Math.Round( (decimal)value, amountDigit );
                            }
                        }
                        else if ( fldBase.SourceField is PriceField && value != null )
                        {
                            var priceField = fldBase.SourceField as PriceField;
                            var currbill = billModel.Model.GetValue(priceField.ControlFieldKey, row) as DynamicObject;
                            if ( currbill != null && Convert.ToInt64( currbill["Id"] ) != 0 )
                            {
                                int priceDigit = ObjectUtils.Object2Int( currbill["PriceDigits"], 0 );
                                value = Math.Round( (decimal)value, priceDigit );
                            }
                        }
                        else if ( fldBase.SourceField is QtyField && value != null )
                        {
                            var qtyField = fldBase.SourceField as QtyField;
                            var currbill = billModel.Model.GetValue(qtyField.ControlFieldKey, row) as DynamicObject;
                            if ( currbill != null && Convert.ToInt64( currbill["Id"] ) != 0 )
                            {
                                int qtyDigit = ObjectUtils.Object2Int( currbill["Precision"], 0 );
                                value = Math.Round( (decimal)value, qtyDigit );
                            }
                        }
                        else if ( fldBase.SourceField is CheckBoxField && value != null )
                        {
                            // The value's text is compared to "TRUE" ignoring case; any other
                            // text, including "1", gives the localized "否".
                            if ( value.ToString().ToUpperInvariant() == "TRUE" )
                            {
                                value = ResManager.LoadKDString( "是", "002525030022958", SubSystemType.WF );
                            }
                            else
                            {
                                value = ResManager.LoadKDString( "否", "002525030022959", SubSystemType.WF );
                            }
                        }
                        else if ( fldBase.SourceField is BillStatusField && value != null )
                        {
                            var comboField = fldBase.SourceField as BillStatusField;
                            // A status code is replaced by its display name from the field.
                            value = comboField.GetStatusName( value );
                        }
                        else if ( fldBase.SourceField is ComboField && value != null )
                        {
                            var comboField = fldBase.SourceField as ComboField;
                            value = comboField.GetEnumItemName( value );
                        }
                        else if ( fldBase.SourceField is AssistantField && value != null )
                        {
                            // Assistant data shows its Name. Without a Name property the object
                            // itself is left as the value.
                            var asstVal = value as DynamicObject;
                            if ( ( asstVal != null ) && asstVal.Contains( "Name" ) )
                            {
                                value = ( asstVal["Name"] ?? "" ).ToString();
                            }
                        }
                        else if ( value == null )
                        {
                            value = "";
                        }
                    }
                }
                else
                {
                    // The referenced object is missing or lacks the source data, so the value is
                    // shown as empty text.
                    value = "";
                }
            }
            else if ( fld is CheckBoxField )
            {
                // Same yes/no mapping as above, applied to a check box on the bill itself.
                if ( value.ToString().ToUpperInvariant() == "TRUE" )
                {
                    value = ResManager.LoadKDString( "是", "002525030022958", SubSystemType.WF );
                }
                else
                {
                    value = ResManager.LoadKDString( "否", "002525030022959", SubSystemType.WF );
                }
            }
            else if ( fld is BillStatusField )
            {
                var comboField = fld as BillStatusField;
                value = comboField.GetStatusName( value );
            }
            else if ( fld is MulComboField )
            {
                var comboField = fld as MulComboField;
                // The stored value is a comma-separated list of enum values. Each one maps to its
                // item name; blank or whitespace names are dropped, and the rest are rejoined with
                // ",".
                value = string.Join( ",", ( value ?? "" ).ToString().Split( ',' ).Select( r => comboField.GetEnumItemName( r ) ).Where( r => !string.IsNullOrWhiteSpace( r ) ) );
            }
            else if ( fld is ComboField )
            {
                var comboField = fld as ComboField;

                value = comboField.GetEnumItemName( value );
            }
            else if ( fld is MulBaseDataField )
            {
                var baseDataField = fld as MulBaseDataField;
                // Without both number and name properties the field shows "" and returns at once.
                if ( baseDataField.NumberProperty is null || baseDataField.NameProperty is null )
                {
                    value = "";
                    return true;
                }
                var objlst = value as DynamicObjectCollection;
                string keyvalue = baseDataField.NameProperty.PropertyName;
                // The number is shown instead of the name when the source display field is the
                // lookup object's number field or GetBaseNumber is set.
                if ( ( baseDataField.LookUpObject != null ) && ( ( baseDataField.SrcDisplayFieldName.EqualsIgnoreCase( baseDataField.LookUpObject.NumberFieldName ) ) || ( this.GetBaseNumber ) ) )
                {
                    keyvalue = baseDataField.NumberProperty.PropertyName;
                }
                if ( objlst != null )
                {
                    var fieldvalueList = new List<string>();
                    // Each collection row holds the referenced object under the field's property
                    // name. Blank results are skipped and the rest are joined with ";", giving ""
                    // when none remain.
                    foreach ( DynamicObject obj in objlst )
                    {
                        DynamicObject dyObject = obj[baseDataField.PropertyName] as DynamicObject;
                        object findnamevalue = dyObject == null ? null : dyObject[keyvalue];
                        if ( findnamevalue != null && findnamevalue.ToString() != string.Empty && !string.IsNullOrWhiteSpace( findnamevalue.ToString() ) )
                            fieldvalueList.Add( findnamevalue.ToString() );
                    }
                    if ( fieldvalueList.Count > 0 )
                        value = string.Join( ";", fieldvalueList );
                    else
                        value = string.Empty;
                }
            }
            else if ( fld is BaseDataField )
            {
                var baseDataField = fld as BaseDataField;
                if( baseDataField.NumberProperty is null || baseDataField.NameProperty is null )
                {
                    value = "";
                    return true;
                }
                // A single reference. If the value is not a DynamicObject, it stays as the model
                // returned it.
                var obj = value as DynamicObject;
                string keyvalue = baseDataField.NameProperty.PropertyName;
                if ( ( baseDataField.LookUpObject != null ) && ( ( baseDataField.SrcDisplayFieldName.EqualsIgnoreCase( baseDataField.LookUpObject.NumberFieldName ) ) || ( this.GetBaseNumber ) ) )
                {
                    keyvalue = baseDataField.NumberProperty.PropertyName;
                }
                if ( obj != null )
                {
                    var findnamevalue = obj[keyvalue];
                    // A missing, empty or whitespace display value becomes string.Empty.
                    if ( findnamevalue != null && findnamevalue != (object)string.Empty && !string.IsNullOrWhiteSpace( findnamevalue.ToString() ) )
                        value = findnamevalue.ToString();
                    else
                        value = string.Empty;
                }
            }
            else if ( fld is RelatedFlexGroupField )
            {
                var relatedFlexField = fld as RelatedFlexGroupField;
                // A flexible group field is shown through its linked base data field. If that
                // linked field is missing, the raw value is kept.
                var baseDataFld = billModel.Model.BillBusinessInfo.GetField( relatedFlexField.RelatedBaseDataFlexGroupField ) as BaseDataField;
                if ( baseDataFld != null )
                {
                    var obj = billModel.Model.GetValue(baseDataFld.Key, row) as DynamicObject;
                    var pkValue = billModel.Model.GetValue(relatedFlexField.Key, row) as DynamicObject;
                    // Builds the display name from the linked base data object and the group's own
                    // referenced value, using the name species.
                    value = relatedFlexField.GetDisplayName( null, pkValue, baseDataFld, obj, FlexType.EnumDisplayNameSpecies.NAME, null, null );
                }
            }
            // Every path after a successful field lookup reports true, even when the value ended
            // up as "".
            return true;
        }
    }
}
