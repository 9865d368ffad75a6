/*
 * Describes a chat card with a settable type string and covariant, read-only data.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.Robot
{
    public interface IChatCard<out T>
    {
        string Type { get; set; }

        T Data { get; }
    }
}
