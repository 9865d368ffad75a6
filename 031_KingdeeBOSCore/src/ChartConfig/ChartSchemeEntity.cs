/*
 * A serializable record of a chart scheme: the form and user it belongs to, its id, localized name
 * and sequence, and the ChartEntity it owns. Both constructors create an empty ChartEntity and set
 * Seq to 1, so a new instance never starts with a null chart. CopySetting copies only the identity
 * fields onto another instance.
 */
using System;
using System.Xml.Serialization;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.ChartConfig
{
    /// <summary>
    /// 方案
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ChartSchemeEntity
    {
        #region construction 

        public ChartSchemeEntity()
        {
            this.ChartEntity = new ChartEntity();
            Seq = 1;
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="formId"></param>
        public ChartSchemeEntity(long userID,string formId)
        {
            this.ChartEntity=new ChartEntity();
            UserID = userID;
            FormID = formId;
            Seq = 1;
        }
        #endregion
        /// <summary>
        /// 默认方案ID
        /// </summary>
        public  static string DEFAULT_SCHEME_ID="defaultSchemeID";

        /// <summary>
        /// 默认方案名
        /// </summary>
        public  static string DEFAULT_SCHEME_NAME ="Default Scheme";


        private LocaleValue schemeName;

        /// <summary>
        /// 表单ID
        /// </summary>
        public string FormID
        {
            get;
            set;
        }

        /// <summary>
        /// 方案ID
        /// </summary>
        public string SchemeID
        {
            get;
            set;
        }

        /// <summary>
        /// 方案名称
        /// </summary>
        public LocaleValue SchemeName
        {
            get { return schemeName; }
            set { schemeName = value; }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID
        {
            get;
            set;
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Seq
        {
            get;
            set;
        }

        /// <summary>
        /// 图表对象
        /// </summary>
        public ChartEntity ChartEntity
        {
            get;
            set;
        }

        public override string ToString()
        {
            // Turning the object into text yields the scheme name.
            return this.SchemeName;
        }

        /// <summary>
        /// Copies from this instance into the argument: id, name, form and user. The target's Seq
        /// and ChartEntity are left as they are. Because the method is virtual, a derived class can
        /// override it to copy more.
        /// </summary>
        public virtual void CopySetting(ChartSchemeEntity schemeentity)
        {
            schemeentity.SchemeID = this.SchemeID;
            schemeentity.SchemeName = this.SchemeName;
            schemeentity.FormID = this.FormID;
            schemeentity.UserID = this.UserID;
        }
    }//end class
}
