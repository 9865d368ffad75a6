using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// 实现ICacheManager接口的抽象类，提供默认实现。
    /// </summary>
    public abstract class AbstractKCacheManager : IKCacheManager
    {
        /// <summary>
        /// 缓存管理器加载时，加载的缓存项配置。
        /// </summary>
        public KCacheSetItem ItemSetting;

        /// <summary>
        /// 缓存类型
        /// </summary>
        public string CacheType = "";

        /// <summary>
        /// 缓存管理器服务器端类名
        /// </summary>
        public string CacheClass = "";

        /// <summary>
        /// 缓存管理器服务器端程序集
        /// </summary>
        public string CacheAssembly = "";
        
        /// <summary>
        /// 缓存管理器服务器端类型
        /// </summary>
        public string CacheClassType = "";

        /// <summary>
        /// 缓存管理器服务器端描述。
        /// </summary>
        public string CacheServerDescription = "";

        /// <summary>
        /// 所绑定的缓存管理器对象，由具体实现类设置。大部分方法需要调用其中的方法，
        /// 以实现缓存管理器工厂到底层实现类的转接。
        /// </summary>
        protected IKCacheManager KCMger;

        /// <summary>
        /// 供将来扩展修改时使用。
        /// </summary>
        public abstract IKCacheManager Svr { get; set; }

        /// <summary>
        /// 以默认时间缓存对象
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public abstract bool Put(string key, object value, List<string> tags = null);

        /// <summary>
        /// 以指定时间缓存记录
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        public abstract bool Put(string key, object value, TimeSpan ts, List<string> tags = null);

        /// <summary>
        /// 以默认时间缓存带版本的数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public abstract bool Put(string key, object value, List<string> tags, ref object version);

        /// <summary>
        /// 以指定时间缓存带版本的数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="ts"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public abstract bool Put(string key, object value, TimeSpan ts, List<string> tags, ref object version);

        /// <summary>
        /// 获取缓存中指定主键的数据
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public abstract object Get(string key);

        /// <summary>
        /// 删除缓存中指定主键的数据
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public abstract bool Remove(string key);

        /// <summary>
        /// 以指定内存的方式，缓存记录，如果指定记录不存在，则强索缓存记录。
        /// 强制缓存时，根据ItemSetting.Timespan取时间值。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public abstract bool Set<T>(string key, T value, List<string> tags = null);

        /// <summary>
        /// 以指定内存的方式，缓存记录，如果指定记录不存在，则强索缓存记录。
        /// 强制缓存时缓存指定秒数。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        public abstract bool Set<T>(string key, T value, TimeSpan ts, List<string> tags = null);

        /// <summary>
        /// 以指定内存的方式，缓存记录，如果指定记录不存在，则强索缓存记录。
        /// 强制缓存时，根据ItemSetting.Timespan取时间值。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public abstract bool Set<T>(string key, T value, List<string> tags, ref object version);

        /// <summary>
        /// 以指定内存的方式，缓存记录，如果指定记录不存在，则强索缓存记录。
        /// 强制缓存时缓存指定秒数。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="ts"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public abstract bool Set<T>(string key, T value, TimeSpan ts, List<string> tags, ref object version);


        /// <summary>
        /// 从缓存中获取匹配的数据项；对于缓存中无数据，
        /// 如果需要从源数据中提取，因为这个实现类确认是类型而不是对象，所以这时传递的参数应携带数据的源名称与键值，这
        /// 样可以调用源数据提取方法，获取源数据，即缓存类型化对象的键值对是扩展的，而不单是静态的源键值对。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public abstract T Get<T>(string key) where T : class;

        /// <summary>
        /// 根据标签取相应的数据。
        /// </summary>
        /// <param name="tags">标签集</param>
        /// <param name="by">以And关系取，还是以Or关系取</param>
        /// <returns>与标签匹配的数据集</returns> 
        public abstract List<KeyValuePair<string, object>> GetByTags(List<string> tags, GetBy by);

        /// <summary>
        /// 以指定版本强制缓存对象
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="vers"></param>
        /// <returns></returns>
        public abstract List<KeyValuePair<string, bool>> Put(List<KeyValuePair<string, KCacheItem>> keys, out List<KeyValuePair<string, object>> vers);

        /// <summary>
        /// 批量删除缓存对象
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public abstract List<KeyValuePair<string, bool>> Remove(List<string> keys);

        /// <summary>
        /// 根据标签删除相应的数据，如果删除成功，返回true，反之为false。
        /// </summary>
        /// <param name="tags">标签集</param>
        /// <param name="by">以And关系取，还是以Or关系取</param>
        /// <returns>与标签匹配的数据集是否删除成功</returns> 
        public abstract List<KeyValuePair<string, bool>> RemoveByTags(List<string> tags, GetBy by);

        /// <summary>
        /// 返回描述信息。
        /// </summary>
        /// <returns></returns>
        public abstract string ServerDescription();

        /// <summary>
        /// 给无状态对象生成新的实例
        /// </summary>
        /// <returns>新的实例</returns>        
        public abstract IKCacheManager CreateNewInstance();

        /// <summary>
        /// 缓存方法代理。
        /// </summary>
        public virtual KCacheMethodProxy<string, object, List<string>, object> DMethodProxy
        {
            get
            {
                // Built on first access from the DefaultRegion and Area current at that moment.
                // Later SetDefaultRegion calls do not reach a proxy that already exists, so the
                // region should be set before this property is first read.
                if (MthProxy == null)
                {
                    MthProxy = new KCacheMethodProxy<string, object, List<string>, object>(DefaultRegion, Area);
                }
                return MthProxy;
            }
        }
        private KCacheMethodProxy<string, object, List<string>, object> MthProxy = null;

        /// <summary>
        /// 区域成员，主要用于实现不同网站间的缓存的区域性控制，项目在一个服务器上部署了多个网站或虚拟网站，
        /// 而这些网站共用的一个公共缓存服务器，需要确保不同网站之间缓存的相互独立性。
        /// </summary>
        public string Area = "";

        /// <summary>
        /// 默认区域名成员，主要用于实现同一个网站在缓存时相对独立。一个网站，随着管理的深入，需要按模块划分区域。
        /// 这些区域统一抽象为模块，模块名就是区域名；不同的模块区域间应相对独立，开发人员应该有区域的概念，不应该
        /// 出现模块名不一致的情况，这样的情况会导致不同模块的特色数据混杂在了一起，乃至影响了业务的正确性。
        /// </summary>
        public string DefaultRegion = "";

        /// <summary>
        /// 实际缓存区域名
        /// </summary>
        public string RealRegion = "";

        /// <summary>
        /// 缓存开关。
        /// </summary>
        public virtual bool Switch
        {
            get
            {
                // Caching counts as off whenever no backend is bound or no settings are loaded,
                // whatever the stored flag says.
                if (this.Svr == null)
                {
                    return false;
                }
                if (this.ItemSetting==null)
                {
                    return false;
                }
                return ItemSetting.Switch;
            }

            set
            {
                // Without an ItemSetting the value is discarded, so Switch stays false for a
                // manager that has no settings.
                if (ItemSetting!=null)
                {
                    ItemSetting.Switch = value;
                }
            }
        }

        /// <summary>
        /// 日志输出开关的值。
        /// </summary>
        private bool _LogSwitch = false;
        
        /// <summary>
        /// 日志输出开关。用于调试。
        /// </summary>
        public virtual bool LogSwitch
        {
            get 
            {
                // The getter always reloads the factory-wide value, so a value assigned through
                // the setter lasts only until the next read. Only the copy pushed to Svr keeps it.
                this._LogSwitch = KCacheManagerFactory.Instance.LogSwitch;
                return this._LogSwitch;
            }

            set 
            {
                _LogSwitch = value;
                if (this.Svr!=null)
                {
                    this.Svr.LogSwitch = this._LogSwitch;
                }
            }
        }

        /// <summary>
        /// 缓存时间段。
        /// </summary>
        public virtual TimeSpan DefTimeSpan
        {
            get
            {
                if (Svr!=null)
                {
                    // The backend's own expiry wins whenever it is non-zero, including negative
                    // values. Zero counts as unset and falls through to the configured seconds.
                    if (0 !=Svr.DefTimeSpan.TotalSeconds) 
                    {
                        return Svr.DefTimeSpan;
                    }
                }
                if (this.ItemSetting != null)
                {
                    return TimeSpan.FromSeconds(this.ItemSetting.Timespan);
                }
                // Used only when there is neither a usable backend value nor an ItemSetting: 3600
                // seconds, one hour.
                return TimeSpan.FromSeconds(3600d);
            }
            set
            {
                if (this.ItemSetting == null)
                {
                    return;
                }
                // Zero is ignored, so the setter can never clear the configured expiry. Negative
                // values are stored as given. With no ItemSetting the assignment is silently
                // dropped.
                if (0!=value.TotalSeconds)
                {
                    this.ItemSetting.Timespan = value.TotalSeconds;
                }
            }
        }

        /// <summary>
        /// 后台服务工具根据参数设置默认缓存区域，并设置缓存管理器，
        /// 不同的缓存管理器会有不同的表现，有的会把默认缓存区域融入到key值，备查时需要明白其意义
        /// </summary>
        /// <param name="region"></param>
        /// <param name="area"></param>
        public virtual void SetDefaultRegion(string region, string area="")
        {
            // A null or whitespace region becomes "default". The backend also receives "default",
            // not the original value, while the area is passed through unchanged.
            if (string.IsNullOrWhiteSpace(region))
            {
                region="default";
            }
            DefaultRegion = region;
            Area = area;
            // Area and region are joined with an underscore: area "siteA" and region "Sales" give
            // "siteA_Sales". A null or whitespace area gives just "Sales", so sites sharing one
            // cache server stay apart only when each sets a distinct area.
            RealRegion = (string.IsNullOrWhiteSpace(this.Area)?"":this.Area+"_")+this.DefaultRegion;
            if (Svr!=null)
            {
                // Only a positive configured expiry is pushed to the backend, and this happens
                // before the backend is told its region. Zero or negative leaves the backend's own
                // default in place.
                if(null!=ItemSetting && 0<this.ItemSetting.Timespan)
                {
                    Svr.DefTimeSpan = TimeSpan.FromSeconds(this.ItemSetting.Timespan);
                }
                Svr.SetDefaultRegion(region, area);
            }
        }

        /// <summary>
        /// 清除缓存区域计数
        /// </summary>
        /// <returns></returns>
        public virtual bool ClearRegion()
        {
            // Unlike the other members, this does not check Svr for null, so a backend must be
            // bound before calling.
            return Svr.ClearRegion();
        }

        /// <summary>
        /// 克隆对象。
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // This is a shallow copy. KCMger and the method proxy remain shared with the original,
            // while ItemSetting and Svr are cloned so that switch and expiry changes on the copy
            // do not reach the original. Both ItemSetting and Svr must be non-null here, or a
            // NullReferenceException is thrown.
            AbstractKCacheManager ams = (AbstractKCacheManager)this.MemberwiseClone();
            ams.ItemSetting = (KCacheSetItem)this.ItemSetting.Clone();
            ams.Svr = (IKCacheManager)Svr.Clone();
            return ams;
        }

        /// <summary>
        /// 具体实现对象的进程内，基本可以认为是有状态对象，或单例实现的，所以不能跨进程。
        /// </summary>
        public virtual bool IsLive
        {
            get
            {
                // Always true, whatever backend is bound.
                return true;
            }
        }

        /// <summary>
        /// 无状态。一般系统缓存都会采用可序列化实现。
        /// </summary>
        public virtual bool IsSerial
        {
            get
            {
                // An unbound manager reports itself as not serializable.
                if (this.Svr==null)
                {
                    return false;
                }
                return Svr.IsSerial;
            }
        }

        /// <summary>
        /// 获取所有缓存区域对象的名称
        /// </summary>
        /// <returns>区域对象名称集合</returns>
        public virtual List<string> GetObjectInfos()
        {
            // The switch is checked through Svr, but the call goes to KCMger, so both must be
            // bound. When caching is off this returns null rather than an empty list.
            if (this.Switch)
            {
                return KCMger.GetObjectInfos();
            }
            return null;
        }

        /// <summary>
        /// 释放非托管对象资源。
        /// </summary>
        public virtual void Dispose()
        {
            return;
        }
        /// <summary>
        /// 释放过期对象资源
        /// </summary>
        public virtual void CycleChecking()
        {
            return;
        }
    }
}
