/*
 * Turns a base-data reference field on a bill row into the FNumber of the record it points to, for
 * use as one segment of a generated code. The constructor works out which form the field refers to
 * and caches that form's FNumber field. FillItemValue reads the referenced object from the row and
 * then reads the number from that object. FormatOriValue turns a blank number into an empty
 * segment.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Contracts;
using System;
using System.Data;

namespace IxbeNo.SCM.App.Core.RuleCode.CodeItem
{
    class BaseDataCodeItem : BillFieldCodeItem
    {
        /// <summary>
        /// Form id whose metadata supplies srcValueField; the constructor may replace the value
        /// that was passed in.
        /// </summary>
        protected String _sourceTypeId = "";

        //调用资料单据的字段编码Field对象
        protected Field srcValueField = null;

        protected BaseDataCodeItem()
            : base("")
        {
        }

        public BaseDataCodeItem(Context ctx, String billFieldKey,
            String sourceTypeId, BusinessInfo billInfo)
            : base(billFieldKey)
        {
            _sourceTypeId = sourceTypeId;
            // The argument is upper-cased before the comparison, so "bd_operator" also triggers
            // the lookup. When the bill field is not a BaseDataField, the id that was passed in is
            // kept.
            if (this._sourceTypeId.ToUpper().Equals("BD_OPERATOR"))
            {
                //单据字段的资料类型为人员时，取该字段实际引用的资料类型
                BaseDataField dField = billInfo.GetField(billFieldKey) as BaseDataField;
                if (null != dField)
                {
                    this._sourceTypeId = dField.LookUpObject.FormId;
                }
            }

            this.Context = ctx;

            IMetaDataService svc = ServiceHelper.GetService<IMetaDataService>();
            //获取授权资料类型元数据对象
            FormMetadata fMeta = svc.Load(Context, this._sourceTypeId, true)
                as FormMetadata;
            //获取编码字段
            if (null != fMeta)
            {
                // If the metadata does not load, srcValueField stays null and FillItemValue then
                // reports no value for every row.
                Field srcValueField = fMeta.BusinessInfo.GetField("FNumber");
                this.srcValueField = srcValueField;
            }
        }

        public override bool FillItemValue(ExtendedDataEntity rowData)
        {
            bool hasItemValue = false;

            //获取关联字段
            BaseDataField bdField = this.BillInfo.GetField(this.BillFieldKey) as BaseDataField;
            // The as-cast also gives null for a field that exists but is not a base-data field, so
            // such a field is treated like a missing one.
            if (null == bdField)
            {
                //如果关联字段不存在
                this.haveItem = false;
                this.oriValue = null;
                BillFieldKey = "";

                return hasItemValue;
            }

            //获取字段内容
            oriValue = CommonService.GetFieldValueFromEntity(bdField, rowData.DataEntity) as DynamicObject;
            if (null != oriValue && null != srcValueField)
            {
                oriValue = srcValueField.DynamicProperty.GetValue(oriValue as DynamicObject);
                // A number that is null or only whitespace is still kept in oriValue, but false is
                // returned.
                if (null != oriValue && !String.IsNullOrWhiteSpace(oriValue.ToString()))
                {
                    hasItemValue = true;
                }
            }
            else
            {
                oriValue = null;
            }

            return hasItemValue;
        }

        protected override String FormatOriValue()
        {
            // A blank value returns an empty segment directly and does not go through the base
            // formatting.
            if (null == oriValue || String.IsNullOrWhiteSpace(oriValue.ToString()))
            {
                return "";
            }

            return base.FormatOriValue();
        }
    }
}
