/*
 * Declares an enumerable lookup of function info by name, backed by a concurrent dictionary, with
 * overloads that register entries one at a time or in bulk, as info objects or as class-name
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections;

namespace Kingdee.BOS.SyveDor.Interfaces
{
    public interface IFunctionProvider : IEnumerable
    {
        ConcurrentDictionary<String, IFunctionInfo> Functions { get; }

        IFunctionInfo this[String funcName] { get; }

        void AddFunctionInfo(String functionName, IFunctionInfo functionInfo);

        void AddFunctionInfo(ConcurrentDictionary<String, IFunctionInfo> functions);

        void AddFunctionInfo(String functionName, String functionClass);

        void AddFunctionInfo(ConcurrentDictionary<String, String> functionClass);
    }
}
