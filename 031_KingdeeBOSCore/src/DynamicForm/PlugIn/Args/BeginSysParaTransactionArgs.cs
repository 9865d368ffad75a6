using Kingdee.BOS.Orm.DataEntity;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{

    /// <summary>
    /// 系统参数开始事务事件参数
    /// </summary>
    public class BeginSysParaTransactionArgs : BeginOperationTransactionArgs
    {
        /// <summary>
        /// 参数对象Id
        /// </summary>
        public string ParameterObjId { get; private set; }

        /// <summary>
        /// 组织Id
        /// </summary>
        public long OrgId { get; private set; }

        /// <summary>
        /// 账薄Id
        /// </summary>
        public long AcctBookId { get; private set; }

        /// <summary>
        /// 财务会计核算体系Id
        /// </summary>
        public long AcctPolicyId { get; private set; }

        /// <summary>
        /// System parameter context for the start of a transaction. The parameter object,
        /// organisation, account book and accounting policy are fixed once built.
        /// </summary>
        public BeginSysParaTransactionArgs(DynamicObject[] dataEntitys, string parameterObjId, long orgId, long acctBookId, long acctPolicyId)
            : base(dataEntitys)
        {
            this.ParameterObjId = parameterObjId;
            this.AcctBookId = acctBookId;
            this.OrgId = orgId;
            this.AcctPolicyId = acctPolicyId;
        } // method end
    } // class end
} // namespace end
