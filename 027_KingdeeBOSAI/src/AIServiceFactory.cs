/*
 * Resolves task workers by service class key through one shared ServicesContainer created in the
 * static constructor. Each call throws when ctx is null, registers the key under its own name, and
 * then resolves it with the context's server URL.
 */
using System;
using Kingdee.BOS.Core.Robot;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.AI
{
    public class AIServiceFactory
    {
        /// <summary>
        /// Public and shared by every caller in the process; both overloads write to it.
        /// </summary>
        public static ServicesContainer _mapServer = null;

        static AIServiceFactory()
        {
            AIServiceFactory._mapServer = new ServicesContainer();
        }

        public static IRobotTaskWorker GetService(Context ctx, string sClassKey)
        {
            IRobotTaskWorker tWorker = null;

            if (ctx == null && ctx == null)
            {
                throw new Exception("{AI ctx == null}");
            }
            _mapServer.Add(sClassKey,sClassKey);
            tWorker = _mapServer.GetService<IRobotTaskWorker>(sClassKey, ctx.ServerUrl);
            return tWorker;
        }

        public static T GetService<T>(Context ctx, string sClassKey)
        {
            if (ctx == null && ctx == null)
            {
                throw new Exception("{AI ctx == null}");
            }
            _mapServer.Add(sClassKey, sClassKey);
            return _mapServer.GetService<T>(sClassKey, ctx.ServerUrl);
        }

    }
}
