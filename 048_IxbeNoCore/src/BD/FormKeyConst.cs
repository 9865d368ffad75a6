namespace IxbeNo.Core.BD
{
    /// <summary>
    /// Form identifiers passed to the platform when opening or loading forms. The values are
    /// matched exactly, case included, so "BD_Customer" and "BD_UNIT" must keep their own casing.
    /// </summary>
    public class FormKeyConst 
    {
        /// <summary>
        /// 付款条件
        /// </summary>
        public const string BD_PAYMENTCONDITION = "BD_PaymentCondition";
        /// <summary>
        /// 付款条件组合
        /// </summary>
        public const string BD_PAYSETCONDITION = "BD_PaySetCondition";
        /// <summary>
        /// 记录条件设置的相关信息
        /// </summary>
        public const string BD_SETCONDITIONBASE = "BD_SetConditionBase";
        /// <summary>
        /// 收款条件组合
        /// </summary>
        public const string BD_RECSETCONDITION = "BD_RecSetCondition";
        /// <summary>
        /// 收款条件
        /// </summary>
        public const string BD_RECCONDITION = "BD_RecCondition";
        /// <summary>
        /// 计量单位
        /// </summary>
        public const string BD_UNIT = "BD_UNIT";
        /// <summary>
        /// 物料
        /// </summary>
        public const string BD_MATERIAL = "BD_MATERIAL";
        /// <summary>
        /// Bom清单
        /// </summary>
        public const string ENG_BOM = "ENG_BOM";
        /// <summary>
        /// 客户联络表单
        /// </summary>
        public const string BD_CUSTOMER = "BD_Customer";
        /// <summary>
        /// 供应商表单
        /// </summary>
        public const string BD_SUPPLIER = "BD_Supplier";
        /// <summary>
        /// 部门
        /// </summary>
        public const string BD_Department = "BD_Department";
        /// <summary>
        /// 批号主档
        /// </summary>
        public const string BD_BatchMainFile = "BD_BatchMainFile";
        /// <summary>
        /// 员工
        /// </summary>
        public const string BD_Empinfo = "BD_Empinfo";
        /// <summary>
        /// 银行账户
        /// </summary>
        public const string CN_BANKACNT = "CN_BANKACNT";
        /// <summary>
        /// 快速分录
        /// </summary>
        public const string GL_AccountDistribute = "GL_ACCOUNTDISTRIBUTE";
        /// <summary>
        /// 科目
        /// </summary>
        public const string BD_ACCOUNT = "BD_Account";
    }
}
