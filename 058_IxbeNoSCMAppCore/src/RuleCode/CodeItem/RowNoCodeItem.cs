/*
 * Uses the raw value of a property on the entry row as one segment of a lot number.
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

namespace IxbeNo.SCM.App.Core.RuleCode.CodeItem
{
    class RowNoCodeItem : BillFieldCodeItem
    {
        protected string billFieldKey;
        public RowNoCodeItem(string blFieldKey) : base(blFieldKey)
        {
            billFieldKey = blFieldKey;
        }
        /// <summary>
        /// 从分录行 获取字段的值作为 形成批次号的一部分。
        /// </summary>
        /// <param name="rowData"></param>
        /// <returns></returns>
        public override bool FillItemValue(ExtendedDataEntity rowData)
        {
            bool result = false;
            // The entity property name is the field key with its one leading F character removed.
            string fldKey = billFieldKey.StartsWith("F", StringComparison.OrdinalIgnoreCase) ? billFieldKey.Substring(1) : billFieldKey;//去掉字段开始的F 
            // Any exception while the property is read, such as an unknown property name, is
            // swallowed and reported as no value.
            try
            { 
                var tmpValue = rowData.DataEntity[fldKey];
                // A null property value leaves oriValue as it was and returns false; otherwise the
                // value's string form is stored.
                if (null != tmpValue)
                {
                    oriValue = tmpValue.ToString() ;
                    if (null != oriValue)
                    {
                        result = true;
                    }
                }
                return result;
            }
            catch
            {
                return result;
            }
         }

    }
}
