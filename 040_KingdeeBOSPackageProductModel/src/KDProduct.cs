/*
 * Maps subsystems and top classes, each with localized name rows, onto metadata tables for
 * PersistenceObject-based storage. Each constructor sets the table and key column, and Field
 * attributes pair each property with its column. A top class lists subsystems, and a subsystem
 * points back through TopClass and TopClassId. FName on both parents reads and writes the name of
 * the first localized row and creates that row on first assignment.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class KDSubSystem : PersistenceObject
    {
        public KDSubSystem()
        {
            this.SubSystem_Ls = new PersistenceObjectCollection<KDSubSystem_L>();
            TableName = "T_META_SUBSYSTEM";
            PrimaryKey = "FID";
        }
        /// <summary>
        /// Not initialised by the constructor, so it stays null until assigned.
        /// </summary>
        public List<KDFunction> Functions { get; set; }

        /// <summary>
        /// Excluded from XML, which keeps the parent-to-child-to-parent cycle out of serialization.
        /// </summary>
        [XmlIgnore]
        public KDTopClass TopClass { get; set; }

        [Field("Id", "FID")]
        public string Id { get; set; }
        [Field("TopClassId", "FTOPCLASSID")]
        public string TopClassId { get; set; }
        [Field("Number", "FNUMBER")]
        public string Number { get; set; }
        [Field("Seq", "FSEQ")]
        public int Seq { get; set; }
        [Field("Visible", "FVISIBLE")]
        public int Visible { get; set; }
        [Field("IsDefault", "FISDEFAULT")]
        public int IsDefault { get; set; }

        [XmlIgnore]
        public string FName
        {
            get
            {
                var v = this.SubSystem_Ls.PersistenceObjects.FirstOrDefault();
                if (v != null)
                {
                    return v.Name;
                }
                return null;
            }
            set
            {
                // On first set, a localized row is created with a new GUID key and a copy of the
                // current Id as its FID. Id must therefore be set before FName, because later
                // changes to Id are not carried to the row.
                var v = this.SubSystem_Ls.PersistenceObjects.FirstOrDefault();
                if (v == null)
                {
                    v = new KDSubSystem_L()
                    {
                        FPKID = Guid.NewGuid().ToString(),
                        Name = value,
                        Id = this.Id
                    };
                    this.SubSystem_Ls.PersistenceObjects.Add(v);
                }
                v.Name = value;
            }
        }

        public PersistenceObjectCollection<KDSubSystem_L> SubSystem_Ls { get; set; }
    }

    public class KDSubSystem_L : PersistenceObject
    {
        public KDSubSystem_L()
        {
            TableName = "T_META_SUBSYSTEM_L";
            PrimaryKey = "FPKID";
        }
        [Field("FName", "FName")]
        public string Name { get; set; }
        [Field("FDESCRIPTION", "FDESCRIPTION")]
        public string Description { get; set; }

        [Field("Id", "FID")]
        public string Id { get; set; }

        [Field("FPKID", "FPKID")]
        public string FPKID { get; set; }
    }

    public class KDTopClass : PersistenceObject
    {
        public KDTopClass()
        {
            this.KDTopClass_Ls = new PersistenceObjectCollection<KDTopClass_L>();
            TableName = "T_META_TOPCLASS";
            PrimaryKey = "FTOPCLASSID";
        }
        /// <summary>
        /// Overridden only to attach the FTOPCLASSID column mapping to the inherited Id.
        /// </summary>
        [Field("Id", "FTOPCLASSID")]
        public override string Id
        {
            get
            {
                return base.Id;
            }
            set
            {
                base.Id = value;
            }
        }
        [Field("FSEQ")]
        public int FSEQ { get; set; }

        [Field("FISDEFAULT")]
        public int FISDEFAULT { get; set; }

        [XmlIgnore]
        public string FName
        {
            get
            {
                var v = this.KDTopClass_Ls.PersistenceObjects.FirstOrDefault();
                if (v != null)
                {
                    return v.FNAME;
                }
                return null;
            }
            set
            {
                // The new localized row takes a GUID as its own Id, which is the FPKID key. It
                // copies the parent Id into FTOPCLASSID at that moment, so set Id first.
                var v = this.KDTopClass_Ls.PersistenceObjects.FirstOrDefault();
                if (v == null)
                {
                    v = new KDTopClass_L()
                    {
                        Id = Guid.NewGuid().ToString(),
                        FNAME = value,
                        FTOPCLASSID = this.Id
                    };
                    this.KDTopClass_Ls.PersistenceObjects.Add(v);
                }
                v.FNAME = value;
            }
        }

        /// <summary>
        /// Also left null by the constructor.
        /// </summary>
        public List<KDSubSystem> SubSystems { get; set; }

        public PersistenceObjectCollection<KDTopClass_L> KDTopClass_Ls { get; set; }
    }

    public class KDTopClass_L : PersistenceObject_L
    {
        public KDTopClass_L()
        {
            TableName = "T_META_TOPCLASS_L";
            PrimaryKey = "FPKID";
        }
        /// <summary>
        /// Maps the inherited Id onto the FPKID key column of the localized table.
        /// </summary>
        [Field("FPKID")]
        public override string Id
        {
            get
            {
                return base.Id;
            }
            set
            {
                base.Id = value;
            }
        }
        [Field("FTOPCLASSID")]
        public string FTOPCLASSID { get; set; }
    }
}
