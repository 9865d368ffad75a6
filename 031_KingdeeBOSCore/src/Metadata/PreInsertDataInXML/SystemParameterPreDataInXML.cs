/*
 * Holds one row of system-parameter preset data read from XML. It converts to and from a
 * DynamicObject whose properties are FOrgNumber, FACCTBOOKID, FPARAMETEROBJID, FAcctPolicyNumber
 * and FPARAMETERS. The constructor starts the strings empty, the book id at zero and Parameters as
 * null.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.PreInsertDataInXML
{
    /// <summary>
    /// XML文件系统参数类
    /// </summary>
    public class SystemParameterPreDataInXML
    {
        public SystemParameterPreDataInXML()
        {
            this.OrgNumber = "";
            this.AcctBookID = 0 ;
            this.AcctPolicyNumber = "";
            this.ParameterObjID = "";
            this.Parameters = null;
        }
        /// <summary>
        /// 组织编码
        /// </summary>
        [SimpleProperty]
        public string OrgNumber { get; set; }
        /// <summary>
        /// 账簿内码
        /// </summary>
        [SimpleProperty]
        public long AcctBookID { get; set; }
        /// <summary>
        /// 参数对象标识
        /// </summary>
        [SimpleProperty]
        public string ParameterObjID { get; set; }
        /// <summary>
        /// 参数信息集
        /// </summary>
        [ComplexProperty]
        public string Parameters { get; set; }
        /// <summary>
        /// 会计政策编码
        /// </summary>
        [SimpleProperty]
        public string AcctPolicyNumber { get; set; }
        /// <summary>
        /// 转化为实体对象
        /// </summary>
        public DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            // Copies the five values unchanged into a new object of the given type.
            DynamicObject result = new DynamicObject(dynamicObjectType);
            result["FOrgNumber"] = OrgNumber;
            result["FACCTBOOKID"] = AcctBookID;
            result["FPARAMETEROBJID"] = ParameterObjID;
            result["FAcctPolicyNumber"] = AcctPolicyNumber;
            result["FPARAMETERS"] = Parameters;
            return result;
        }
        /// <summary>
        /// 实体对象值赋值
        /// </summary>
        public void SetValue(DynamicObject dy)
        {
            // Strings are read with as, so a value that is not a string becomes null rather than
            // throwing. Convert.ToInt64 turns a null book id into 0 and throws on text that is not
            // a number.
            this.OrgNumber = dy["FOrgNumber"] as string;
            this.AcctBookID = Convert.ToInt64(dy["FACCTBOOKID"]);
            this.AcctPolicyNumber = dy["FAcctPolicyNumber"] as string;
            this.ParameterObjID = dy["FPARAMETEROBJID"] as string;
            this.Parameters = dy["FPARAMETERS"] as string;
        }
    }
}
