/*
 * Describes one SQL script entry in a package's XML: the file name is the element text, and
 * attributes carry its target, component path, SQL syntax, statement separator, order and
 * versioning rules. Runtime-only data such as the loaded SQL or XML text and the resolved
 * source-control paths are marked XmlIgnore, so they are never written to the package file.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using System.Collections.Generic;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class SqlScript : IComponentItem
    {
        /// <summary>
        /// Defaults to an empty file name and id, KSQL syntax, semicolon-separated statements and
        /// the CompileAndPackage target, so a script read from XML that lacks these attributes
        /// keeps these values.
        /// </summary>
        public SqlScript()
            : base()
        {
            this.ScriptFileName = string.Empty;
            this.SqlSyntaxType = SqlSyntaxType.KSQL;
            this.Assertion = AssertionType.Semicolon;
            this.Id = "";
            Target = ItemTarget.CompileAndPackage;
        }

        /// <summary>
        /// 指定当前脚本是用于安装还是卸载
        /// </summary>
        [XmlAttribute]
        public ItemTarget Target { get; set; }

        /// <summary>
        /// 脚本文件名（可以放在带路径）
        /// </summary>
        [XmlText()]
        public string ScriptFileName { get; set; }
        /// <summary>
        /// 待编译的脚本模块路径,组件dir值
        /// </summary>
        [XmlAttribute()]
        public string ComponentPath { get; set; }
        /// <summary>
        /// 语法
        /// </summary>
        [XmlAttribute()]
        public SqlSyntaxType SqlSyntaxType { get; set; }
        /// <summary>
        /// 语法类型
        /// </summary>
        [XmlAttribute()]
        public AssertionType Assertion { get; set; }
        /// <summary>
        /// 执业序号
        /// </summary>
        [XmlAttribute()]
        public int Seq { get; set; }
        [XmlAttribute()]
        public string Id { get; set; }

        /// <summary>
        /// 保存脚本内容
        /// </summary>
        [XmlIgnore()]
        public StringBuilder SqlContent { get; set; }

        /// <summary>
        /// 保存XML内容
        /// </summary>
        [XmlIgnore()]
        public string XmlContent { get; set; }

        [XmlAttribute()]
        public Scope UniqueScope { get; set; }

        [XmlAttribute()]
        public VerRule VerRule { get; set; }

        [XmlAttribute]
        public int Level { get; set; }

        
        /// <summary>
        /// Name reads and writes the same field as ScriptFileName, so the file name appears both as
        /// element text and as this attribute, and setting either one changes both.
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get
            {
                return this.ScriptFileName;
            }
            set
            {
                this.ScriptFileName = value;
            }
        }

        public virtual PreSaveResult PreSave()
        {
            throw new NotImplementedException();
        }
      
        /// <summary>
        /// Filled in by DataModel when it enumerates its component items: one path built from the
        /// package's config folder, or one per component for a link.
        /// </summary>
        [XmlIgnore]
        public List<string> SccComponentPath
        { get; set; }

        [XmlIgnore]
        public string SqlScriptFullPath { get; set; }

    }
}
