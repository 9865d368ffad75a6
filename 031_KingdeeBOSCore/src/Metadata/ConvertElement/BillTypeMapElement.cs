/*
 * Maps one source bill type to one target bill type as a serializable data entity. Only the two id
 * properties carry SimpleProperty, while BillTypeKey is a read-only view of the target id.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;


namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    [Serializable, DataEntityType]
    public class BillTypeMapElement : Element
    {

        public const string CONST_All = "(All)";

        public const string CONST_None = "(None)";

        public BillTypeMapElement() : base()
        {
        }

        public BillTypeMapElement(string key) : base(key)
        {

        }

        [SimpleProperty]
        public string TargetBillTypeId { get; set; }

        [SimpleProperty]
        public string SourceBillTypeId { get; set; }

        /// <summary>映射到的目标单单据类型（同TargetBillTypeId）</summary>
        public string BillTypeKey
        {
            // Has no setter, so change TargetBillTypeId to change this value.
            get { return this.TargetBillTypeId; }
        }
     
    }
}
