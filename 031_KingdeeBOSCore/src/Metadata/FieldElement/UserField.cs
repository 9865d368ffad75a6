/*
 * Describes a base-data field that references users. It fixes the display field to FName, reads
 * the find field as empty, declares its storage as string, and presets the element type, condition
 * type and default condition. FilterFunControl removes two function-control flags after the base
 * filtering. CheckLookupObject warns when the lookup object differs from UserLookUpId, while Check
 * itself only passes through to BaseDataField.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 用户类型字段
    /// </summary>
    [Serializable]
    public class UserField : BaseDataField 
    {
        /// <summary>
        /// The lookup object id that CheckLookupObject compares against, ignoring case.
        /// </summary>
        private const string UserLookUpId = "d629d494-b3a3-489d-97a1-bb79d64171b1";

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public UserField()
            : this(string.Empty)
        {
        }
        /// <summary>
        /// 过滤条件类型
        /// </summary>
        [SimpleProperty]
        public override string ConditionType { get => base.ConditionType; set => base.ConditionType = value; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">字段标识</param>
        public UserField(string key) :base(key)
        {
            // The ElementType and DefaultCondition presets match their DefaultValue attributes
            // below; ConditionType has no such attribute.
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_USERFIELD;
            ConditionType = "0,15";
            DefaultCondition = "67";
        }

        /// <summary>
        /// 默认条件
        /// </summary>
        [SimpleProperty]
        [DefaultValue("67")]
        public override string DefaultCondition { get => base.DefaultCondition; set => base.DefaultCondition = value; }

        /// <summary>
        /// 控件类型
        /// </summary>
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_USERFIELD)]
        [SimpleProperty]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// 关联引用对象的显示字段名
        /// </summary>
        public override string SrcDisplayFieldName
        {
            // Reads always return FName, whatever was assigned. The setter still stores the value
            // in the base property, where only base reads would see it.
            get { return "FName"; }
            set { base.SrcDisplayFieldName = value; }
        }


        /// <summary>
        /// 关联子表标识名
        /// </summary>
        public override string SrcFindFieldName
        {
            get
            {
                // The find field likewise always reads as empty, regardless of what the setter
                // stored in the base.
                return "";
            }
            set
            {
                base.SrcFindFieldName = value;
            }
        }
        /// <summary>
        /// 获取字段属性的数据类型
        /// </summary>
        /// <returns>Type</returns>
        public override Type GetPropertyType()
        {
            // The field's storage property is declared as string.
            return typeof(string);
        }

        /// <summary>
        /// 功能控制属性
        /// </summary>
        /// <param name="funControl"></param>
        /// <returns></returns>
        protected override int FilterFunControl(int funControl)
        {
            // Base filtering runs first. The series-new and bulk-edit flags are then subtracted
            // only when fully present, so other bits are untouched, and input lacking both comes
            // back as the base returned it.
            funControl = base.FilterFunControl(funControl);
            if ((funControl & FUNCONTROL_SERIES_NEW_TOTE) == FUNCONTROL_SERIES_NEW_TOTE)
            {
                funControl -= FUNCONTROL_SERIES_NEW_TOTE;
            }
            if ((funControl & FUNCONTROL_BULK_EDIT) == FUNCONTROL_BULK_EDIT)
            {
                funControl -= FUNCONTROL_BULK_EDIT;
            }
            return funControl;
        }

        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="metadata">所属的单据元数据对象</param>
        /// <param name="currentLocaleId">当前区域标识</param>
        /// <param name="propertys">字段元素属性列表</param>
        /// <param name="isv">调用标识</param>
        /// <returns>检查结果</returns>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Adds nothing to BaseDataField's result.
            PropertyCheckResult result = base.Check(metadata, currentLocaleId, propertys, isv);

            return result;
        }

        /// <summary>
        /// 检查引用存储关系属性
        /// </summary>
        /// <param name="propertys">字段元素属性列表</param>
        /// <param name="checkResult">检查结果</param>
        protected override void CheckLookupObject(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string propertyName = "LookUpObjectID";
            ElementProperty lookUpObjectIDProperty = null;
            // When the property list has no LookUpObjectID definition, there is no display name
            // for the message, so the check is skipped silently.
            if (!this.TryGetPropertyDefine(propertys, propertyName, out lookUpObjectIDProperty))
            {
                return;
            }

            // The comparison ignores case, so an upper-case form of the same id passes.
            if (!StringUtils.EqualsIgnoreCase(UserLookUpId, this.LookUpObjectID))
            {
                // The localized text says the named property must point to users, with {0} filled
                // by that property's display name. The row is recorded as a Warning.
                string message = string.Format(ResManager.LoadKDString("{0}，必须指向到用户", "002024030022838", SubSystemType.BOS, new object[0]), lookUpObjectIDProperty.Name.ToString());
                checkResult.Add(message, metadata.Id, metadata.Name.ToString(), this.Key, Name.ToString(), propertyName, lookUpObjectIDProperty.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
    }
}
