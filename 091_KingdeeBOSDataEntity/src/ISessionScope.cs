using System;

namespace Kingdee.BOS
{
    /// <summary>A database session scope (work in it shares one connection, e.g. temp tables); disposing it ends the session.</summary>
    public interface ISessionScope : IDisposable
    {
    }
}
