/*
 * Pairs custom bill fields with their keys: one pair feeds the quota-table grouping key, the other
 * the order-generation grouping key.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace IxbeNo.Core.SCM.PUR
{
    public class QuotaCustomFields
    {
        public string QuotaFieldKey; //配额表数据包分组的键包含的单据自定义字段key

        public Field QuotaField;     //配额表数据包分组的键包含的单据自定义字段

        public string POFieldKey;   //生成订单分组的键包含的单据自定义字段key 

        public Field POField;       //生成订单分组的键包含的单据自定义字段
    }
}
