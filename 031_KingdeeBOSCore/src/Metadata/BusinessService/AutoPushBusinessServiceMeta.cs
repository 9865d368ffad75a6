/*
 * Extends a form business service with push settings: source and target form ids, a conversion
 * rule key, and flags for third-party push, saving as a draft on failure, and a notice on success.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    [Serializable]
    [DataEntityType]
    public class AutoPushBusinessServiceMeta : FormBusinessService
    {
        public AutoPushBusinessServiceMeta() : base()
        {
            // DefaultValue attributes do not assign values at run time, so the flags start from
            // the bool default false; this line only makes that explicit for ThirdBillPush.
            this.ThirdBillPush = false;
        }

        /// <summary>
        /// Nothing here sets ThirdBillPush or the other added properties, so they keep C# defaults:
        /// false for the flags and null for the ids and the rule key.
        /// </summary>
        public AutoPushBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        {
        }

        /// <summary>
        /// 是否由第三方来推式
        /// </summary>
        [DefaultValue(false)]
        public bool ThirdBillPush
        {
            get;
            set;
        }
        /// <summary>
        /// 下推的源单类型
        /// </summary>
        [SimpleProperty()]
        public string RealSourceFormId
        {
            get;
            set;
        }
        /// <summary>
        /// 下推的目标单类型
        /// </summary>
        [SimpleProperty()]
        public string TargetFormId
        {
            get;
            set;
        }
        /// <summary>
        /// 下推的转换规则
        /// </summary>
        [SimpleProperty()]
        public string ConvertRuleKey
        {
            get;
            set;
        }
        /// <summary>
        ///保存失败时保存为草稿
        /// </summary>
        [SimpleProperty()]
        [DefaultValue(false)]
        public bool IsDraftWhenSaveFail
        {
            get;
            set;
        }
        /// <summary>
        ///成功时提示
        /// </summary>
        [SimpleProperty()]
        [DefaultValue(false)]
        public bool IsTipWhenOpSuccess
        {
            get;
            set;
        }

    }
}
