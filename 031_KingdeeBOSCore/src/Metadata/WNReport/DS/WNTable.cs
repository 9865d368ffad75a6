/*
 * Describes a report data source, whether a table, business entity or list entity, with its owning
 * form, entity key, alias, role flags and field list; Clone copies it through
 * ObjectUtils.CreateCopy.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.WNReport.DS
{
	/// <summary>
	/// 报表设计器中数据源数据表、数据源业务实体、数据源列表实体
	/// </summary>
	[Serializable]
	public class WNTable : ICloneable
	{
        public WNTable()
        {
            // Fields starts as an empty list.
            _fields = new List<WNField>();
        }
		#region IReportDataSource 成员
		/// <summary>
		/// 数据源唯一标识，用以与其他数据源进行区分
		/// </summary>
        [SimpleProperty(true)]
		public string Key
		{
			get;
			set;
		}
        /// <summary>
        /// 数据源归属的表单
        /// </summary>
        [SimpleProperty]
        public string SourceFormId
        { get; set; }
        [SimpleProperty]
		public string EntityKey
		{
			get;
			set;
		}

        [SimpleProperty]
        public LocaleValue Name { get; set; }

        [SimpleProperty]
        public string TableAlias { get; set; }

        [SimpleProperty]
        public bool IsMain { get; set; }

        [SimpleProperty]
        public bool IsEntity { get; set; }

        [SimpleProperty]
        public bool IsGroupField { get; set; }
        [SimpleProperty]
        public string GroupTableName { get; set; }
        /// <summary>
        /// Backing list for Fields; the setter stores the given reference itself, including null,
        /// rather than copying it.
        /// </summary>
        private List<WNField> _fields;
        [CollectionProperty]
        /// <summary>
        /// 返回数据源下的所有字段
        /// </summary>
        public List<WNField> Fields
        {
            get { return _fields; }
            set
            {
                _fields = value;
            }
        }

        /// <summary>
        /// The copy is returned as object, so callers cast it back to WNTable.
        /// </summary>
        public object Clone()
        {
            return Kingdee.BOS.Util.ObjectUtils.CreateCopy(this);
        }
		#endregion
	}
}
