/*
 * Supplies a code segment whose raw value comes from a named field of the bill row. When that
 * field has no value, the segment is written as a run of the replacement character instead of the
 * formatted field value.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Core.RuleCode;

namespace IxbeNo.SCM.App.Core.RuleCode.CodeItem
{
    /// <summary>
    /// 引用注册的编码单据字段元素
    /// </summary>
    internal class BillFieldCodeItem : CommonCodeItem
    {
        private string _billFieldKey;

        public string BillFieldKey
        {
            get { return _billFieldKey; }
            set { _billFieldKey = value; }
        }

        public BillFieldCodeItem(string billFieldKey)
        {
            _billFieldKey = billFieldKey;
        }

        /// <summary>
        /// Returns true only when the key is non-blank, the field exists in BillInfo and the row's
        /// value is not null; the same result is stored in haveItem for use by FormatOriValue.
        /// </summary>
        public override bool FillItemValue(ExtendedDataEntity rowData)
        {
            bool blnRet = false;
            if (!string.IsNullOrWhiteSpace( _billFieldKey ))
            {
                var field = this.BillInfo.GetField(_billFieldKey);
                if (field != null)
                {
                    oriValue = CommonService.GetFieldValueFromEntity(field, rowData.DataEntity);
                    if (oriValue != null)
                    {
                        blnRet = true;
                    }
                }
            }
            this.haveItem = blnRet;
            return blnRet;
        }

        /// <summary>
        /// Without a value, the result is ReChar repeated Length times: for example, '*' with
        /// length 3 gives "***", and a ReChar of '\0' gives an empty string. Otherwise the normal
        /// case, cut and pad formatting applies.
        /// </summary>
        protected override string FormatOriValue()
        {
            string value = "";
            if (!this.haveItem)
            {
                if (ReChar != '\0')
                {
                    value = new string(ReChar, Length);
                }
                return value;
            }
            return base.FormatOriValue();
        }

    }

   
}
