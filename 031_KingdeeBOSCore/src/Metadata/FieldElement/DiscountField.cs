/*
 * Defines a discount field: an amount field whose discount details are stored as a collection in
 * their own table. That table is described by a table name, its primary key field name and a list
 * of detail fields. Check runs the base property checks and then adds warnings. A blank table name
 * is reported, and only when a table name is set are the primary key name and the detail field
 * list checked. GetFieldList builds seven fixed detail fields: sequence, rate, discount, end
 * amount and three combo fields.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Xml.Serialization;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Enums;


namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 折扣字段
    /// </summary>
    [Serializable]
    public class DiscountField : AmountField, ICollectionField
    {
        private List<Field> _fieldList;
        /// <summary>
        /// 构造
        /// </summary>
        public DiscountField()
            : this("")
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="key">字段唯一键</param>
        public DiscountField(string key)
            : base(key)
        {
            // Same value as the DefaultValue on ElementType below.
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_F7ANDTEXTFIELD;
        }

        /// <summary>
        /// 字段元素类型
        /// </summary>
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_F7ANDTEXTFIELD)]
        [SimpleProperty]
        public override int ElementType
        {
            // Get and set only forward to the base. The override exists to attach the default
            // value and property attributes.
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 折扣明细表
        /// </summary>
        [SimpleProperty]
        public string CollectionTableName
        {
            // A blank table name means no detail table, and CheckPKField and CheckFieldList then
            // report nothing.
            get;
            set;
        }

        /// <summary>
        /// 主键
        /// </summary>
        [SimpleProperty]
        public string CollectionPKFieldName
        {
            get;
            set;
        }

        /// <summary>
        /// 折扣明细元数据
        /// </summary>
        [CollectionProperty]
        public List<Field> FieldList
        {
            get;
            set;
        }

        /// <summary>
        /// 折扣列表的组
        /// </summary>
        /// <returns></returns>
        private List<Field> GetFieldList()
        {
            // Each key has the F prefix in mixed case, the column name is the key upper-cased, and
            // the property name is the key without the F.
            List<Field> fieldList = new List<Field>();
            //序号
            IntegerField seqField = new IntegerField();
            seqField.Key = "FSeq";
            seqField.FieldName = "FSEQ";
            seqField.PropertyName = "Seq";
            fieldList.Add(seqField);
            //折扣率
            DecimalField discountRateField = new DecimalField();
            discountRateField.Key = "FDiscountRate";
            discountRateField.FieldName = "FDISCOUNTRATE";
            discountRateField.PropertyName = "DiscountRate";
            fieldList.Add(discountRateField);
            //折扣
            AmountField amountField1 = new AmountField();
            amountField1.Key = "FDiscount";
            amountField1.FieldName = "FDISCOUNT";
            amountField1.PropertyName = "Discount";
            fieldList.Add(amountField1);
            //折后金额
            AmountField amountField2 = new AmountField();
            amountField2.Key = "FEndAmount";
            amountField2.FieldName = "FENDAMOUNT";
            amountField2.PropertyName = "EndAmount";
            fieldList.Add(amountField2);
            //折扣类型
            ComboField discountTypeField = new ComboField();
            discountTypeField.Key = "FDiscountType";
            discountTypeField.FieldName = "FDISCOUNTTYPE";
            discountTypeField.PropertyName = "DiscountType";
            fieldList.Add(discountTypeField);
            //核算方式
            ComboField computeModeField = new ComboField();
            computeModeField.Key = "FComputeMode";
            computeModeField.FieldName = "FCOMPUTEMODE";
            computeModeField.PropertyName = "ComputeMode";
            fieldList.Add(computeModeField);
            //注释
            ComboField descriptionField = new ComboField();
            descriptionField.Key = "FDescription";
            descriptionField.FieldName = "FDESCRIPTION";
            descriptionField.PropertyName = "Description";
            fieldList.Add(descriptionField);

            return fieldList;
        }
        #region 校验
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId,
            List<ElementMetadata.ElementProperty> propertys, ISV isv)
        {
            // Base checks run first, and the three checks below append to the same result. Every
            // entry they add is a warning.
            PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);

            this.CheckTableName(metadata, propertys, checkResult);
            this.CheckPKField(metadata, propertys, checkResult);
            this.CheckFieldList(metadata, propertys, checkResult);

            return checkResult;
        }

        private void CheckTableName(AbstractBusinessMetadata metadata, List<ElementMetadata.ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string propertyName = "CollectionTableName";
            ElementProperty ele = null;
            // When the property list has no definition for this property, nothing is reported.
            if (!TryGetPropertyDefine(propertys, propertyName, out ele))
            {
                return;
            }

            // When the owning entity has a table name, the general message is replaced by one that
            // suggests a name, e.g. T_ENTRY gives T_ENTRY_DS.
            string message = string.Format(ResManager.LoadKDString("建议设置{0}，存储折扣明细", "002024030022819", SubSystemType.BOS), ele.Name.ToString());
            if (null != this.Entity && !string.IsNullOrWhiteSpace(this.Entity.TableName))
            {
                message = string.Format(ResManager.LoadKDString("建议设置{0}，存储折扣明细；参考命名{1}_DS", "002024030022820", SubSystemType.BOS), ele.Name.ToString(), this.Entity.TableName);
            }

            // Only a blank table name is reported, and any non-blank name passes as it is.
            if (string.IsNullOrWhiteSpace(this.CollectionTableName))
            {
                checkResult.Add(message, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), propertyName, ele.Name.ToString(),
                    PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        private void CheckPKField(AbstractBusinessMetadata metadata, List<ElementMetadata.ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            // Without a detail table there is no key to check.
            if (string.IsNullOrWhiteSpace(this.CollectionTableName))
            {
                return;
            }
            string propertyName = "CollectionPKFieldName";
            ElementProperty ele = null;
            if (!TryGetPropertyDefine(propertys, propertyName, out ele))
            {
                return;
            }

            string message = string.Format(ResManager.LoadKDString("必须设置{0}，建议采用FPKId", "002024030022821", SubSystemType.BOS), ele.Name.ToString());
            // A blank key name is reported only when a table name is present.
            if (string.IsNullOrWhiteSpace(this.CollectionPKFieldName))
            {
                checkResult.Add(message, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), propertyName, ele.Name.ToString(),
                    PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        private void CheckFieldList(AbstractBusinessMetadata metadata, List<ElementMetadata.ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            if (string.IsNullOrWhiteSpace(this.CollectionTableName))
            {
                return;
            }
            string propertyName = "FieldList";
            ElementProperty ele = null;
            if (!TryGetPropertyDefine(propertys, propertyName, out ele))
            {
                return;
            }

            // Null and empty lists are treated alike.
            if (this.FieldList == null || this.FieldList.Count == 0)
            {
                string message = string.Format(ResManager.LoadKDString("建议设置{0}，存储折扣明细信息", "002024030022822", SubSystemType.BOS), ele.Name.ToString());
                checkResult.Add(message, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), propertyName, ele.Name.ToString(),
                    PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
        #endregion
    }
}
