/*
 * Turns rule snippets into a runnable class. The constructor pastes every item's Expression into
 * one generated class, compiles it in memory once and keeps an instance. After that, Evaluate
 * finds a method of that class by name and invokes it. The compiled instance is the only shared
 * state, so build one Evaluator per item set and call it repeatedly.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Text;
using Microsoft.CSharp;

namespace Kingdee.BOS.SyveDor.Script
{
    /// <summary>
    /// Compiles the methods of its items once into one class and calls them by name
    /// (custom-function parameter rules of CustomRulaValidator).
    /// </summary>
    public class Evaluator
    {
        private const string ClassName = "RulaEvaluator";
        private readonly object _compiled;

        public Evaluator(EvaluatorItem[] items)
        {
            StringBuilder code = new StringBuilder();
            code.AppendLine("using System;");
            code.AppendLine("using System.Text;");
            code.AppendLine("using System.Text.RegularExpressions;");
            code.AppendLine("namespace Kingdee.BOS.SyveDor.Script.Dynamic {");
            code.AppendLine("public class " + ClassName + " {");
            // With no items the class compiles empty, and every Evaluate call throws
            // MissingMethodException.
            foreach (EvaluatorItem item in items)
            {
                // Each Expression is pasted verbatim as a class member, so it must be a complete
                // member declaration. A compile error in any item fails the whole constructor.
                code.AppendLine(item.Expression);
            }
            code.AppendLine("} }");

            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateInMemory = true;
            parameters.GenerateExecutable = false;
            // Only System.dll is referenced, which covers System.Text and Regex; code that needs
            // other assemblies will not compile.
            parameters.ReferencedAssemblies.Add("System.dll");
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                CompilerResults results = provider.CompileAssemblyFromSource(parameters, code.ToString());
                if (results.Errors.HasErrors)
                {
                    StringBuilder errors = new StringBuilder();
                    // Warnings are dropped, and only error texts go into the exception message,
                    // one per line.
                    foreach (CompilerError error in results.Errors)
                    {
                        if (!error.IsWarning)
                        {
                            errors.AppendLine(error.ErrorText);
                        }
                    }
                    throw new InvalidOperationException(errors.ToString());
                }
                _compiled = results.CompiledAssembly.CreateInstance("Kingdee.BOS.SyveDor.Script.Dynamic." + ClassName);
            }
        }

        public object Evaluate(string name, params object[] args)
        {
            // Searches public and non-public, instance and static methods. Overloads sharing the
            // name make GetMethod throw AmbiguousMatchException.
            MethodInfo method = _compiled.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            if (method == null)
            {
                throw new MissingMethodException(ClassName, name);
            }
            // Static methods get a null target, and args must match the method's parameters.
            // Exceptions thrown inside the rule arrive wrapped in TargetInvocationException.
            return method.Invoke(method.IsStatic ? null : _compiled, args);
        }

        public bool EvaluateBool(string name, params object[] args)
        {
            // Convert.ToBoolean turns null, including a void method's result, into false and
            // parses strings such as "True". A string that is not a boolean throws
            // FormatException.
            return Convert.ToBoolean(Evaluate(name, args));
        }
    }
}
