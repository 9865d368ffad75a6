/*
 * Serial-number sub-entry whose input settings always start as an object with an empty field map
 * list. Its setter repairs a null set or a null list.
 */
using System;
using Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 序列号子单据体：单据体行下的序列号明细
    /// </summary>
    [Serializable]
    public class SNSubEntryEntity : SubEntryEntity
    {
        private SerialInputSet _snInputSet = NewInputSet();

        /// <summary>序列号录入设置（序列号录入控件数据包）：设置项（如 FSerialQty、FOrgId、FMaterialId）对应的字段标识等；FieldMaps is never null here</summary>
        [Kingdee.BOS.Orm.DataEntity.ComplexProperty]
        public SerialInputSet SNInputSet
        {
            get { return this._snInputSet; }
            set
            {
                // Assigning null yields a fresh set; an assigned set whose FieldMaps is null gets
                // an empty list put on that same object.
                this._snInputSet = value ?? NewInputSet();
                if (this._snInputSet.FieldMaps == null)
                {
                    this._snInputSet.FieldMaps = new System.Collections.Generic.List<SerialInputFieldStruct>();
                }
            }
        }

        private static SerialInputSet NewInputSet()
        {
            return new SerialInputSet { FieldMaps = new System.Collections.Generic.List<SerialInputFieldStruct>() };
        }
    }
}
