/*
 * Holds a rule for naming exported files: the scheme and template it belongs to, a date format, an
 * ordered sequence number and a list of condition members. The Id is a GUID that is created lazily
 * on first read, and Clone copies the whole object through ObjectUtils.CreateCopy.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 导出文件名规则
    /// </summary>
    [Serializable]
    public class ExprotFileName
    {
        /// <summary>
        /// This is the backing field for Id and stays null until Id is read or assigned.
        /// </summary>
        protected string id;

        /// <summary>
        /// This is the backing field for Seq. It starts at 0, which matches its DefaultValue
        /// attribute.
        /// </summary>
        private int _seq;

        /// <summary>
        ///键字字段
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // A null or empty id is replaced by a new GUID and stored, so repeated reads
                // return the same value.
                this.id = string.IsNullOrEmpty(this.id) ? Guid.NewGuid().ToString() : this.id;
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        #region Property

        /// <summary>
        /// 方案名
        /// </summary>
        [SimpleProperty]
        public string SchemeName { get; set; }

        /// <summary>
        /// 方案Id
        /// </summary>
        [SimpleProperty]
        public String TemplateId { get; set; }

        /// <summary>
        /// 模板类型
        /// </summary>
        [SimpleProperty]
        public TemplateType TemplateType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [SimpleProperty]
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 日期格式化
        /// </summary>
        [SimpleProperty]
        public String DateFormat { get; set; }



        /// <summary>
        /// 比较条件－类型
        /// </summary>
        [CollectionProperty]
        public List<ConditionMember> ConditionMembers { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int Seq
        {
            get
            {
                return this._seq;
            }
            set
            {
                this._seq = value;
            }
        }

        #endregion

        /// <summary>
        /// 克隆一个导出文件名规则
        /// </summary>
        /// <returns></returns>
        public ExprotFileName Clone()
        {
            // The "as" cast gives null if CreateCopy returns something other than an
            // ExprotFileName.
            return ObjectUtils.CreateCopy(this) as ExprotFileName;
        }
    }
}
