/*
 * Loads authentication settings from an XML file and builds plug-in instances from the type names
 * it lists. LoadAutherCfg reads the file once under a lock and caches the result for the process.
 * LoadAlleTraPlugIns resolves the file against the application base directory, picks the matching
 * service and instantiates each of its plug-ins through LoadAuthPlugIn, caching that list as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Authentication
{

    public static class AutherFactory
    {

        static object locker = new object();
        static AutherCfg cfg = null;
        /// <summary>
        /// LoadCfg
        /// </summary>
        /// <param name="configFile"></param>
        /// <returns></returns>
        public static AutherCfg LoadAutherCfg(string configFile)
        {
            lock (locker)
            {
                // Once cfg is set, configFile is ignored, even if a different path is passed. A
                // missing file or an XML error throws and leaves cfg null, so a later call tries
                // again.
                if (cfg == null)
                {
                    if (!File.Exists(configFile))
                    {
                        throw new FileNotFoundException(configFile);
                    }
                    using (XmlReader reader = XmlReader.Create(configFile))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(AutherCfg));
                        cfg = serializer.Deserialize(reader) as AutherCfg;
                    }
                }
                return cfg;
            }
        }

        static List<IAuthPlugIn> alletralugIns = null;

        /// <summary>
        /// LoadAlleTra PlugIns
        /// </summary>
        /// <param name="configFile"></param>
        /// <returns></returns>
        public static List<IAuthPlugIn> LoadAlleTraPlugIns(string configFile)
        {
            // After the first run that gets past plug-in creation, the cached list is returned and
            // configFile is no longer looked at.
            if (alletralugIns != null)
                return alletralugIns;

            var str = string.Empty;
            str = "configFile:" + configFile;
            string path = string.Empty;
            try
            {
                str+= " BaseDirectory:" + AppDomain.CurrentDomain.BaseDirectory;
                // The file is first looked for under the base directory. If it is not there, every
                // "\bin" is removed from the base directory and the path is rebuilt without being
                // checked: for example, C:\app\bin\ with auth.xml gives C:\app\auth.xml.
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configFile);
                if (!File.Exists(path))
                {
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Replace(@"\bin", string.Empty), configFile);
                    str += " BaseDirectory1:" + AppDomain.CurrentDomain.BaseDirectory;
                }
            }
            catch (Exception)
            {
                // If building the path throws, the plain base-directory combination is used
                // without checking that the file exists.
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configFile);
            }
            str += " config:" + path;
            AutherServiceCfg serviceCfg = null;
            // The diagnostic string, which holds the config file, the base directory and the
            // chosen path, is written to the error log on every call that is not served from the
            // cache.
            Kingdee.BOS.Log.Logger.Error("BOS UnitTest:", str);
            try
            {
                var autherCfg = LoadAutherCfg(path);
                // Only the service named "AlleTra", compared case-insensitively, supplies
                // plug-ins; an entry with no Name throws here.
                serviceCfg = autherCfg.Authers.Where(t => { return t.Name.Equals("AlleTra", StringComparison.OrdinalIgnoreCase); }).FirstOrDefault();
            }
            catch (Exception)
            {
                // Any failure while reading the config or finding the service is logged and
                // swallowed. This leaves serviceCfg null, so an empty list is built and cached,
                // and a missing config is not retried.
                Kingdee.BOS.Log.Logger.Error("BOS UnitTest:", str);
            }
           

            var plugIns = new List<IAuthPlugIn>();
            if (serviceCfg != null)
            {
                foreach (var plugin in serviceCfg.PlugIns)
                {
                    if (plugin != null)
                    {
                        // An entry whose type cannot be found throws KDException, and nothing
                        // is cached.
                        plugIns.Add(LoadAuthPlugIn(plugin.Type));
                    }
                }
            }
            alletralugIns = plugIns;
            return plugIns;
        }

        /// <summary>
        /// Load AuthPlugIn
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IAuthPlugIn LoadAuthPlugIn(string type)
        {
            // Type.GetType needs an assembly-qualified name unless the type is in the calling
            // assembly or mscorlib. Activator.CreateInstance needs a public parameterless
            // constructor, and a type that does not implement IAuthPlugIn comes back as null from
            // the 'as' cast.
            Type t = Type.GetType(type);
            if (t == null)
            {
                throw new KDException("", string.Format("Can't load plugin {0}", type));
            }
            return Activator.CreateInstance(t) as IAuthPlugIn;
        }


        static IAuthenticationService authService = null;
    }
}
