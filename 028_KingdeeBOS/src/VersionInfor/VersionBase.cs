/*
 * Carries version data for serialization and answers process-wide questions about the running
 * product. VersionBase holds a version string and description as data-contract members. Its
 * derived types only label where a version comes from, and ServerVersion pairs a data-center
 * version with a site version. The static methods report the assembly version and detect the
 * product edition. They do so by loading optional edition assemblies by name through reflection,
 * caching each answer in a static field for the life of the process.
 */
using System.Runtime.Serialization;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.List;
using System;

namespace Kingdee.BOS.VersionInfor
{
    //产品版本信息
    
    
    /// <summary>
    /// 服务器支持的版本,请在外边维护版本信息
    /// </summary>
    [DataContract]
    [global::System.Serializable]
    public class VersionBase
    {
        private static readonly object lockObj = new object();

        /// <summary>
        /// Null until GetProductEdition first succeeds; from then on it holds the edition for the
        /// life of the process.
        /// </summary>
        private static Edition? endtion;
        
        /// <summary>
        /// 版本号
        /// </summary>
        [DataMember]
        public string Version { get; set; }
        
        /// <summary>
        /// 版本描述
        /// </summary>
        [DataMember]
        public String VersionDesc { get; set; }

        public static string GetKingdeeBOSDllVer()
        {
            // Uses the version of the assembly that defines VersionBase, not that of the calling
            // application.
            var version = typeof(VersionBase).Assembly.GetName().Version;
            return version.ToString();
        }

        public static Edition GetProductEdition()
        {
            // Double-checked locking on typeof(VersionBase): the second test inside the lock stops
            // two threads from both running the reflection.
            if (endtion == null)
            {
                lock (typeof(VersionBase))
                {
                    if (endtion == null)
                    {
                        Type type =
                            Type.GetType("Kingdee.BOS.CloudEdition.ProductEdition,Kingdee.BOS.CloudEdition");
                        // When the cloud-edition assembly cannot be found, Type.GetType returns
                        // null and the edition defaults to Enterprise.
                        if (type == null)
                        {
                            endtion = Edition.Enterprise;
                        }
                        else
                        {
                            // Needs a parameterless constructor and a public parameterless
                            // GetProductEdition whose result unboxes to Edition. Otherwise this
                            // throws, nothing is cached, and the next call tries again.
                            object instance = Activator.CreateInstance(type);
                            var endtionObj = type.GetMethod("GetProductEdition").Invoke(instance, null);
                            endtion = (Edition)endtionObj;
                        }
                    }
                }
            }
            
            return endtion.Value;
        }
        
        
        /// <summary>
        /// Cached education-edition answer, read and written without a lock.
        /// </summary>
        static bool? isEduProduct = null;
        
        /// <summary>
        /// 软件的规范化，云产品--->私有云,增加教育版
        /// </summary>
        /// <returns></returns>
        public static bool IsEduProductEdition()
        {
            if (isEduProduct != null)
            {
                return Convert.ToBoolean(isEduProduct);
            }
            
            
            Type type =
                Type.GetType("Kingdee.BOS.EducationEdition.EduEdition,Kingdee.BOS.EducationEdition");
            if (type == null)
            {
                // A missing education-edition assembly counts as false, and that answer is cached
                // too.
                isEduProduct = false;
                return false;
            }
            
            object instance = Activator.CreateInstance(type);
            var endtionObj = type.GetMethod("GetProductEdition").Invoke(instance, null);
            // Compares the reflected result with BOSEduEdition.EduEdition by numeric value and
            // caches the outcome.
            isEduProduct = (int)endtionObj == (int)BOSEduEdition.EduEdition;
            return (int)endtionObj == (int)BOSEduEdition.EduEdition;
        }
    }
    
    /// <summary>
    /// 服务器支持的版本,请在外边维护版本信息
    /// </summary>
    [DataContract]
    [global::System.Serializable]
    public class DCVersion : VersionBase
    {
        
    }
    
    [DataContract]
    [global::System.Serializable]
    public class LocalEnvVersion : VersionBase
    {
        
    }
    
    [DataContract]
    [global::System.Serializable]
    public class ServerVersion
    {
        /// <summary>
        /// Data-contract members; either is null unless set.
        /// </summary>
        [DataMember]
        public DCVersion DCVer { get; set; }
        [DataMember]
        public SiteVersion SiteVer { get; set; }
    }
    [DataContract]
    [global::System.Serializable]
    public class SiteVersion : VersionBase
    {
        
    }
}
