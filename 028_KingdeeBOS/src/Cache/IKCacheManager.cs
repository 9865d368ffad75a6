using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// 缓存管理器接口。区域（Region）和范围（Area）由SetDefaultRegion设定，键在区域内唯一；
    /// 每条缓存可带若干标签（Tag），可按标签取出或清除。
    /// </summary>
    public interface IKCacheManager : ICloneable, IDisposable
    {
        /// <summary>
        /// 实际承担存取的缓存管理器
        /// </summary>
        IKCacheManager Svr { get; set; }

        /// <summary>
        /// 以默认时间缓存对象
        /// </summary>
        bool Put(string key, object value, List<string> tags = null);

        /// <summary>
        /// 以指定时间缓存对象
        /// </summary>
        bool Put(string key, object value, TimeSpan ts, List<string> tags = null);

        /// <summary>
        /// 以默认时间缓存带版本的数据：version不为空时，只有与已缓存的版本相同才写入；写入后version为新版本
        /// </summary>
        bool Put(string key, object value, List<string> tags, ref object version);

        /// <summary>
        /// 以指定时间缓存带版本的数据
        /// </summary>
        bool Put(string key, object value, TimeSpan ts, List<string> tags, ref object version);

        /// <summary>
        /// 批量缓存，返回各键是否成功，vers返回各键的新版本
        /// </summary>
        List<KeyValuePair<string, bool>> Put(List<KeyValuePair<string, KCacheItem>> keys, out List<KeyValuePair<string, object>> vers);

        /// <summary>
        /// 获取缓存中指定主键的数据，没有或已过期时返回null
        /// </summary>
        object Get(string key);

        /// <summary>
        /// 获取缓存中指定主键的数据
        /// </summary>
        T Get<T>(string key) where T : class;

        /// <summary>
        /// 按标签获取缓存数据
        /// </summary>
        List<KeyValuePair<string, object>> GetByTags(List<string> tags, GetBy by);

        /// <summary>
        /// 删除缓存中指定主键的数据
        /// </summary>
        bool Remove(string key);

        /// <summary>
        /// 批量删除
        /// </summary>
        List<KeyValuePair<string, bool>> Remove(List<string> keys);

        /// <summary>
        /// 按标签删除
        /// </summary>
        List<KeyValuePair<string, bool>> RemoveByTags(List<string> tags, GetBy by);

        /// <summary>
        /// 以默认时间缓存对象
        /// </summary>
        bool Set<T>(string key, T value, List<string> tags = null);

        /// <summary>
        /// 以指定时间缓存对象
        /// </summary>
        bool Set<T>(string key, T value, TimeSpan ts, List<string> tags = null);

        /// <summary>
        /// 以默认时间缓存带版本的数据
        /// </summary>
        bool Set<T>(string key, T value, List<string> tags, ref object version);

        /// <summary>
        /// 以指定时间缓存带版本的数据
        /// </summary>
        bool Set<T>(string key, T value, TimeSpan ts, List<string> tags, ref object version);

        /// <summary>
        /// 缓存服务的描述
        /// </summary>
        string ServerDescription();

        /// <summary>
        /// 给无状态对象生成新的实例
        /// </summary>
        IKCacheManager CreateNewInstance();

        /// <summary>
        /// 缓存开关
        /// </summary>
        bool Switch { get; set; }

        /// <summary>
        /// 日志开关
        /// </summary>
        bool LogSwitch { get; set; }

        /// <summary>
        /// 默认缓存时间
        /// </summary>
        TimeSpan DefTimeSpan { get; set; }

        /// <summary>
        /// 设置默认缓存区域
        /// </summary>
        void SetDefaultRegion(string region, string area = "");

        /// <summary>
        /// 清除当前区域
        /// </summary>
        bool ClearRegion();

        /// <summary>
        /// 是否进程内对象
        /// </summary>
        bool IsLive { get; }

        /// <summary>
        /// 是否可序列化
        /// </summary>
        bool IsSerial { get; }

        /// <summary>
        /// 获取所有缓存区域对象的名称
        /// </summary>
        List<string> GetObjectInfos();

        /// <summary>
        /// 释放过期对象资源
        /// </summary>
        void CycleChecking();
    }
}
