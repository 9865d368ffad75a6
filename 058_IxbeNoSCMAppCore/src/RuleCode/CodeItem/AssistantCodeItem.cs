/*
 * Produces the code-rule segment for a bill field that refers to assistant data. The constructor
 * loads the assistant-data selection form metadata and keeps its FNumber field. FillItemValue then
 * uses that field to read the numbers of the chosen items. Multi-select fields are joined into one
 * text here; every other field type is handled by the single base-data logic inherited from
 * BaseDataCodeItem.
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
using System.Text;

namespace IxbeNo.SCM.App.Core.RuleCode.CodeItem
{
    class AssistantCodeItem : BaseDataCodeItem
    {
        /// <summary>
        /// This chains to the protected parameterless base constructor, so the BD_OPERATOR
        /// remapping of the other constructor never runs. The source type is stored, but the
        /// metadata loaded is always the fixed assistant-data selection form.
        /// </summary>
        public AssistantCodeItem(Context ctx, String billFieldKey, String sourceTypeId)
        {
            this.BillFieldKey = billFieldKey;
            this._sourceTypeId = sourceTypeId;
            this.Context = ctx;

            IMetaDataService svc = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata fMeta = svc.Load(Context, "BOS_ASSISTANTDATA_SELECT", true)
                as FormMetadata;
            //获取编码字段
            this.srcValueField = fMeta.BusinessInfo.GetField("FNumber");
        }

        public override bool FillItemValue(ExtendedDataEntity rowData)
        {
            bool hasItemValue = false;

            //获取关联字段
            Field bField = this.BillInfo.GetField(this.BillFieldKey);
            // A key that no longer resolves on the bill switches the item off: haveItem is
            // cleared, BillFieldKey is emptied and false is returned, so the segment carries no
            // value.
            if (null == bField)
            {
                //如果关联字段不存在
                this.haveItem = false;
                this.oriValue = null;
                BillFieldKey = "";

                return hasItemValue;
            }
            if (bField is MulAssistantField)
            {//多选辅助属性

                //获取字段内容
                oriValue = CommonService.GetFieldValueFromEntity(bField, rowData.DataEntity) as DynamicObjectCollection;
                if (null != oriValue && null != srcValueField)
                {
                    StringBuilder fn = new StringBuilder();
                    // Each selected row holds the chosen item under FMulAssistant, and null rows
                    // or items are skipped. Each number is prefixed with ';', so items numbered 01
                    // and 02 leave ";01;02" in the builder, and the substring from index 1 gives
                    // "01;02".
                    foreach (DynamicObject mulRow in oriValue as DynamicObjectCollection)
                    {
                        if (null != mulRow)
                        {
                            DynamicObject assisObj = mulRow["FMulAssistant"] as DynamicObject;
                            if (null != assisObj)
                            {
                                fn.AppendFormat(";{0}", srcValueField.DynamicProperty.GetValue(assisObj));
                            }
                        }
                    }

                    //去掉第一个;
                    if (fn.Length > 0)
                    {
                        oriValue = fn.ToString(1, fn.Length - 1);
                        hasItemValue = true;
                    }
                    else
                    {
                        // When every row was skipped the builder stays empty, so the value is
                        // cleared and false is returned.
                        oriValue = null;
                    }
                }
                else
                {
                    oriValue = null;
                }
            }
            else
            {
                return base.FillItemValue(rowData);
            }

            return hasItemValue;
        }
    }
}
