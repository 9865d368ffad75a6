// Stand-in for Microsoft.Practices.Unity.InterceptionExtension (Unity interception, not served by a
// registry): the call-handler pipeline contracts, written from their callers in Kingdee.BOS.Cache.
using System.Collections;
using System.Reflection;

namespace Microsoft.Practices.Unity.InterceptionExtension
{
    /// <summary>Hands the call on to the next handler of the pipeline.</summary>
    public delegate IMethodReturn InvokeHandlerDelegate(IMethodInvocation input, GetNextHandlerDelegate getNext);

    /// <summary>Gives the next handler of the pipeline.</summary>
    public delegate InvokeHandlerDelegate GetNextHandlerDelegate();

    /// <summary>One step of the interception pipeline around a method call.</summary>
    public interface ICallHandler
    {
        IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext);

        int Order { get; set; }
    }

    /// <summary>The call being intercepted.</summary>
    public interface IMethodInvocation
    {
        /// <summary>All arguments of the call, in parameter order.</summary>
        IParameterCollection Arguments { get; }

        /// <summary>The input (non-out) arguments of the call, in parameter order.</summary>
        IParameterCollection Inputs { get; }

        MethodBase MethodBase { get; }

        /// <summary>Ends the call with the given return value, without calling the target.</summary>
        IMethodReturn CreateMethodReturn(object returnValue, params object[] outputs);
    }

    /// <summary>Result of an intercepted call.</summary>
    public interface IMethodReturn
    {
        object ReturnValue { get; set; }
    }

    /// <summary>Argument values of a call together with their parameters.</summary>
    public interface IParameterCollection : IList
    {
        /// <summary>The parameter of the given name; throws ArgumentException when there is none.</summary>
        ParameterInfo GetParameterInfo(string parameterName);
    }
}
