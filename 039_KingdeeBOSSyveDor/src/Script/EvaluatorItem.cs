using System;

namespace Kingdee.BOS.SyveDor.Script
{
    /// <summary>
    /// One script for Evaluator: the C# source of a method (e.g. "public bool r_1(string v){...}"),
    /// the type it returns and the name it is called by.
    /// </summary>
    public class EvaluatorItem
    {
        public EvaluatorItem(Type returnType, string expression, string name)
        {
            ReturnType = returnType;
            Expression = expression;
            Name = name;
        }

        public Type ReturnType { get; set; }

        public string Expression { get; set; }

        public string Name { get; set; }
    }
}
