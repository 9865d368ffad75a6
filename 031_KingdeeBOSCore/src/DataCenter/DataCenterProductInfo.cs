/*
 * Holds a data center's standard product version state and converts it to and from XML. The
 * account type and the BOS version text are both stored in the DataCenterVersion object that the
 * constructor creates, so the property setters depend on it being non-null. A single static
 * DcxmlSerializer, built with a DataCenterProductInfoBinder, is shared by SerializeToXml and
 * DeserializeFromXml.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Kingdee.BOS.Core.DataCenter
{
    /// <summary>
    /// 数据中心产品信息
    /// </summary>
    [Serializable, DataEntityType]
    public sealed class DataCenterProductInfo : IDataEntityBase
    {
        /// <summary>
        /// 标准产品的ID
        /// </summary>
        public const string ProductID = "S4S003S001";
        /// <summary>
        /// Built once when the type is initialized and reused by every serialize and deserialize
        /// call.
        /// </summary>
        private static DcxmlSerializer sz = GetDcxmlSerializer();
        /// <summary>
        /// NonSerialized only keeps the cache out of runtime binary serialization; after such a
        /// round trip it is null and GetDataEntityType looks it up again.
        /// </summary>
        [NonSerialized]
        private IDataEntityType _dtCache;
        /// <summary>
        /// 账套类型
        /// </summary>
        [NonSerialized]
        private string accountType;

        public DataCenterProductInfo()
        {
            // Created here because the private setter is not assigned anywhere else in this class,
            // and the AccountType and version setters write into this object.
            DataCenterVersion = new DataCenterProductVersion();
        }

        #region 字段

        /// <summary>
        /// 账套类型
        /// </summary>
        [SimpleProperty(true)]
        public string AccountType
        {
            get { return accountType; }
            set
            {
                accountType = value;
                // The value is also pushed into DataCenterVersion, so the two stay in step only
                // when set through this property.
                DataCenterVersion.AccttypeNum = value;
            }
        }

        /// <summary>
        /// 账套版本
        /// </summary>
        [SimpleProperty(true), XmlElement("CurrentAccountBasedBOSVersion")]
        public string CurrentAccountBasedBOSVersion
        {
            get
            {
                return this.DataCenterVersion.ToString();
            }
            set
            {
                string[] stArray = value.Split(new char[] { '.' });
                int num = (stArray.Length < 4) ? 4 : stArray.Length;
                string[] stArray2 = new string[num];
                for (int i = 0; i < num; i++)
                {
                    if (i >= stArray.Length)
                    {
                        stArray2[i] = "0";
                    }
                    else
                    {
                        stArray2[i] = stArray[i];
                    }
                }
                this.DataCenterVersion.CurrentAccountBasedBOSVersion = string.Join(".", stArray2);
            }
        }

        public DataCenterStatusType DataCenterStatus { get; set; }
        /// <summary>
        /// 当前数据中心基于的标准产品(BOS平台)的数字版本号(例如5.4.20)
        /// </summary>
        public DataCenterProductVersion DataCenterVersion { get; private set; }

        public Version DataCenterBasedBOSVersion
        {
            get
            {
                // The Version constructor throws if the main version text is not in a dotted
                // numeric form it accepts.
                return new Version(DataCenterVersion.GetMainVersion());
            }
        }

        public Version PublishedBOSVersion
        {
            get
            {
                // Returns the same value as the static PublishedProductVersion.
                return new Version(6, 0);
            }
        }

        /// <summary>
        /// 已经发布的标准产品最高的数字版本号（6.0）
        /// </summary>
        public static Version PublishedProductVersion
        {
            get
            {
                return new Version(6, 0);
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 序列化成Xml
        /// </summary>
        /// <returns></returns>
        public String SerializeToXml()
        {

            StringBuilder sb = new StringBuilder();

            // The writer must be disposed before reading sb, since disposing flushes any buffered
            // output into the builder.
            using (XmlWriter xw = System.Xml.XmlWriter.Create(sb))
            {
                sz.Serialize(xw, this, null);
            }
            return sb.ToString();
        }

        private static DcxmlSerializer GetDcxmlSerializer()
        {
            DcxmlBinder su = new DataCenterProductInfoBinder();
            DcxmlSerializer ss = new DcxmlSerializer(su);
            return ss;
        }

        /// <summary>
        /// XML反序列化
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DataCenterProductInfo DeserializeFromXml(string value)
        {

            object obj = null;
            using (XmlTextReader xml = new XmlTextReader(value, XmlNodeType.Document, null))
            {
                // Prohibiting DTDs makes the reader throw on a DOCTYPE, and a null resolver means
                // no external resource is fetched.
                xml.DtdProcessing = DtdProcessing.Prohibit;
                xml.XmlResolver = null;
                obj = sz.Deserialize(xml, null);
            }
            // The cast yields null when the XML holds some other root type.
            return obj as DataCenterProductInfo;
        }

        public IDataEntityType GetDataEntityType()
        {
            if (this._dtCache == null)
            {
                this._dtCache = OrmUtils.GetDataEntityType(GetType());
            }
            return this._dtCache;
        }
        #endregion



    }
}
