/*
 * Persistence models that map objects to metadata tables. Each class sets its table and
 * primary-key column in its constructor, and the _L classes hold per-locale name and tooltip rows
 * kept in a PersistenceObjectCollection. KDFunction owns its detail functions and locale rows, and
 * its FName property reads the first locale row or creates one. FieldAttribute records a
 * property-to-column name pair that code reading these attributes can use.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// Common base holding the key value plus the table and key-column names; the members are
    /// virtual, so derived classes can override them.
    /// </summary>
    [Serializable]
    public class PersistenceObject
    {
        /// <summary>
        /// 标识（主键）
        /// </summary>
        public virtual string Id { get; set; }
        /// <summary>
        /// 表名
        /// </summary>
        public virtual string TableName { get; set; }
        /// <summary>
        /// 默认主键
        /// </summary>
        public virtual string PrimaryKey { get; set; }
    }

    /// <summary>
    /// KD持久对象
    /// </summary>
    public class KDDetailFunc : PersistenceObject
    {
        /// <summary>
        /// Fixes the table and key column and starts with an empty locale collection, so
        /// KDDetailFunc_Ls is non-null on a fresh instance.
        /// </summary>
        public KDDetailFunc()
        {
            this.KDDetailFunc_Ls = new PersistenceObjectCollection<KDDetailFunc_L>();
            this.TableName = "T_META_CONSOLEDETAIL";
            this.PrimaryKey = "FDETAILFUNCID";
        }

        /// <summary>
        /// The back-reference to the owning function is left out of XML, so it is null after
        /// deserialization until it is set again.
        /// </summary>
        [XmlIgnore]
        public KDFunction Function { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// 序号
        /// </summary>
        public int Seq { get; set; }

        public PersistenceObjectCollection<KDDetailFunc_L> KDDetailFunc_Ls { get; set; }
    }
    /// <summary>
    /// 持久层对象多语言项
    /// </summary>
    [Serializable]
    public class PersistenceObject_L : PersistenceObject
    {
        /// <summary>
        /// Every locale row defaults FLOCALEID to 2052 unless a caller or the deserializer sets
        /// another value.
        /// </summary>
        public PersistenceObject_L()
        {
            this.FLOCALEID = 2052;
        }

        /// <summary>
        /// 多语言
        /// </summary>
        [Field("FLOCALEID")]
        public virtual int FLOCALEID { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [Field("FNAME")]
        public virtual string FNAME { get; set; }
        /// <summary>
        /// 提示
        /// </summary>
        [Field("FTOOLTIPS")]
        public virtual string FTOOLTIPS { get; set; }
    }

    /// <summary>
    /// 一级单据类型
    /// </summary>
    public class KDDetailFunc_L : PersistenceObject_L
    {
        /// <summary>
        /// Detail-function locale rows live in their own table, keyed by FPKID.
        /// </summary>
        public KDDetailFunc_L()
        {
            this.TableName = "T_META_CONSOLEDETAIL_L";
            this.PrimaryKey = "FPKID";
        }
    }

    /// <summary>
    /// KD功能单据类型
    /// </summary>
    public class KDFunction : PersistenceObject
    {
        /// <summary>
        /// DetailFuncs is not initialized here, unlike KDFunction_Ls, so it stays null until it is
        /// assigned.
        /// </summary>
        public KDFunction()
        {
            this.KDFunction_Ls = new PersistenceObjectCollection<KDFunction_L>();
            //表名
            this.TableName = "T_META_CONSOLESUBFUNC";
            //主键
            this.PrimaryKey = "FSUBFUNCID";
        }

        /// <summary>
        /// 二级单据集合
        /// </summary>
        public System.Collections.Generic.List<KDDetailFunc> DetailFuncs { get; set; }

        /// <summary>
        /// 所属子系统，主要为了获取功能的上级标识
        /// </summary>
        [XmlIgnore]
        public KDSubSystem SubSystem { get; set; }

        /// <summary>
        /// 功能标识
        /// </summary>
        [Field("SubFuncId", "FSUBFUNCID")]
        public string SubFuncId { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        [Field("Number", "FNUMBER")]
        public string Number { get; set; }
        /// <summary>
        /// 所属子系统
        /// </summary>
        [Field("SubSystemId", "FSUBSYSTEMID")]
        public string SubSystemId { get; set; }
        /// <summary>
        /// 序号
        /// </summary>
        [Field("Seq", "FSEQ")]
        public int Seq { get; set; }

        /// <summary>
        /// 类型集合--不映射属性
        /// </summary>
        public PersistenceObjectCollection<KDFunction_L> KDFunction_Ls { get; set; }

        /// <summary>
        /// 默认名称--不映射属性
        /// </summary>
        [XmlIgnore]
        public string FName
        {
            get
            {
                // Only the first locale row counts: an empty collection gives null and the rows
                // for other locales are ignored.
                KDFunction_L f_L = this.KDFunction_Ls.PersistenceObjects.FirstOrDefault();
                return f_L == null ? null : f_L.FNAME;
            }
            set
            {
                // A row is created only when none exists, with a new GUID key and SubFuncId copied
                // from Id at that moment, so setting Id later does not update it; repeated sets
                // rewrite that same first row instead of adding rows.
                KDFunction_L f_L = this.KDFunction_Ls.PersistenceObjects.FirstOrDefault();
                if (f_L == null)
                {
                    f_L = new KDFunction_L() { Id = System.Guid.NewGuid().ToString(), FNAME = value, SubFuncId = this.Id };
                    this.KDFunction_Ls.PersistenceObjects.Add(f_L);
                }
                f_L.FNAME = value;
            }
        }
        
    }
    /// <summary>
    /// 单据类型多语言项
    /// </summary>
    public class KDFunction_L : PersistenceObject_L
    {
        public KDFunction_L()
        {
            this.TableName = "T_META_CONSOLESUBFUNC_L";
            this.PrimaryKey = "FPKID";
        }
        /// <summary>
        /// 功能标识
        /// </summary>
        [Field("SubFuncId", "FSUBFUNCID")]
        public string SubFuncId { get; set; }
    }

    [Serializable]
    public class PersistenceObjectCollection<T>
    {
        /// <summary>
        /// Starts with an empty list, so FName can call FirstOrDefault and Add on a fresh
        /// collection without a null check.
        /// </summary>
        public PersistenceObjectCollection()
        {
            this.PersistenceObjects = new System.Collections.Generic.List<T>();
        }

        /// <summary>
        /// 持久对象项
        /// </summary>
        public System.Collections.Generic.List<T> PersistenceObjects { get; set; }
    }

    /// <summary>
    /// 字段特性
    /// </summary>
    [Serializable]
    public class FieldAttribute : System.Attribute
    {
        /// <summary>
        /// Passes null as the column name, which the main constructor turns into the property name.
        /// </summary>
        public FieldAttribute(string propertyName)
            : this(propertyName, null)
        {
        }

        public FieldAttribute(string propertyName, string fieldName)
        {
            this.PropertyName = propertyName;
            // A null, empty or whitespace column name falls back to the property name, so
            // Field("FLOCALEID") gives FieldName "FLOCALEID".
            if (string.IsNullOrWhiteSpace(fieldName))
            {
                this.FieldName = propertyName;
            }
            else
            {
                this.FieldName = fieldName;
            }
        }

        /// <summary>
        /// 属性名
        /// </summary>
        public string PropertyName { get; set; }
        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }

    }
}
