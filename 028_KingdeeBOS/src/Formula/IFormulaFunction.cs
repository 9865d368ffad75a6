/*
 * Contract for a formula function: a function object and cache key looked up by name, plus
 * context, assembly, category and parameters. ISelfCreatable supplies CreateNewInstance; each
 * parameter carries a name, a System.Type, an int code and a value.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Formula
{
    public interface IFormulaFunction:ISelfCreatable
    {
        string Category { get; set; }
        string FunctionName { get; set; }
        string Assembly { get; set; }
        object GetFunction(string funcName);
        FormulaContext Contex { get; set; }
        string GetCacheKey(string funcName);
        List<IFormulaFunctionParameter> Parameters { get; set; }
    }

    public interface IFormulaFunctionParameter
    {
        string Name { get; set; }

        Type DataType { get; set; }

        int Type { get; set; }

        object Value { get; set; }
    }
}
