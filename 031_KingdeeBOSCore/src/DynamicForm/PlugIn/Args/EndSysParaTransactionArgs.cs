/*
 * Carries a system parameter object id with its organization, account book and accounting policy
 * ids into the end-transaction event. Every value is fixed at construction.
 */
using Kingdee.BOS.Orm.DataEntity;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{

    /// <summary>
    /// 系统参数结束事务事件参数
    /// </summary>
    public class EndSysParaTransactionArgs : EndOperationTransactionArgs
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
        /// Values are assigned by parameter name. orgId, acctBookId and acctPolicyId are all long,
        /// so a caller that passes them in the wrong order still compiles.
        /// </summary>
        public EndSysParaTransactionArgs(DynamicObject[] dataEntitys, string parameterObjId, long orgId, long acctBookId, long acctPolicyId)
            : base(dataEntitys)
        {
            this.ParameterObjId = parameterObjId;
            this.AcctBookId = acctBookId;
            this.OrgId = orgId;
            this.AcctPolicyId = acctPolicyId;
        }
    }
}
