/*
 * Form metadata whose model type always reads 900; clones made through CreateNewInstance keep this
 * type.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata
{
    [Serializable]
    [DataEntityType]
    public class EasyReportFormMetaData : FormMetadata 
    {
        public EasyReportFormMetaData() { }

        /// <summary>
        /// 元数据建模类型始终是Easy报表的建模类型
        /// </summary>
        public override int ModelTypeId
        {
            get
            {
                // Fixed value. The setter still writes the base property, but this getter never
                // reads it back.
                return 900;
            }
            set
            {
                base.ModelTypeId = value;
            }
        }
        protected override FormMetadata CreateNewInstance()
        {
            return new EasyReportFormMetaData();
        }
    }
}
