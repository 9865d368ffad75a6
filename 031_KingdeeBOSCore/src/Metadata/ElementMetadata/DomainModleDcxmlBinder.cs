/*
 * Connects the DcxmlBinder serializer to domain-model metadata so that stored metadata can be read
 * back into typed objects and written out again. On read, TryBindToType picks the object type for
 * each XML element from its attributes: first a numeric element type id looked up in the
 * DomainModel, then a validation type id, and last the element name in a static name table. On
 * write, GetDataEntityAttributes emits the same attributes so that a later read resolves the same
 * type. CreateInstance and GetDataEntityType copy this binder's IsInheritElement, IsKingdeeElement
 * and IsRuntime flags onto the objects they create or inspect, so those flags must be set before
 * serialization starts. ScriptString values get their own read and write handling and are written
 * as CDATA.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Xml;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Core.Metadata.FormValidationElement;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    /// <summary>
    /// Implements IInheritProperty and IKingdeeProperty only to carry the two flags that
    /// CreateInstance stamps onto every new object that implements the same interfaces.
    /// </summary>
    public class DomainModleDcxmlBinder : DcxmlBinder, IInheritProperty, IKingdeeProperty
    {
        /// <summary>
        /// Static table from XML element name to data entity type, shared by every binder instance
        /// and filled once by the static constructor; TryBindToType uses it only when neither an
        /// ElementType nor a ValidationType attribute resolves a type. Each key is the short name
        /// of the class it maps to, so an element named after one of these classes binds to it
        /// directly.
        /// </summary>
        protected static Dictionary<string, IDataEntityType> _dts = new Dictionary<string, IDataEntityType>();

        /// <summary>
        /// Source of the numeric type registries: TryBindToType asks it to turn the ElementType and
        /// ValidationType attribute values into element and validation types.
        /// </summary>
        private DomainModel DomainModel
        {
            get;
            set;
        }

        /// <summary>
        /// Runs once before the first use of the class and fills the name table eagerly.
        /// Dictionary.Add throws on a repeated key, so adding an entry whose name is already
        /// present makes the type initializer fail and leaves the whole binder unusable.
        /// </summary>
        static DomainModleDcxmlBinder()
        {
            _dts.Add("FormMetadata", OrmUtils.GetDataEntityType(typeof(FormMetadata)));
            _dts.Add("EasyReportFormMetaData", OrmUtils.GetDataEntityType(typeof(EasyReportFormMetaData)));
            _dts.Add("BusinessInfo", OrmUtils.GetDataEntityType(typeof(BusinessInfo)));
            _dts.Add("LayoutInfo", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.ControlElement.LayoutInfo)));
            _dts.Add("PlugIn", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FormElement.PlugIn)));
            _dts.Add("FormBusinessService", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FormElement.FormBusinessService)));
            _dts.Add("FormUpdateActionService", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FormElement.FormUpdateActionService)));
            _dts.Add("FieldAction", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FormElement.FieldAction)));
            _dts.Add("FormOperation", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FormElement.FormOperation)));
            _dts.Add("BarDataManager", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BarElement.BarDataManager)));
            _dts.Add("BarItemLink", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BarElement.BarItemLink)));
            _dts.Add("BaseDataFieldRefProperty", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FieldElement.BaseDataFieldRefProperty)));
            _dts.Add("TableStyle", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.ControlElement.TableStyle)));
            _dts.Add("RowStyle", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.ControlElement.RowStyle)));
            _dts.Add("ColStyle", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.ControlElement.ColStyle)));
            _dts.Add("ResourceData", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.ElementPropertyMetadata.ResourceData)));
            _dts.Add("ResItem", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Resource.ResItem)));
            _dts.Add("AutoUnLockBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.AutoUnLockBusinessServiceMeta)));
            _dts.Add("UpdateStockBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.UpdateStockBusinessServiceMeta)));
            _dts.Add("GetInvStockBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.GetInvStockBusinessServiceMeta)));
            _dts.Add("GetPurReferPriceBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.GetPurReferPriceBusinessServiceMeta)));
            _dts.Add("ExpandPurSuiteBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.ExpandPurSuiteBusinessServiceMeta)));
            _dts.Add("GetDataBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.GetDataBusinessServiceMeta)));
            _dts.Add("GetPriceBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.GetPriceBusinessServiceMeta)));
            _dts.Add("QueryAllPriceServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.QueryAllPriceServiceMeta)));
            _dts.Add("GetDiscountBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.GetDiscountBusinessServiceMeta)));
            _dts.Add("UpdateLotMasterBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.UpdateLotMasterBusinessServiceMeta)));
            _dts.Add("UpdateCreditBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.UpdateCreditBusinessServiceMeta)));
            _dts.Add("UpdateCreditLinkDataServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.UpdateCreditLinkDataServiceMeta)));
            _dts.Add("PromotionMatchBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.PromotionMatchBusinessServiceMeta)));
            _dts.Add("QueryCreditAmountOperationMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.Operation.QueryCreditAmountOperationMeta)));
            _dts.Add("LotPickingBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.LotPickingBusinessServiceMeta)));
            _dts.Add("GetHSCostBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.GetHSCostBusinessServiceMeta)));
            _dts.Add("UpdateReserveLinkBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.UpdateReserveLinkBusinessServiceMeta)));
            _dts.Add("WriteDownRoServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.WriteDownRoServiceMeta)));
            _dts.Add("ReleaseReserveLinkBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.ReleaseReserveLinkBusinessServiceMeta)));
            _dts.Add("AutoPushBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.AutoPushBusinessServiceMeta)));
            _dts.Add("EntityCostField", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.EntityCostField)));
            _dts.Add("KeyValue", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.KeyValue)));
            _dts.Add("QueryStockOperationMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.Operation.QueryStockOperationMeta)));
            _dts.Add("KeyValueStruct", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.Operation.KeyValueStruct)));
            _dts.Add("LotPickingFieldSet", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.LotPickingFieldSet)));
            _dts.Add("RefPropertyElement", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FieldElement.RefPropertyElement)));
            _dts.Add("TakeSourceToTargetBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.TakeSourceToTargetBusinessServiceMeta)));
            _dts.Add("DeleteTargetBySourceBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.DeleteTargetBySourceBusinessServiceMeta)));
            _dts.Add("TaxRuleBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.TaxRuleBusinessServiceMeta)));
            _dts.Add("GetCustomOrSupplierBusinessMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.GetCustomOrSupplierBusinessMeta)));
            _dts.Add("OverOrgCheckServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.OverOrgCheckServiceMeta)));
            _dts.Add("SendMailParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.Operation.SendMailParameter)));
            _dts.Add("ClearItemClassCacheBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.ClearItemClassCacheBusinessServiceMeta)));
            _dts.Add("ASCCancelScanBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.ASCCancelScanBusinessServiceMeta)));
            _dts.Add("GetInvStockOperationMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.Operation.GetInvStockOperationMeta)));
            _dts.Add("CopyEntryRowParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.Operation.CopyEntryRowParameter)));
            _dts.Add("BatchFillParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.Operation.BatchFillParameter)));
            _dts.Add("StatusItem", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.StatusElement.StatusItem)));
            _dts.Add("FieldControlItem", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.StatusElement.FieldControlItem)));
            _dts.Add("MenuControlItem", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.StatusElement.MenuControlItem)));
            _dts.Add("OperationParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FormElement.OperationParameter)));
            _dts.Add("OperationParmListParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FormElement.OperationParmListParameter)));
            _dts.Add("StatusConvertItem", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.StatusElement.StatusConvertItem)));
            _dts.Add("AttachmentMenuControlInfo", OrmUtils.GetDataEntityType(typeof(AttachmentMenuControlInfo)));
            _dts.Add("ControlStatusItem", OrmUtils.GetDataEntityType(typeof(ControlStatusItem)));
            _dts.Add("LockedMenu", OrmUtils.GetDataEntityType(typeof(LockedMenu)));
            _dts.Add("OpenStyleItem", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.StatusElement.OpenStyleItem)));
            _dts.Add("ExportPdfItem", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.StatusElement.ExportPdfItem)));
            _dts.Add("PrivateEnumInfo", OrmUtils.GetDataEntityType(typeof(PrivateEnumInfo)));
            _dts.Add("SplitTable", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.EntityElement.SplitTable)));
            _dts.Add("GroupColumn", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.GroupElement.GroupColumn)));
            _dts.Add("GroupSubColumn", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.GroupElement.GroupSubColumn)));
            _dts.Add("GroupSumColumn", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.GroupElement.GroupSumColumn)));
            _dts.Add("ConvertMetaData", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.ConvertElement.ConvertMetaData)));
            _dts.Add("ConvertOperateParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.ConvertElement.ConvertOperateParameter)));
            _dts.Add("TrackerMetaData", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.StateTracker.TrackerMetaData)));
            _dts.Add("ConvertRuleMetaData", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.ConvertElement.ConvertRuleMetaData)));
            _dts.Add("DefaultValue", OrmUtils.GetDataEntityType(typeof(DefaultValue)));
            _dts.Add("FunctionDefaultValue", OrmUtils.GetDataEntityType(typeof(FunctionDefaultValue)));
            _dts.Add("NotePrintMetadata", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.NotePrint.NotePrintMetadata)));
            _dts.Add("FilterGridField", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.ControlElement.FilterGridField)));
            _dts.Add("LotInputValidateSet", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FieldValidationElement.LotInputValidateSet)));
            _dts.Add("SerialInputSet", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity.SerialInputSet)));
            _dts.Add("SerialInputFieldStruct", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity.SerialInputFieldStruct)));
            _dts.Add("UpdateSerialBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.UpdateSerialBusinessServiceMeta)));
            _dts.Add("SerialTransBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.SerialTransBusinessServiceMeta)));
            _dts.Add("BaseDataRefValidator", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Base.Validation.BaseDataRefValidator)));
            _dts.Add("ObjectTypeRef", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.PreInsertData.DataType.ObjectTypeRef)));
            _dts.Add("BillLinkValidation", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.FormValidationElement.BillLinkValidation)));
            _dts.Add("VchGeneUnAuditValidator", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Base.Validation.VchGeneUnAuditValidator)));
            _dts.Add("LangTextTranslateParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.Operation.LangTextTranslateParameter)));
            _dts.Add("SalLimitDownPriceBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.SalLimitDownPriceBusinessServiceMeta)));
            _dts.Add("MulUnitConvertBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.MulUnitConvertBusinessServiceMeta)));
            _dts.Add("CheckPriceSourceBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.CheckPriceSourceBusinessServiceMeta)));
            _dts.Add("UpdateWMSStockBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.UpdateWMSStockBusinessServiceMeta)));
            _dts.Add("UpdateWMSSerialBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.UpdateWMSSerialBusinessServiceMeta)));
            _dts.Add("InvMinusCheckBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.InvMinusCheckBusinessServiceMeta)));
            _dts.Add("GetLatestPriceBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.GetLatestPriceBusinessServiceMeta)));
            _dts.Add("GetPurHistoryPredictPriceServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.GetPurHistoryPredictPriceServiceMeta)));
            _dts.Add("AllotHolisticDiscountBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.AllotHolisticDiscountBusinessServiceMeta)));
            _dts.Add("AllotHolisticDiscountOperationMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.Operation.AllotHolisticDiscountOperationMeta)));
            _dts.Add("AutoLockOrUnlockStockMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.AutoLockOrUnlockStockMeta)));
            _dts.Add("PrintCoverParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.ShareCenter.Parameter.PrintCoverParameter)));
            _dts.Add("GetImagePageParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.ShareCenter.Parameter.GetImagePageParameter)));
            _dts.Add("CancelScanParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.ShareCenter.Parameter.CancelScanParameter)));
            _dts.Add("LockImageParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.ShareCenter.Parameter.LockImageParameter)));
            _dts.Add("ReScanParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.ShareCenter.Parameter.ReScanParameter)));
            _dts.Add("GetScanUrlParameter", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.ShareCenter.Parameter.GetScanUrlParameter)));
            _dts.Add("TailDiffServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.TailDiffServiceMeta)));
            _dts.Add("EmptyIllegalBDFieldBusinessServiceMeta", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.BusinessService.EmptyIllegalBDFieldBusinessServiceMeta)));
        }

        /// <summary>
        /// XML read hook: for ScriptString properties it returns a reader that takes the element's
        /// text content and converts it; every other data type gets the base binding unchanged.
        /// </summary>
        protected override Action<ISimpleProperty, XmlReader, object> BindReadAction(Type dataType, Action<ISimpleProperty, XmlReader, object> defaultAction)
        {
            if(dataType == typeof(Kingdee.BOS.Core.Metadata.FormElement.ScriptString))
            {
                return (ISimpleProperty property, XmlReader reader, object entity)=>
                {
                    // The cast from the string returned by ReadString to ScriptString goes through
                    // a user-defined conversion on ScriptString, because string and ScriptString
                    // are unrelated types.
                    Kingdee.BOS.Core.Metadata.FormElement.ScriptString value = (Kingdee.BOS.Core.Metadata.FormElement.ScriptString)reader.ReadString();
                    property.SetValue(entity, value);
                };
            }
            return base.BindReadAction(dataType, defaultAction);
        }
        /// <summary>
        /// JSON counterpart of BindReadAction: a ScriptString property receives the raw JSON value,
        /// which must be a string (or null) for the first cast to succeed; any other data type
        /// falls back to the base binding.
        /// </summary>
        public override Action<ISimpleProperty, object, object> BindJSONReadAction(Type dataType, Action<ISimpleProperty, object, object> defaultAction)
        {
            if (dataType == typeof(Kingdee.BOS.Core.Metadata.FormElement.ScriptString))
            {
                return (ISimpleProperty property, object value, object entity) =>
                {
                    // The inner cast to string throws InvalidCastException if the JSON value is,
                    // for example, a number; only then is the string converted to ScriptString.
                    Kingdee.BOS.Core.Metadata.FormElement.ScriptString scriptString = (Kingdee.BOS.Core.Metadata.FormElement.ScriptString)(string)value;
                    property.SetValue(entity, scriptString);
                };
            }
            return base.BindJSONReadAction(dataType, defaultAction);
        }
        /// <summary>
        /// Write hook: ScriptString values are turned into text by CovertScriptString and flagged
        /// as CDATA, so the serializer writes the script text inside a CDATA section rather than as
        /// escaped text. For any other type, isCData and the function both come from the base
        /// class.
        /// </summary>
        public override Func<ISimpleProperty, object, object, string> BindToStringFunc(Type dataType, Func<ISimpleProperty, object, object, string> defaultFunc, out bool isCData)
        {
            if (dataType == typeof(Kingdee.BOS.Core.Metadata.FormElement.ScriptString))
            {
                isCData = true;
                return CovertScriptString;
            }
            return base.BindToStringFunc(dataType, defaultFunc, out isCData);
        }

        /// <summary>
        /// Text form of a ScriptString for writing: the value's own ToString, or null when the
        /// property holds no value, so an unset script yields no text instead of throwing.
        /// </summary>
        private string CovertScriptString(ISimpleProperty property, object dataEntity, object value)
        {
            if (value != null)
            {
                return value.ToString();
            }

            return null;
        }

        /// <summary>
        /// Starts with IsRuntime set to true, while IsInheritElement and IsKingdeeElement start
        /// false until the caller sets them.
        /// </summary>
        public DomainModleDcxmlBinder(DomainModel domainModel)
        {
            this.DomainModel = domainModel;
            this.IsRuntime = true;
        }

        /// <summary>
        /// Copied onto every BusinessInfo, LayoutInfo or BarDataManager that passes through
        /// GetDataEntityType.
        /// </summary>
        public bool IsRuntime
        {
            get;
            set;
        }

        /// <summary>
        /// Copied by CreateInstance onto each new object that implements IInheritProperty, so it
        /// must be set before reading begins to affect the objects created.
        /// </summary>
        public bool IsInheritElement
        {
            get;
            set;
        }

        /// <summary>
        /// Copied by CreateInstance onto each new object that implements IKingdeeProperty; like
        /// IsInheritElement it only affects objects created after it is set.
        /// </summary>
        public bool IsKingdeeElement
        {
            get;
            set;
        }

        /// <summary>
        /// Resolves the type for one XML element in a fixed order: ElementType attribute, then
        /// ValidationType attribute, then the element name in the static table. For example,
        /// ElementType="12" with ElementStyle="1" resolves element type 12 in the DomainModel and
        /// binds to its appearance object type. Non-numeric ids make int.Parse throw a
        /// FormatException instead of returning false.
        /// </summary>
        public override bool TryBindToType(string elementName, IDictionary<string, string> attributes, out IDataEntityType result)
        {
            string text = null;
            result = null;
            ElementType elementType = null;
            if (attributes.TryGetValue("ElementType", out text))
            {
                // If the DomainModel does not know this id, elementType stays null and the lookup
                // continues with the ValidationType attribute and then the element name.
                elementType = DomainModel.GetElementType(int.Parse(text));
            }

            if (elementType != null)
            {
                // A resolved ElementType requires an ElementStyle attribute; the indexer throws
                // KeyNotFoundException when it is absent. Style 0 selects the element object type;
                // any other value, such as the "1" written for an Appearance, selects the
                // appearance type.
                int elementStyle = int.Parse(attributes["ElementStyle"]);
                Type type = (elementStyle == 0) ? elementType.GetElementObjectType() : elementType.GetAppearanceObjectType();
                // A known element type without an object type for the requested style ends the
                // lookup with false; the ValidationType attribute and the name table are not
                // tried.
                if (type == null)
                {
                    return false;
                }

                result = OrmUtils.GetDataEntityType(type);
                return true;
            }

            // Reached only when there is no ElementType attribute or its id is unknown to the
            // DomainModel.
            if (attributes.TryGetValue("ValidationType", out text))
            {
                FormValidationType formValidationType = DomainModel.GetFormValidationType(int.Parse(text));
                if (formValidationType != null)
                {
                    Type type2 = formValidationType.GetElementObjectType();
                    // As with element types, a known validation type that has no object type stops
                    // the lookup with false instead of falling through to the name table.
                    if (type2 == null)
                    {
                        return false;
                    }

                    result = OrmUtils.GetDataEntityType(type2);
                    return true;
                }
            }

            // Last resort: the element name must match a key of the static table exactly; on a
            // miss, result is null and the method returns false.
            return _dts.TryGetValue(elementName, out result);
        }

        /// <summary>
        /// Returns the type from the base binder, or the type OrmUtils builds from the object's
        /// runtime class when the base returns none. As a side effect it pushes this binder's
        /// IsRuntime onto the three metadata container types each time it is called. A null entity
        /// gets whatever the base returns and no stamping.
        /// </summary>
        public override IDataEntityType GetDataEntityType(object dataEntity)
        {
            IDataEntityType dataEntityType = base.GetDataEntityType(dataEntity);
            if(dataEntityType == null && dataEntity != null)
            {
                dataEntityType = OrmUtils.GetDataEntityType(dataEntity.GetType());
            }
            // The IsRuntime stamping is independent of how the type was found, so it also happens
            // when the base binder resolved the type.
            if(dataEntity is BusinessInfo)
            {
                ((BusinessInfo)dataEntity).IsRuntime = this.IsRuntime;
            }
            else if(dataEntity is Kingdee.BOS.Core.Metadata.ControlElement.LayoutInfo)
            {
                ((Kingdee.BOS.Core.Metadata.ControlElement.LayoutInfo)dataEntity).IsRuntime = this.IsRuntime;
            }
            else if(dataEntity is Kingdee.BOS.Core.Metadata.BarElement.BarDataManager)
            {
                ((Kingdee.BOS.Core.Metadata.BarElement.BarDataManager)dataEntity).IsRuntime = this.IsRuntime;
            }
            return dataEntityType;
        }

        /// <summary>
        /// Write-side mirror of TryBindToType: it adds the attributes that a later read needs to
        /// bind the same object type, on top of any attributes the base binder supplies. Objects
        /// that are neither elements nor validations keep the base attributes untouched, which may
        /// be null.
        /// </summary>
        public override IDictionary<string, string> GetDataEntityAttributes(object dataEntity)
        {
            IDictionary<string, string> dataEntityAttributes = base.GetDataEntityAttributes(dataEntity);
            if(dataEntity is AbstractElement)
            {
                AbstractElement obj = dataEntity as AbstractElement;
                if(dataEntityAttributes == null)
                {
                    // The base may return no dictionary; a fresh one sized for the two attributes
                    // added below is created in that case.
                    dataEntityAttributes = new Dictionary<string, string>(2);
                }

                // Dictionary.Add throws if the base already supplied an ElementType or
                // ElementStyle key, so the base attributes must not contain these names.
                dataEntityAttributes.Add("ElementType", obj.ElementType.ToString());
                // Writes "1" for Appearance objects and "0" otherwise; on read, 0 selects
                // GetElementObjectType and anything else GetAppearanceObjectType, so the style
                // round-trips.
                dataEntityAttributes.Add("ElementStyle", (((object)obj is Appearance) ? "1" : "0"));
            }
            else if (dataEntity is AbstractValidation)
            {
                AbstractValidation validationElement = dataEntity as AbstractValidation;
                if (dataEntityAttributes == null)
                {
                    dataEntityAttributes = new Dictionary<string, string>(2);
                }

                // TypeId is written here and parsed back on read through
                // DomainModel.GetFormValidationType; as above, Add throws if the base already
                // supplied this key.
                dataEntityAttributes.Add("ValidationType", validationElement.TypeId.ToString());
            }
            return dataEntityAttributes;
        }

        public override object CreateInstance(IDataEntityType dt)
        {
            // The base class creates the object; the flag copying below relies on it being
            // non-null, since GetType is called on it.
            var obj = base.CreateInstance(dt);
            // Checking the object's runtime type means subclasses that implement the interface
            // also receive IsInheritElement.
            if(typeof(IInheritProperty).IsAssignableFrom(obj.GetType()))
            {
                ((IInheritProperty)obj).IsInheritElement = this.IsInheritElement;
            }
            // Applied independently of the check above, so an object implementing both interfaces
            // receives both flags.
            if(typeof(IKingdeeProperty).IsAssignableFrom(obj.GetType()))
            {
                ((IKingdeeProperty)obj).IsKingdeeElement = this.IsKingdeeElement;
            }
            // The object is returned with the flags already set, before the serializer fills in
            // its properties.
            return obj;
        }
    }
}
