/*
 * Holds one chart's settings: a localized name, a type code, a label position and an ordered list
 * of series entries. The constructor creates the entry list, and each helper method works directly
 * on that list: it can append an entry, find one by id, remove entries by id, or report the
 * largest sequence number in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.ChartConfig
{
    /// <summary>
    /// 图表对象
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ChartEntity
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public ChartEntity()
        {
            // The default type code is "3". The list starts empty rather than null, so the helpers
            // below can be called right away.
            ChartType = "3";
            ChartSchemeEntryEntityList = new List<ChartSchemeEntryEntity>();
        }

        private LocaleValue chartName;


        /// <summary>
        /// 图表名称
        /// </summary>
        [SimpleProperty]
        public LocaleValue ChartName
        {
            get { return chartName; }
            set { chartName = value; }
        }

        /// <summary>
        /// 图表类型
        /// </summary>
        [SimpleProperty]
        public string ChartType { get; set; }


        /// <summary>
        /// 图表显示样式
        /// </summary>
        [SimpleProperty]
        public string LabelPosition { get; set; }

        /// <summary>
        /// 图表配置项集合
        /// </summary>
        [CollectionProperty]
        public List<ChartSchemeEntryEntity> ChartSchemeEntryEntityList { get; set; }

        
        /// <summary>
        /// 获取分录现有的最大行号
        /// </summary>
        /// <returns></returns>
        public int GetMaxSeq()
        {
            // Max throws on an empty sequence, so an empty list reports 0 instead. For example,
            // entries with Seq 1, 4 and 2 give 4.
            if (ChartSchemeEntryEntityList.Count == 0)
            {
                return 0;
            }
            return ChartSchemeEntryEntityList.Max(p => p.Seq);
        }

        /// <summary>
        /// 根据ID取得系列对象
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public ChartSchemeEntryEntity GetSchemeEntryEntityById(string Id)
        {
            if (ChartSchemeEntryEntityList != null)
            {
                // Returns the first entry whose Id equals the argument under ordinal string
                // comparison. Returns null when nothing matches or when the list itself is null.
                return ChartSchemeEntryEntityList.FirstOrDefault(p => p.Id == Id);
            }
            return null;
        }

        /// <summary>
        /// 增加系列对象
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="serieName"></param>
        /// <param name="seq"></param>
        /// <returns></returns>
        public ChartSchemeEntryEntity AddSchemeEntryEntity(string Id, LocaleValue serieName, int seq)
        {
            // No check is made for an existing Id or Seq, so duplicates can be added.
            // DeleteSchemeEntryEntity would later remove all of them together.
            ChartSchemeEntryEntity entryEntity = new ChartSchemeEntryEntity();
            entryEntity.Id = Id;
            entryEntity.Seq = seq;
            entryEntity.SerieName = serieName;
            this.ChartSchemeEntryEntityList.Add(entryEntity);
            return entryEntity;

        }


        /// <summary>
        /// 删除系列对象
        /// </summary>
        /// <param name="Id"></param>
        public void DeleteSchemeEntryEntity(string Id)
        {
            // Removes every entry with the given Id, not just the first. An id with no match
            // leaves the list unchanged.
            this.ChartSchemeEntryEntityList.RemoveAll(p => p.Id == Id);
        }
    }   // end class
}   // end namespace Kingdee.BOS.Core.ChartConfig
