using System.Collections.Generic;

namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 脚本解析和执行的入口
    /// </summary>
    public interface IExpressionEvaluator
    {
        /// <summary>
        /// 初始化脚本执行引擎
        /// </summary>
        /// <param name="config">脚本配置信息</param>
        void InitializeEvaluator(EvaluatorConfig config);

        /// <summary>
        /// 运行脚本
        /// </summary>
        /// <param name="expression">脚本</param>
        /// <param name="context"></param>
        /// <returns></returns>
        object Run(Expression expression, ExpressionContext context);

        /// <summary>
        /// 检查脚本语法正确性
        /// </summary>
        /// <param name="expression">脚本</param>
        /// <param name="errorMessage">错误信息</param>
        /// <returns></returns>
        bool CheckGrammer(Expression expression, out string errorMessage);

        /// <summary>
        /// Same check as the bool overload, but the syntax error comes back as a
        /// KDSyntaxErrorException value, for callers that need its details rather than a message
        /// string.
        /// </summary>
        KDSyntaxErrorException CheckGrammer(Expression expression);

        /// <summary>
        /// 得到脚本中关注的符号列表
        /// </summary>
        /// <param name="expression">脚本</param>
        /// <returns></returns>
        string[] GetNameExpression(Expression expression);

        /// <summary>
        /// 获取脚本中用到的函数列表
        /// key: 变量名
        /// Value: SourceCodeIndex 表示该变量在源代码中出现的位置（单位：Token索引）
        /// </summary>
        /// <param name="script">脚本</param>
        /// <returns></returns>
        Dictionary<string, List<SourceCodeIndex>> GetFunctions(string script);
    }
}
