/*
 * Finds client proxy factories in the service facade assemblies next to this one, creates one
 * instance of each, and lets every factory register its proxy mappings into one shared
 * ProxyContainer. A process-wide instance is built lazily, under a lock, on the first access to
 * Current. A factory that reads Current on the loading thread gets the partly filled manager,
 * while other threads wait until loading finishes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.IO;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.ServiceFacade.PelvaRaFx
{
    public class ClientFactoryManager
    {
        private ProxyContainer _mapServer = new ProxyContainer();
        private Dictionary<Type, AbstractClientProxyFactory> _factories = new Dictionary<Type, AbstractClientProxyFactory>();

        public ClientFactoryManager()
        {
        }

        private static object locker = new object();
        private static volatile ClientFactoryManager current;
        // The manager being filled: a factory that calls Current while it registers gets this one.
        private static ClientFactoryManager loading;
        public static ClientFactoryManager Current
        {
            get
            {
                // Double-checked: current is volatile and assigned only after all factories have
                // loaded, so readers outside the lock never see a half-filled manager.
                if (current == null)
                {
                    lock (locker)
                    {
                        if (current == null)
                        {
                            // Only the loading thread can reach this, because the lock lets that
                            // thread re-enter and blocks all others.
                            if (loading != null)
                                return loading;
                            loading = new ClientFactoryManager();
                            loading.LoadAllFactories();
                            current = loading;
                        }
                    }
                }


                return current;
            }
        }

        private void LoadAllFactories()
        {
            var path = Path.GetDirectoryName(typeof(ClientFactoryManager).Assembly.CodeBase);
            // Searches only the top folder of this assembly's location, matching names such as
            // A.ServiceFacade.B.dll; stub assemblies are skipped below.
            var files = Directory.GetFiles(new Uri(path).LocalPath, "*.ServiceFacade.*.dll", SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                try
                {
                    if (file.EndsWith("ServicesStub.dll", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    var asm = Assembly.Load(Path.GetFileNameWithoutExtension(file));
                    foreach (var asmType in asm.GetTypes().Where(t => t.IsSubclassOf(typeof(AbstractClientProxyFactory))))
                    {
                        var obj = Activator.CreateInstance(asmType) as AbstractClientProxyFactory;
                        this.Factories.Add(asmType, obj);
                        obj.RegisterService(_mapServer);
                    }
                }
                catch (Exception ex)
                {
                    // A failure in one assembly is logged and loading moves on to the next file;
                    // factories already registered from that assembly stay registered.
                    Logger.Error("", "Fail to load from assembly :" + file, ex);
                }
            }
        }

        private void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            Logger.Debug("", args.LoadedAssembly.FullName);
        }

        public ProxyContainer ProxyContainer { get { return _mapServer; } }

        internal Dictionary<Type, AbstractClientProxyFactory> Factories { get { return _factories; } }
    }
}
