/*
 * Describes one segment of a bill code rule and copies it to and from a DynamicObject row. A
 * segment holds its sequence, type, length, separators, padding, and the numbering seed and step.
 * BillCodeRuleObject.BuildDynamicObject calls BuildDynamicObject here once for each entry and
 * passes the entry row type. Through SetValue, any null text field becomes an empty string via
 * GetString.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    /// <summary>
    /// 单据编码规则
    /// 2013-09-12
    /// </summary>
    [Serializable]
    public class CodeRuleEntry : AbstractPreInsertData
    {
        /// <summary>
        /// These starting values match the DefaultValue attributes below: a single space for the
        /// text fields and an empty string for Format.
        /// </summary>
        public CodeRuleEntry() {
            this.ProjectValue = " ";
            this.ReChar = " ";
            this.Format = "";
            this.Seperator = " ";
            this.AddChar = " ";
        }

        [SimpleProperty]
        public Int16 Seq { get; set; }

        [SimpleProperty]
        public int ProjectType { get; set; }

        [SimpleProperty]
        public string ProjectID { get; set; }

        [SimpleProperty]
        public Int16 Length { get; set; }

        [SimpleProperty]
        public Boolean CutStyle { get; set; }

        [System.ComponentModel.DefaultValueAttribute(" ")]
        [SimpleProperty]
        public string Seperator { get; set; }

        [SimpleProperty]
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Format { get; set; }

        [SimpleProperty]
        [System.ComponentModel.DefaultValueAttribute(" ")]
        public string AddChar { get; set; }

        [System.ComponentModel.DefaultValueAttribute(" ")]
        [SimpleProperty]
        public string ReChar { get; set; }

        [SimpleProperty]
        public Boolean AddStyle { get; set; }

        [SimpleProperty]
        public Int16 ProjectProperty { get; set; }

        [System.ComponentModel.DefaultValueAttribute(" ")]
        [SimpleProperty]
        public string ProjectValue { get; set; }

        [SimpleProperty]
        public decimal Seed { get; set; }

        [SimpleProperty]
        public decimal Increment { get; set; }
        [SimpleProperty]
        public Boolean CodeOnlyBy { get; set; }
        [SimpleProperty]
        public Boolean CodeElement { get; set; }

        public override void SetValue(DynamicObject dynamicObject)
        {
            base.SetValue(dynamicObject);

            // Id is the one text read that uses ToString directly, so it throws on null; the other
            // text keys go through GetString.
            this.Id = dynamicObject["Id"].ToString();

            // Convert.ToInt16 turns null into 0 but throws OverflowException for values outside
            // -32768 to 32767, such as 40000; Length and ProjectProperty follow the same rule.
            Seq = Convert.ToInt16(dynamicObject["Seq"]);

            ProjectType = Convert.ToInt32((dynamicObject["ProjectType"]));

            // GetString maps a null to an empty string, not to the single-space default the
            // constructor sets.
            ProjectID = GetString(dynamicObject["ProjectID"]);

            Length = Convert.ToInt16(dynamicObject["Length"]);
            CutStyle = Convert.ToBoolean(dynamicObject["CutStyle"]);

            // After reading, a null Seperator becomes "" rather than " ", so building the row
            // again writes "".
            Seperator = GetString(dynamicObject["Seperator"]);
            Format = GetString(dynamicObject["Format"]);
            AddChar = GetString(dynamicObject["AddChar"]);
            AddStyle = Convert.ToBoolean(dynamicObject["AddStyle"]);
            ReChar = GetString(dynamicObject["ReChar"]);
            ProjectProperty = Convert.ToInt16(dynamicObject["ProjectProperty"]);
            ProjectValue = GetString(dynamicObject["ProjectValue"]);

            // Seed and Increment are read as decimal, and a null value becomes 0.
            Seed = Convert.ToDecimal(dynamicObject["Seed"]);
            Increment = Convert.ToDecimal(dynamicObject["Increment"]);
            CodeOnlyBy = Convert.ToBoolean(dynamicObject["CodeOnlyBy"]);
            CodeElement = Convert.ToBoolean(dynamicObject["CodeElement"]);
        }

        /// <summary>
        /// Writes back every key that SetValue reads, including Id, without converting the text
        /// fields, so an empty string stays empty.
        /// </summary>
        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            DynamicObject objs = base.BuildDynamicObject(dynamicObjectType);
            objs["Id"] = this.Id;
            objs["Seq"] = this.Seq;
            objs["ProjectType"] = this.ProjectType;
            objs["ProjectID"] = this.ProjectID;
            objs["Length"] = this.Length;
            objs["CutStyle"] = this.CutStyle;
            objs["Seperator"] = this.Seperator;
            objs["Format"] = this.Format;
            objs["AddChar"] = this.AddChar;
            objs["AddStyle"] = this.AddStyle;
            objs["ReChar"] = this.ReChar;
            objs["ProjectProperty"] = this.ProjectProperty;
            objs["ProjectValue"] = this.ProjectValue;
            objs["Seed"] = this.Seed;
            objs["Increment"] = this.Increment;
            objs["CodeOnlyBy"] = this.CodeOnlyBy;
            objs["CodeElement"] = this.CodeElement;
            return objs;
        }

        /// <summary>
        /// Returns an empty string for null and the value's ToString otherwise; for example, a
        /// stored 5 becomes "5".
        /// </summary>
        private string GetString(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            else
            {
                return obj.ToString();
            }
        }
    }
}
