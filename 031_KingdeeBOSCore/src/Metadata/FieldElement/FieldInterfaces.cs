/*
 * Contracts for field metadata: collection fields, look-up fields and their appearance, fields
 * tied to a flex group, and value formatting. Look-up fields pair descriptive settings with
 * methods. Some methods build a DynamicFormShowParameter for a selection list. Others receive
 * argument objects before look-up data is read or before a value is set by number.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Base.BasedataController.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 集合字段接口
    /// </summary>
    public interface ICollectionField
    {
        string CollectionTableName { get; set; }

        string CollectionPKFieldName { get; set; }

        List<Field> FieldList { get; set; }
    }

    /// <summary>
    /// 查找字段接口
    /// </summary>
    public interface ILookUpField
    {
        int LookUpType { get; set; }

        int SingleForQuery { get; set; }

        string LookUpObjectID { get; set; }

        string SrcFindFieldName { get; set; }

        string SrcDisplayFieldName { get; set; }

        string OrgFieldKey { get; set; }

        /// <summary>
        /// This property is read-only, unlike the other properties here, so the implementing field
        /// decides the flag and callers cannot assign it through this interface.
        /// </summary>
        bool SupportSetValueByNumber { get; }

        List<RefPropertyElement> RefPropertyKeys { get; set; }

        BaseDataFieldRefProperty NameProperty { get; set; }

        BaseDataFieldRefProperty NumberProperty { get; set; }

        BaseDataFieldRefPropertyCollection RefProperties { get; set; }

        Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType RefFormDynamicObjectType { get; set; }

        Kingdee.BOS.DataEntity.Metadata.Service.DTOType RefDTOType { get; set; }

        string Filter { get; set; }

        LookUpObject LookUpObject { get; set; }

        List<string> GetRefPropertyKeys();

        string GetRefPropertyNameByKey(string key);

        /// <summary>
        /// The filter variant below differs only by its leading control key. Both take the model
        /// and the current row, so the parameter can depend on row values.
        /// </summary>
        DynamicFormShowParameter GetLookUpListParameter(IDynamicFormModel model, DynamicObject activeRow);

        DynamicFormShowParameter GetFilterLookUpListParameter(string controlkey, IDynamicFormModel model, DynamicObject activeRow);

        void BeforeGetLookUpData(BeforeGetLookUpDataArgs e);

        void BeforeSetItemValueByNumber(BeforeCtrlSetItemValueByNumberArgs e);
    }

    /// <summary>
    /// 查找字段外观接口
    /// </summary>
    public interface ILookUpFieldAppearance
    {
        /// <summary>
        /// This appearance-side counterpart identifies the row by index instead of passing a
        /// DynamicObject.
        /// </summary>
        DynamicFormShowParameter GetLookUpListParameter(IDynamicFormModel model, int row);
    }

    /// <summary>
    /// 关联弹性域字段接口
    /// </summary>
    public interface IRelatedFlexGroupField
    {
        /// <summary>
        /// ILookUpField declares this same property with the same type, so a class implementing
        /// both interfaces can satisfy both with one public property.
        /// </summary>
        Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType RefFormDynamicObjectType { get; set; }

        BusinessInfo RelateFlexBusinessInfo { get; set; }

        string RelatedBaseDataFlexGroupField { get; set; }

        string RelatedBDFlexGroupLinkField { get; set; }

        string RelatedBDFlexItemLinkField { get; set; }

        FlexType.Format FlexDisplayFormat { get; set; }

        FlexType BDFlexType { get; set; }

        Dictionary<string, DynamicObject> ItemPropertys { get; set; }

        Kingdee.BOS.Core.Enums.BOSEnums.Enu_FlexDimFormatType DimFormatType { get; set; }
    }

    /// <summary>
    /// 关联弹性域字段外观接口
    /// </summary>
    public interface IRelatedFlexGroupFieldAppearance
    {
        Kingdee.BOS.Core.Metadata.ControlElement.LayoutInfo RelateFlexLayoutInfo { get; set; }
    }

    /// <summary>
    /// 支持格式化接口
    /// </summary>
    public interface ISupportFormat<T, TArgs> where TArgs : FormatArgs
    {
        /// <summary>
        /// TArgs is constrained to FormatArgs, so implementations can use FormatArgs members on
        /// args; T has no constraint.
        /// </summary>
        string GetFormatString(T value, TArgs args);
    }
}
