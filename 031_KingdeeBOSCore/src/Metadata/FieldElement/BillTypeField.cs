/*
 * Describes a bill-type lookup field. It fixes the lookup target and the search and display
 * columns. It also adjusts function-control flags on each assignment, clearing some flags and
 * setting copy. Callers fill BillTypeInfo with candidate bill-type records, and the default-type
 * lookup and the two enum-list builders check or read that list. Records are taken in Number
 * order, and each is classified by its DocumentStatus and ForbidStatus letters through
 * BillTypeIsNormal or the looser BillTypeFilterIsNormal. At metadata load it adds a bill-link
 * validator for the field. At design time it warns when the lookup id differs from the fixed
 * bill-type id.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.FormValidationElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 单据类型字段
    /// </summary>
	[Serializable]
	public class BillTypeField : BaseDataField
	{
        /// <summary>
        /// Fixed lookup object id for bill types. It is the constructor's LookUpObjectID, the
        /// property's DefaultValue and the getter's return value, and CheckLookupObject compares
        /// against it ignoring case.
        /// </summary>
        const string BillTypeLookUpId = "4547107f-16c8-4a02-afe5-be6756ef1a00";

        /// <summary>
        /// Backing value for Editlen. Zero or a negative number is read back as 36.
        /// </summary>
        private int _editlen;

        /// <summary>
        /// Starting value for FunControl, stored as is. Only assignments through the FunControl
        /// setter go through the filter and must-include steps.
        /// </summary>
        private int _funControl = 61302;

        #region BillTypeField
        /// <summary>
        /// BillTypeField
        /// </summary>
        public BillTypeField()
            : this("")
        {
        }

        /// <summary>
        /// BillTypeField
        /// </summary>
        public BillTypeField(string key)
            : base(key)
        {
            // Element type, default condition and database type match the DefaultValue attributes
            // declared on those properties, and the lookup target is the fixed bill-type id.
            this.ElementType = 44;
            this.LookUpObjectID = BillTypeLookUpId; // 查找引用BillType
            this.ConditionType = "9";
            this.DefaultCondition = "105";
            this.DatabaseType = 167;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 默认过滤条件
        /// </summary>
        [System.ComponentModel.DefaultValue("105")]
        [SimpleProperty]
        public override string DefaultCondition
        {
            get
            {
                return base.DefaultCondition;
            }
            set
            {
                base.DefaultCondition = value;
            }
        }

        /// <summary>
        /// 字段类型
        /// </summary>
        [System.ComponentModel.DefaultValue(44)]
        [SimpleProperty]
        public override int ElementType
        {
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
        /// 数据库类型
        /// </summary>
        [System.ComponentModel.DefaultValue(167)]
        [SimpleProperty]
        public override int DatabaseType { get; set; }

        /// <summary>
        /// 编辑长度
        /// </summary>
        [SimpleProperty]
        public virtual int Editlen
        {
            get
            {
                // A value of zero or less, including the unset 0, is replaced with 36 and stored,
                // so the getter never returns less than 1.
                if (_editlen <= 0)
                {
                    _editlen = 36;
                }
                return _editlen;
            }
            set
            {
                _editlen = value;
            }
        }

        /// <summary>
        /// 查找条件类型
        /// </summary>
        [SimpleProperty]
        public override string ConditionType
        {
            get
            {
                return base.ConditionType;
            }
            set
            {
                base.ConditionType = value;
            }
        }

        /// <summary>
        /// 查询的引用对象
        /// </summary>
        [System.ComponentModel.DefaultValue(BillTypeLookUpId)]
        [SimpleProperty]
        public override string LookUpObjectID
        {
            // Returns the fixed bill-type id whatever was assigned. The setter still passes the
            // value to the base, but reads through this property never see it.
            get
            {
                return BillTypeLookUpId;
            }
            set
            {
                base.LookUpObjectID = value;
            }
        }
        /// <summary>
        /// 数据选取可用于查询的字段名称（引用对象）（即用户直接在输入框输入的字段）
        /// </summary>
        [System.ComponentModel.DefaultValue("FNUMBER")]
        [SimpleProperty]
        public override string SrcFindFieldName
        {
            // Like LookUpObjectID, the search column read here is always FNUMBER and the display
            // column below is always FNAME, whatever the setters store in the base.
            get
            {
                return "FNUMBER";
            }
            set
            {
                base.SrcFindFieldName = value;
            }
        }

        /// <summary>
        /// 数据选取可用于显示的字段名称（引用对象）（即数据选取窗口显示的字段）
        /// </summary>
        [System.ComponentModel.DefaultValue("FNAME")]
        [SimpleProperty]
        public override string SrcDisplayFieldName
        {
            get
            {
                return "FNAME";
            }
            set
            {
                base.SrcDisplayFieldName = value;
            }
        }
        
        /// <summary>
        /// 功能控制
        /// 需要过滤的功能控制
        ///		导出模板、交叉报表、批量修改
        /// 需要自动增加上的功能控制
        ///		复制
        /// </summary>
        [System.ComponentModel.DefaultValue(61302)]
        [SimpleProperty]
        public override int FunControl
        {  
            get
            {
                return _funControl;
            }

            // Clears the disallowed flags first and then forces the copy flag back on. After any
            // assignment, copy is set and the export-template, cross-report and bulk-edit flags
            // are cleared. The order matters: FilterFunControl also strips copy, so running it
            // last would leave copy off.
            set
            {
                _funControl = FilterFunControl(value);
                _funControl = MustIncludeFunControl(_funControl);
            }
        }

        /// <summary>
        /// 基类字段的默认功能控制
        /// </summary>
        protected override int DefaultFunControl
        {
            // Default function-control value given to the base class; it equals the initial
            // _funControl.
            get { return 61302; }
        }

        /// <summary>
        /// 过虑不能设置的功能控制
        /// </summary>
        protected override int FilterFunControl(int funControl)
        {
            // Each flag is subtracted only when all of its bits are present, which clears exactly
            // those bits without borrowing from other bits; a value lacking the flag passes
            // through unchanged. Copy is stripped here too and restored by MustIncludeFunControl.
            if ((funControl & Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE)
                funControl = funControl - Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
            if ((funControl & Field.FUNCONTROL_CROSS_REPORT) == Field.FUNCONTROL_CROSS_REPORT)
                funControl = funControl - Field.FUNCONTROL_CROSS_REPORT;
            if ((funControl & Field.FUNCONTROL_BULK_EDIT) == Field.FUNCONTROL_BULK_EDIT)
                funControl = funControl - Field.FUNCONTROL_BULK_EDIT;
            if ((funControl & Field.FUNCONTROL_COPY) == Field.FUNCONTROL_COPY)
                funControl = funControl - Field.FUNCONTROL_COPY;
            return funControl;
        }

        /// <summary>
        /// 必须设置的功能控制
        /// </summary>
        protected override int MustIncludeFunControl(int funControl)
        {
            // Adds the copy flag only when its bits are not already all present, so a value that
            // already has copy comes back unchanged.
            if ((funControl & Field.FUNCONTROL_COPY) != Field.FUNCONTROL_COPY)
                funControl = funControl + Field.FUNCONTROL_COPY;

            return funControl;
        }

        /// <summary>
        /// 单据类型的DynamicObject集合
        /// </summary>
        public List<DynamicObject> BillTypeInfo { get; set; }

        /// <summary>
        /// When true, BillTypeFilterIsNormal rejects any record whose ForbidStatus is B; such
        /// records otherwise pass the filter as valid.
        /// </summary>
        public bool IsFilterNotDisplayFobidTypes { get; set; }
        #endregion

        #region 方法
        /// <summary>
        /// 获取查询的SelectFields
        /// </summary>
        /// <param name="queryInfo">查询对象</param>
        /// <param name="entityTable">所属实体</param>
        /// <returns>SelectField集合</returns>
        internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            // Keeps only the first select field the base produces and makes it visible everywhere.
            // Any further base fields are dropped, and an empty base list gives an empty result.
            List<SelectField> fieldList = base.GetSelectFields(queryInfo, entityTable);

            List<SelectField> resultList = new List<SelectField>();
            if (fieldList.Count > 0)
            {
                SelectField readonlyField = fieldList[0];
                readonlyField.Visible = Enu_SelectFieldVisble.All;
                resultList.Add(readonlyField);
            }

            return resultList;
        }
        /// <summary>
        /// 获取默认单据类型
        /// </summary>
        /// <returns>根据《单据类型解决方案》获取当前默认的单据类型</returns>
        public DynamicObject GetDefaultBillTypeInfo()
        {
            // Uses the whole BillTypeInfo list as the candidate set.
            return GetDefaultBillTypeInfo(BillTypeInfo);
        }

        /// <summary>
        /// 获取单据类型默认值
        /// </summary>
        /// <param name="objs">进一步过滤单据类型集合</param>
        /// <returns></returns>
        public DynamicObject GetDefaultBillTypeInfo(List<DynamicObject> objs)
        {
            // A null BillTypeInfo gives null. An empty BillTypeInfo skips the loop, so the result
            // is also null. Otherwise the records in objs are scanned.
            if (BillTypeInfo == null)
                return null;

            DynamicObject firstOne = null, result = null;
            if (BillTypeInfo.Count > 0)
            {
                // Candidates are scanned in Number order. The first normal record is kept as a
                // fallback, and the scan stops at the first normal record whose IsDefault is true.
                // Example: 001 normal and not default, 002 not normal but default, 003 normal and
                // default gives 003; if 003 were not default, 001 would be returned.
                List<DynamicObject> list = objs.OrderBy(p => p["Number"]).ToList();

                foreach(DynamicObject obj in list)
                {
                    if (obj == null) continue;

                    bool isNormal = this.BillTypeIsNormal(obj);
                    if (isNormal)
                    {
                        if (firstOne == null)
                        {
                            firstOne = obj;
                        }

                        // Convert.ToBoolean takes a bool or a convertible value, and a null
                        // IsDefault converts to false.
                        bool isDefault = Convert.ToBoolean(obj["IsDefault"]);
                        if (isDefault)
                        {
                            result = obj;
                            break;
                        }
                    }
                }
            }

            // No normal default was found, so fall back to the first normal record, or null when
            // no record was normal.
            if (result == null)
            {
                result = firstOne;
            }

            return result;
        }
        /// <summary>
        /// 构建单据类型枚举项
        /// </summary>
        public List<EnumItem> BuildEnumList(bool includeAll = true)
        {
            // Returns an empty list when BillTypeInfo is null. Otherwise every non-null record
            // becomes an item in Number order; records that are not normal are kept but marked
            // Invalid rather than dropped.
            List<EnumItem> result = new List<EnumItem>();
            if (BillTypeInfo == null)
                return result;

            foreach (var obj in BillTypeInfo.OrderBy(p => p["Number"]).ToArray())
            {
                if (obj == null) continue;

                bool isNormal = this.BillTypeIsNormal(obj);

                EnumItem it = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                // Id is read as a string and used as both the item value and the enum id; a
                // non-string Id becomes null through the as-cast. Name must be a LocaleValue to
                // give a caption.
                it.Value = obj["Id"] as string;
                it.EnumId = it.Value;
                it.Caption = obj["Name"] as LocaleValue;
                it.Invalid = !isNormal;
                result.Add(it);
            }
            return result;
        }

        /// <summary>
        /// 构建单据类型枚举项
        /// </summary>
        public List<EnumItem> BuildFilterEnumList()
        {
            // Same shape as BuildEnumList, but validity comes from the looser
            // BillTypeFilterIsNormal. Filter lists can therefore show as valid some records that
            // the editor list marks invalid.
            List<EnumItem> result = new List<EnumItem>();
            if (BillTypeInfo == null)
                return result;

            foreach (var obj in BillTypeInfo.OrderBy(p => p["Number"]).ToArray())
            {
                if (obj == null) continue;

                bool isFilterNormal = this.BillTypeFilterIsNormal(obj);

                EnumItem it = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                it.Value = obj["Id"] as string;
                it.EnumId = it.Value;
                it.Caption = obj["Name"] as LocaleValue;
                it.Invalid = !isFilterNormal;
                result.Add(it);
            }
            return result;
        }

        /// <summary>
        /// 单据类型是否正常
        /// </summary>
        /// <param name="billType">单据类型</param>
        /// <returns>不禁用且使用状态是已审核</returns> 
        public bool BillTypeIsNormal(DynamicObject billType)
        {
            // Both status strings must be non-blank. The comparison ignores case, and only
            // DocumentStatus C with ForbidStatus A counts as normal. Example: "c" with "a" gives
            // true; "C" with "B" gives false.
            if (billType == null)
                return false;
            var documentStatus = billType["DocumentStatus"] as string;
            var forbidStatus = billType["ForbidStatus"] as string;
            if (string.IsNullOrWhiteSpace(documentStatus) || string.IsNullOrWhiteSpace(forbidStatus))
            {
                return false;
            }
            else
            {
                if (documentStatus.ToUpperInvariant() == "C" && forbidStatus.ToUpperInvariant() == "A")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 单据类型是否正常
        /// </summary>
        /// <param name="billType">单据类型</param>
        /// <returns>不禁用且使用状态是已审核</returns> 
        public bool BillTypeFilterIsNormal(DynamicObject billType)
        {
            // Reads the same two statuses as BillTypeIsNormal but accepts more. After rejecting
            // blanks and DocumentStatus A or Z, it accepts C with A, any DocumentStatus D or B, or
            // any ForbidStatus B. Example: "d" with "X" is valid, while "C" with "X" is not.
            if (billType == null)
                return false;
            var documentStatus = billType["DocumentStatus"] as string;
            var forbidStatus = billType["ForbidStatus"] as string;
            if (string.IsNullOrWhiteSpace(documentStatus) || string.IsNullOrWhiteSpace(forbidStatus))
            {
                return false;
            }
            else
            {
                documentStatus = documentStatus.ToUpperInvariant();
                forbidStatus = forbidStatus.ToUpperInvariant();

                // 默认单据类型过滤条件中，单据状态为暂存、无启用状态的单据类型不显示在选项列表中
                if (documentStatus == "A" || documentStatus == "Z")
                    return false;

                if ((documentStatus == "C" && forbidStatus == "A") || documentStatus == "D" || forbidStatus == "B" || documentStatus == "B")
                {
                    // ForbidStatus B passes the condition above but is rejected here when
                    // IsFilterNotDisplayFobidTypes is set. Example: D with B returns true normally
                    // and false with the flag on.
                    if (IsFilterNotDisplayFobidTypes && forbidStatus == "B")
                        return false;
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 元数据验证
        /// <summary>
        /// 生成元数据的验证对象
        /// 元数据由平台加载完成后会调用该方法生成验证对象
        /// 实现类可以重写该方法返回自定义Validator,但必须保证Validator
        /// 在构造时不依赖于元数据配置的属性
        /// </summary>
        /// <returns>验证对象列表</returns>
        public override List<AbstractValidator> GetValidators()
        {
            // Adds one BillLinkValidation validator after the base validators, bound to this
            // field's key and its owning entity's key. this.Entity must be set when this runs.
            List<AbstractValidator> list = base.GetValidators();
            BillLinkValidation validation = new BillLinkValidation() { FieldKey = this.Key };
            AbstractValidator validator = validation.CreateValidator();
            validator.EntityKey = this.Entity.Key;
            list.Add(validator);
            return list;
        }
        #endregion

        #region 设计时元数据获取失败补偿
        /// <summary>
        /// 设计时控件获取元数据属性属性失败时会调用该方法补偿修改属性值
        /// 设计时检查不同于平台检查，只针对配置结果做修正提示
        /// 方法实现需要有一定的原子性，修正内存属性值，触发设计时检查错误
        /// </summary>
        /// <param name="metadata">设计时检查对应的元数据对象</param>
        /// <param name="currentLocaleId">检查所用区域Id</param>
        /// <param name="propertys">配置属性集合</param>
        /// <param name="isv">ISV信息</param>
        /// <returns>检查结果</returns>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Returns the base result unchanged.
            PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
            return checkResult;
        }

        /// <summary>
        /// 验证查找引用
        /// </summary>
        /// <param name="metadata">元数据对象</param>
        /// <param name="propertys">元素属性集合</param>
        /// <param name="checkResult">检查结果</param>
        protected override void CheckLookupObject(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            const String propertyKey = "LookUpObjectID";

            ElementProperty property = null;
            // If the property set has no LookUpObjectID definition, there is nothing to report
            // against, so the check ends silently.
            if (!TryGetPropertyDefine(propertys, propertyKey, out property))
                return;

            // A mismatch, compared ignoring case, is recorded as a warning rather than an error.
            // The localized message names the property.
            if (!StringUtils.EqualsIgnoreCase(BillTypeLookUpId, this.LookUpObjectID))
            {
                string message = String.Format(ResManager.LoadKDString("{0}，必须指向到单据类型", "002024030022812", SubSystemType.BOS), property.Name.ToString());
                checkResult.Add(message, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), propertyKey, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
        #endregion

    }
}
