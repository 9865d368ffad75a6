/*
 * Parameters for a multi-unit conversion service: ActionId 3 and a string slot for temporary
 * conversion data. Both constructors run init after any base construction, so strMulUnitConvert
 * starts empty and ActionId starts at 3, whatever baseService held.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 多单位转换业务的业务参数设置
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class MulUnitConvertBusinessServiceMeta : FormBusinessService
    {
        public MulUnitConvertBusinessServiceMeta()
        {
            this.init();
        }

        public MulUnitConvertBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
            this.init();
        }

        private void init()
        {
            // Set explicitly because a DefaultValue attribute does not assign the property;
            // without this line the string would start as null.
            this.strMulUnitConvert = "";
            this.ActionId = 3L;
        }

        /// <summary>
        /// 多单位转换业务中保存的临时数据
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string strMulUnitConvert { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(3)]
        public override long ActionId
        {
            get { return base.ActionId; }
            set { base.ActionId = value; }
        }
    }
}
