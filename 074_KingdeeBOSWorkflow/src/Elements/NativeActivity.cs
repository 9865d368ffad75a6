using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Enums;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 普通活动节点：Activity的基本实现，属性直接保存在节点上
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class NativeActivity : Activity
    {
        public override int ActivityId { get; set; }
        public override LocaleValue DisplayName { get; set; }
        public override LocaleValue Description { get; set; }
        public override VariableCollection Variables { get; set; }
        public override ActionEventCollection ActionEvents { get; set; }
        public override RuleExpression PreCondition { get; set; }
        public override RuleExpression PostCondition { get; set; }
        public override ActivityInModel InModel { get; set; }
        public override MixObjectWrapper PreActivitiesAdd { get; set; }
        public override MixObjectWrapper PreActivitiesDelete { get; set; }
        public override ActivityOutModel OutModel { get; set; }
        public override MixObjectWrapper FollowActivitiesAdd { get; set; }
        public override MixObjectWrapper FollowActivitiesDelete { get; set; }
    }
}
