/*
 * Forwards calls keyed by a string id to the service from ServiceFactory.GetSafeDoService, in
 * overloads that return an int, a DataSet, a string or a bool. Each method gets a fresh service
 * for the context, passes every argument through unchanged, and closes it in finally. No service
 * instance outlives a single call, and nothing is shared between calls. The overloads differ only
 * in their extra inputs: none, a SqlParam list, a params object array, or both.
 */
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper
{
    public class SafeDoServiceHelper
    {
        /// <summary>
        /// With no extra arguments, C# picks this overload over the params one, because a match in
        /// normal form beats a match in expanded form.
        /// </summary>
        public static int SafeDo(Context ctx, string id)
        {
            ISafeDoService serv = ServiceFactory.GetSafeDoService(ctx);
            try
            {
                return serv.SafeDo(ctx, id);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// A List&lt;SqlParam&gt; argument binds here rather than to the params overload, since a
        /// direct type match is preferred over packing it into an object array.
        /// </summary>
        public static int SafeDo(Context ctx, string id, List<SqlParam> paramList)
        {
            ISafeDoService serv = ServiceFactory.GetSafeDoService(ctx);
            try
            {

                return serv.SafeDo(ctx, id, paramList);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Any other trailing arguments are packed into args; a call with none of them goes to the
        /// two-argument overload instead.
        /// </summary>
        public static int SafeDo(Context ctx, string id, params object[] args)
        {
            ISafeDoService serv = ServiceFactory.GetSafeDoService(ctx);
            try
            {
                return serv.SafeDo(ctx, id, args);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        public static DataSet SafeDoDataSet(Context ctx, string id)
        {
            ISafeDoService serv = ServiceFactory.GetSafeDoService(ctx);
            try
            {
                return serv.SafeDoDataSet(ctx, id);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        public static DataSet SafeDoDataSet(Context ctx, string id, List<SqlParam> paramList)
        {
            ISafeDoService serv = ServiceFactory.GetSafeDoService(ctx);
            try
            {
                return serv.SafeDoDataSet(ctx, id, paramList);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        public static DataSet SafeDoDataSet(Context ctx, string id, params object[] args)
        {
            ISafeDoService serv = ServiceFactory.GetSafeDoService(ctx);
            try
            {
                return serv.SafeDoDataSet(ctx, id, args);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// This is the only overload that takes both a SqlParam list and extra arguments, and it
        /// forwards both in the same order.
        /// </summary>
        public static DataSet SafeDoDataSet(Context ctx, string id, List<SqlParam> paramList, params object[] args)
        {
            ISafeDoService serv = ServiceFactory.GetSafeDoService(ctx);
            try
            {
                return serv.SafeDoDataSet(ctx, id, paramList, args);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// The string the service returns is handed back unchanged.
        /// </summary>
        public static string AddDynamicContent(Context ctx, string dynContent)
        {
            ISafeDoService serv = ServiceFactory.GetSafeDoService(ctx);
            try
            {
                return serv.AddDynamicContent(ctx, dynContent);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        public static int SafeDoDynamic(Context ctx, string id)
        {
            var serv = ServiceFactory.GetSafeDoService(ctx);
            try
            {
                return serv.SafeDoDynamic(ctx, id);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        public static DataSet SafeDoDataSetDynamic(Context ctx, string id)
        {
            var serv = ServiceFactory.GetSafeDoService(ctx);
            try
            {
                return serv.SafeDoDataSetDynamic(ctx, id);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// All four extra parameters are forwarded as given; this helper adds no checks on the
        /// script name or the assertion.
        /// </summary>
        public static bool SafeXTDoDynamic(Context ctx, string id, string strScriptName, string strAssertion, bool bDialect)
        {
            var serv = ServiceFactory.GetSafeDoService(ctx);
            try
            {
                return serv.SafeXTDoDynamic(ctx, id, strScriptName, strAssertion, bDialect);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
    }
}
