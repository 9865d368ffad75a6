namespace IxbeNo.Core.BD
{
    /// <summary>
    /// 操作员自动生成至用户参数
    /// </summary>
    public class OperatorUserParamArgs
    {
        /// <summary>
        /// 是否自动生成操作员
        /// </summary>
        public bool IsAutoBuildOperator { get; set; }

        /// <summary>
        /// 是否使用职员编码生成操作员编码
        /// </summary>
        public bool IsBuildOperatorByEmpNumber { get; set; }

        /// <summary>
        /// 是否更新操作员的名称编码
        /// </summary>
        public bool IsUpdateOperatorNameOrNumberByEmp { get; set; } 
    }
}
