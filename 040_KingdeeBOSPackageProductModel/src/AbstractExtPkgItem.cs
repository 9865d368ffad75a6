/*
 * Serializable base model for an extension-package entry, holding output directory, order, name
 * and component path, and starting out as compile-and-package. Entries sort by Seq through
 * CompareTo, so sorting a list of them orders it by ascending Seq. PreSave reports an update for
 * every entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 扩展包项目，分为子项目与链接项
    /// </summary>
    [KnownType(typeof(AssemblyModel))]
    [KnownType(typeof(DataModel))]
    [Serializable]
    public class AbstractExtPkgItem : IComponentItem, IComparable
    {
        public AbstractExtPkgItem()
        {
            // Every new entry starts as CompileAndPackage; a caller or the XML deserializer can
            // overwrite this after the constructor runs.
            this.Target = ItemTarget.CompileAndPackage;
        }

        /// <summary>
        /// 生成打包方式
        /// </summary>
        public ItemTarget Target { get; set; }

        /// <summary>
        /// 输出目录
        /// </summary>
        public string OutDir { get; set; }
        /// <summary>
        /// 顺序
        /// </summary>
        public int Seq { get; set; }
        /// <summary>
        /// 名称（不可见）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 组件路径（不可见）
        /// </summary>
        public string ComponentPath { get; set; }
        /// <summary>
        /// 对象预存储
        /// </summary>
        /// <returns></returns>
        public virtual PreSaveResult PreSave()
        {
            //任何时候均更新
            return new PreSaveResult(this, PreSaveType.Update);
        }

        /// <summary>
        /// 子组件文件列表
        /// </summary>
        [XmlIgnore]
        public List<string> SccComponentPath { get; set; }

        /// <summary>
        /// Compares by Seq only, so two entries with the same Seq compare as 0 and their relative
        /// order after a sort is not fixed.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.Seq.CompareTo((obj as AbstractExtPkgItem).Seq);
        }
    }
}
