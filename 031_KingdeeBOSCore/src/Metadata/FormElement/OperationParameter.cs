/*
 * Holds one operation parameter entry, whose properties are marked for persistence with
 * SimpleProperty and CollectionProperty. Id is created lazily: the first time it is read while
 * empty, it gets a new GUID, and later reads return that same value.
 */
using Kingdee.BOS.Core.Metadata.PreInsertData.DataType;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
	/// <summary>
	/// 操作编码方案参数实体类(子单据体，对应表：T_BF_OPERATION)
	/// </summary>
	[Serializable]
	[JsonWithInstClassName]
	[DataEntityType]
	public class OperationParameter
	{
		#region Property

		/// <summary>
		/// This is the backing field for Id. It stays null until Id is read or assigned.
		/// </summary>
		protected string id;

		/// <summary>
		///键字字段
		/// </summary>
		[SimpleProperty(true)]
		public virtual string Id
		{
			get
			{
                // A null or empty id is replaced by a new GUID and stored. If Id is later set to
                // null or "", the next read creates a different GUID.
                this.id = string.IsNullOrEmpty(this.id) ? Guid.NewGuid().ToString() : this.id;
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}


        /// <summary>
        /// 操作标识
        /// </summary>
        [SimpleProperty]
        public string OperationObjectKey { get; set; }


        /// <summary>
        /// 表达式信息
        /// </summary>
        [SimpleProperty]
        public string ExpressValue { get; set; }


        /// <summary>
        /// 拆单操作编码
        /// </summary>
        [SimpleProperty]
        public string DisassemblyOperationNumber { get; set; }

        /// <summary>
        /// 导出实体标识
        /// </summary>
        [SimpleProperty]
        public string ExportEntityObjectKey { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        [SimpleProperty]
        public bool IsEnabledPara { get; set; }


        /// <summary>
        /// 自定义参数 不要解析的内容直接放到一个字段
        /// </summary>
        [SimpleProperty]
        public string CustomerPara { get; set; }


        /// <summary>
        /// 上下级明细按钮使用，用于描述导出是否有汇总行
        /// </summary>
        [SimpleProperty]
        public bool IsExportHasSummaryRow { get; set; }

        /// <summary>
        /// 分配模式
        /// </summary>
        [SimpleProperty]
        public int? Mode { get; set; }

        /// <summary>
        /// 基础资料范围类型
        /// </summary>
        [CollectionProperty]
        public List<ObjectTypeRef> BaseDataRefList { get; set; }
        #endregion
    }
}
