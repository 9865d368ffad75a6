/*
 * Caches per-template static resources and print metadata for one context, keyed by template id,
 * so each template is loaded at most once per cache. Both getters fill their dictionary on the
 * first request for an id and return the stored object afterwards. Recycle calls Recycyle on every
 * cached resource and then empties the resource cache under a lock; the metadata cache is left as
 * it is.
 */
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.Util;

namespace Kingdee.BOS.NotePrinting.Framework.PrintImpl
{
    /// <summary>
    /// 打印缓存管理器
    /// </summary>
    public class PrintCacheManager
    {
        #region [Contructor]
        public PrintCacheManager(Context ctx)
        {
            _queryContext = ctx;
            _templateResCache = new Dictionary<string, StaticResource>();
            _dicPrintMetadata = new Dictionary<string, NotePrintMetadata>();
        }
        #endregion

        #region [Property Member]
        /// <summary>
        /// 模板ID与静态资源的对应关系缓存
        /// </summary>
        private Dictionary<string, StaticResource> _templateResCache;

        /// <summary>
        /// 模板ID与打印元数据的对应关系缓存
        /// </summary>
        private Dictionary<string, NotePrintMetadata> _dicPrintMetadata;

        /// <summary>
        /// 锁定对象
        /// </summary>
        private readonly object lockObj = new object();

        /// <summary>
        /// 查询上下文
        /// </summary>
        private readonly Context _queryContext;
        #endregion

        #region [Method]

        /// <summary>
        /// 根据模板Id，得到资源
        /// </summary>
        /// <param name="templateId">模板Id</param>
        /// <returns>打印模板资源</returns>
        public StaticResource GetResourceByTemplateId(string templateId)
        {
            // Lookups use the exact template id string; a null id throws from the Dictionary.
            if (!_templateResCache.ContainsKey(templateId))
                _templateResCache[templateId] = new StaticResource(templateId);
            return _templateResCache[templateId];
        }

        /// <summary>
        /// 根据模板Id，得到打印元数据
        /// </summary>
        /// <param name="templateId">模板Id</param>
        /// <returns>打印元数据</returns>
        public NotePrintMetadata GetMetadataByTemplateId(string templateId)
        {
            // The load result is cached even when the as cast yields null, so a template whose
            // metadata is missing or of another type is not loaded again.
            if (!_dicPrintMetadata.ContainsKey(templateId))
                _dicPrintMetadata[templateId] = MetaDataServiceHelper.Load(_queryContext, templateId, true) as NotePrintMetadata;
            return _dicPrintMetadata[templateId];
        }

        /// <summary>
        /// 回收缓存资源
        /// </summary>
        public void Recycle()
        {
            // After Recycle, the next request for a template builds a new StaticResource.
            lock (lockObj)
            {
                if (_templateResCache != null)
                {
                    foreach (var resItem in _templateResCache.Values)
                    {
                        resItem.Recycyle();
                    }
                    _templateResCache.Clear();
                }
            }
        }
        #endregion
    }

}
