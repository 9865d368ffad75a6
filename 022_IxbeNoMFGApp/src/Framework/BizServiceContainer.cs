/*
 * A service container that registers itself under IExtendServiceProvider, IServiceProvider and
 * IServiceContainer, so a lookup of any of the three returns this instance, and adds a generic
 * GetService that casts the base lookup.
 */
using IxbeNo.Core.MFG;
using System;
using System.ComponentModel.Design;

namespace IxbeNo.MFG.App.Framework
{
    public class BizServiceContainer : ServiceContainer, IExtendServiceProvider
    {
        public BizServiceContainer()
        {
            base.AddService(typeof(IExtendServiceProvider), this);
            base.AddService(typeof(IServiceProvider), this);
            base.AddService(typeof(IServiceContainer), this);
        }

        public BizServiceContainer(IServiceProvider parentProvider) : base(parentProvider)
        {
            base.AddService(typeof(IExtendServiceProvider), this);
            base.AddService(typeof(IServiceProvider), this);
            base.AddService(typeof(IServiceContainer), this);
        }

        public T GetService<T>()
        {
            // The result is cast directly, so an unregistered reference type yields null and an
            // unregistered value type throws on unboxing.
            return (T)base.GetService(typeof(T));
        }
    }
}
