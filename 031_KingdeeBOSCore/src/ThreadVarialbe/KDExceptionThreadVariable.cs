namespace Kingdee.BOS.Core.ThreadVarialbe
{
    /// <summary>
    /// 异常记录导出线程变量
    /// </summary>
    public class KDExceptionThreadVariable : AbstractThreadVariableEntity
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="isMultiOrg"></param>
        public KDExceptionThreadVariable(bool isMultiOrg)
        {
            // The constructor argument is stored as IsKDExceptionDatabase; nothing else is set
            // here.
            this.IsKDExceptionDatabase = isMultiOrg;
        }

        /// <summary>
        /// 多组织
        /// </summary>
        public bool IsKDExceptionDatabase { get; set; }
    }
}
