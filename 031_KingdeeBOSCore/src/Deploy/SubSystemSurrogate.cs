/*
 * Holds a serializable snapshot of a subsystem for deployment and compares instances by Id alone.
 * Collections and lookups therefore treat two surrogates with the same Id as one subsystem, even
 * if their names or order differ.
 */
using Kingdee.BOS.Core.Metadata.SystemElement;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 部署子系统定义
    /// </summary>
    [Serializable]
    public class SubSystemSurrogate
    {
        /// <summary>
        /// Requires a source subsystem and copies its eight values straight across without checks.
        /// </summary>
        public SubSystemSurrogate(SubSystem subSystem)
        {
            // Unlike the other surrogates, this message is a plain English string, not a localized
            // resource.
            if (subSystem == null)
                throw new ArgumentNullException("SubSystem is null");
            this.TopClassID = subSystem.TopClassID;
            this.Id = subSystem.Id;
            this.Name = subSystem.Name;
            this.Seq = subSystem.Seq;
            this.Visible = subSystem.Visible;
            this.IsDefault = subSystem.IsDefault;
            this.Description = subSystem.Description;
            this.Number = subSystem.Number;
        }
        public List<int> Loadlanguages
        {
            get;
            private set;
        }

        /// <summary>
        /// 模块
        /// </summary>
        public String TopClassID { get; set; }

        /// <summary>
        /// 标识
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public Int32 Seq { get; set; }

        /// <summary>
        /// 可见
        /// </summary>
        public Int32 Visible { get; set; }

        /// <summary>
        /// 默认
        /// </summary>
        public Int32 IsDefault { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public String Number { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;

            }
            SubSystemSurrogate v2 = obj as SubSystemSurrogate;
            // Any object that is not a surrogate is unequal, and two surrogates whose Id values
            // are both null count as equal.
            return v2 != null && this.Id == v2.Id;
        }

        public override int GetHashCode()
        {
            // Hashes Id only, matching Equals; a null Id hashes to 0.
            return this.Id == null ? 0 : this.Id.GetHashCode();
        }
    }
}
