using System;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 序列号子单据体：单据体行下的序列号明细
    /// </summary>
    [Serializable]
    public class SNSubEntryEntity : SubEntryEntity
    {
        private SNInputSetting _snInputSet = new SNInputSetting();

        /// <summary>序列号录入设置：设置项（如 FSerialQty、FOrgId、FMaterialId）对应的字段标识</summary>
        [Kingdee.BOS.Orm.DataEntity.ComplexProperty]
        public SNInputSetting SNInputSet
        {
            get { return this._snInputSet; }
            set { this._snInputSet = value ?? new SNInputSetting(); }
        }
    }

    /// <summary>序列号录入设置</summary>
    [Serializable]
    [Kingdee.BOS.Orm.DataEntity.DataEntityType]
    public class SNInputSetting
    {
        private System.Collections.Generic.List<SNInputFieldMap> _fieldMaps = new System.Collections.Generic.List<SNInputFieldMap>();

        /// <summary>设置项与字段的对应</summary>
        [Kingdee.BOS.Orm.DataEntity.CollectionProperty]
        public System.Collections.Generic.List<SNInputFieldMap> FieldMaps
        {
            get { return this._fieldMaps; }
            set { this._fieldMaps = value ?? new System.Collections.Generic.List<SNInputFieldMap>(); }
        }
    }

    /// <summary>一个设置项（Key）对应的字段标识（Value）</summary>
    [Serializable]
    [Kingdee.BOS.Orm.DataEntity.DataEntityType]
    public class SNInputFieldMap
    {
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        public string Key { get; set; }

        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        public string Value { get; set; }
    }
}
