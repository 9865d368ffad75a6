using System.Collections.Generic;
using IronPython.Compiler.Ast;

namespace Kingdee.BOS.Scripting.PythonDetection
{
    /// <summary>
    /// 解析规则表达式的python walker
    /// </summary>
    public class RuleExpressionWalker : PythonWalker
    {
        /*
         * 描述：PythonWlaker标识：情况3：函数节点
         * ackage：3.32.210.11
         */
        public override bool Walk(CallExpression node)
        {
            if (node.Target is NameExpression)
            {
                this.CallableNodes.Add((node.Target as NameExpression).Name);
            }

            return base.Walk(node);
        }

        /// <summary>
        /// A name used without a call (an alias such as f = eval, or an argument) is kept as well,
        /// so a forbidden function is seen however it is reached by name.
        /// </summary>
        public override bool Walk(NameExpression node)
        {
            this.CallableNodes.Add(node.Name);
            return base.Walk(node);
        }


        /// <summary>
        /// 源码表达式，会根据实际情况做出相关替换
        /// </summary>
        public string RealExpression = "";

        /// <summary>
        /// 函数、方法名
        /// </summary>
        public HashSet<string> CallableNodes = new HashSet<string>();
    }
}
