/*
 * Defines a base-data field for business flows. The constructor fixes its element type at 56, its
 * default value as computed by the GetBusinessFlow function, and its edit length at 36. Copy
 * permission is removed from its default permissions, and the metadata check warns when the lookup
 * object is not the fixed business-flow id.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class BusinessFlowField : BaseDataField
    {
        #region Fields

        /// <summary>
        /// Compared case-insensitively with LookUpObjectID during checking.
        /// </summary>
        private const string BFLookUpId = "b189e718-fedb-490f-97dd-0bedbba1729a";

        private Int32 _editlen;

        #endregion
        #region Constructor

        public BusinessFlowField()
            : this("")
        {
        }

        public BusinessFlowField(string key)
            : base(key)
        {
            this.ElementType = 56;
            // The parameter is the four-character text "null", not a null reference.
            this.DefValue = new FunctionDefaultValue
            {
                FunctionId = 18L,
                FunctionName = "GetBusinessFlow",
                Parameter = "null"
            };
            // Matches the DefaultValue attribute on Editlen.
            this._editlen = 36;
        }

        #endregion
        #region Properties
        /// <summary>
        /// 元数据类型
        /// </summary>
        [SimpleProperty, System.ComponentModel.DefaultValue(56)]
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
        /// 初始长度. 简易属性
        /// </summary>
        /// <value>The editlen.</value>
        [SimpleProperty, System.ComponentModel.DefaultValue(36)]
        public virtual int Editlen
        {
            get
            {
                // A zero or negative length is stored back as 36 on read, so setting 0 and then
                // reading gives 36.
                if (this._editlen <= 0)
                {
                    this._editlen = 36;
                }
                return this._editlen;
            }
            set
            {
                this._editlen = value;
            }
        }

        /// <summary>
        /// 设置默认的权限功能点
        /// 不可复制
        /// </summary>
        /// <value>The default fun control.</value>
        protected override int DefaultFunControl
        {
            get
            {
                int num = base.DefaultFunControl;
                // Clears the copy bit only when it is set; an unconditional subtraction would
                // alter unrelated bits when the flag is absent.
                if ((num & Field.FUNCONTROL_COPY) == Field.FUNCONTROL_COPY)
                {
                    num -= Field.FUNCONTROL_COPY;
                }
                return num;
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// 获取表单查询界面
        /// </summary>
        public override Kingdee.BOS.Core.DynamicForm.DynamicFormShowParameter GetLookUpListParameter(Core.DynamicForm.IDynamicFormModel model, DynamicObject activeRow)
        {
            // Adds no behaviour over the base lookup form.
            return base.GetLookUpListParameter(model, activeRow);
        }

        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Only the base checks run here; the lookup-object rule comes through the
            // CheckLookupObject override.
            PropertyCheckResult result = base.Check(metadata, currentLocaleId, propertys, isv);
            return result;
        }

        protected override void CheckLookupObject(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string lookupObjectID = "LookUpObjectID";
            ElementProperty elementProperty = null;
            // Skips the check when the supplied property definitions lack LookUpObjectID.
            if (!this.TryGetPropertyDefine(propertys, lookupObjectID, out elementProperty)) return;
            if (!StringUtils.EqualsIgnoreCase(BFLookUpId, this.LookUpObjectID))
            {
                string error = string.Format(ResManager.LoadKDString("{0}，必须指向到业务流程", "002024030022813", SubSystemType.BOS), elementProperty.Name.ToString());
                // The mismatch is reported as a warning, not an error, and the property's display
                // name appears in both the message and the row.
                checkResult.Add(error, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), lookupObjectID, elementProperty.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
        #endregion
    }
}
