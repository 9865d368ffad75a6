/*
 * Declares a single lookup that returns an object for a given name.
 */
using System;

namespace Kingdee.BOS.SyveDor.Interfaces
{
    /// <summary>
    /// 引用值提供者接口
    /// </summary>
    public interface IReferenceValueProvider
    {
        Object GetValue(String name);
    }
}
