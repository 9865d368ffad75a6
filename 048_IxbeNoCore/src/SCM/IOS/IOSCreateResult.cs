namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 万能转换引擎生单结果
    /// </summary>
    public class IOSCreateResult
    {
        /// <summary>
        /// 生单成功且保存成功的单据
        /// </summary>
        public Kingdee.BOS.Core.DynamicForm.OperateResultCollection SucceedCollection = new Kingdee.BOS.Core.DynamicForm.OperateResultCollection();

        /// <summary>
        /// 生单成功但保存失败的单据
        /// </summary>
        public Kingdee.BOS.Core.DynamicForm.OperateResultCollection FailCollection = new Kingdee.BOS.Core.DynamicForm.OperateResultCollection();

        /// <summary>
        /// AR结算明细表
        /// </summary>
        public System.Collections.Generic.List<Kingdee.BOS.Orm.DataEntity.DynamicObject> ARSettlementList = new System.Collections.Generic.List<Kingdee.BOS.Orm.DataEntity.DynamicObject>();

        /// <summary>
        /// AP结算明细表
        /// </summary>
        public System.Collections.Generic.List<Kingdee.BOS.Orm.DataEntity.DynamicObject> APSettlementList = new System.Collections.Generic.List<Kingdee.BOS.Orm.DataEntity.DynamicObject>();

        /// <summary>
        /// AR结算明细ID集合
        /// </summary>
        public System.Collections.Generic.List<long> ARIdLists = new System.Collections.Generic.List<long>();

        /// <summary>
        /// AP结算明细ID集合
        /// </summary>
        public System.Collections.Generic.List<long> APIdLists = new System.Collections.Generic.List<long>();
    }
}
