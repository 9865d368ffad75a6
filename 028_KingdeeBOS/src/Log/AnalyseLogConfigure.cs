/*
 * Holds the log-upload settings as an ORM data entity and supplies what is needed to serialize it
 * to DCXML. The constructor seeds defaults. IsEqual compares two instances on their three numeric
 * settings. GetDataEntityType looks up the ORM metadata for the runtime type on first use and
 * caches it. GetDcxmlSerializer builds a serializer whose binder maps the element name
 * "AnalyseLogConfigure" to the same type's metadata, so deserialization can resolve it.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 日志上传配置
    /// </summary>
    [Serializable, DataEntityType]
    public class AnalyseLogConfigure : IDataEntityBase
    {
        /// <summary>
        /// 初始化 <see cref="AnalyseLogConfigure"/> 类的新实例
        /// </summary>
        public AnalyseLogConfigure()
        {
            // Defaults are 10 upload processes, 20 logs per upload and 200 KB per task, in the
            // units the property docs give.
            this.ClientNo = 10;
            this.ClientDataNo = 20;
            this.SingleDataSize = 200;
            // UpdateTime starts as DateTime.MinValue formatted with this pattern, so an unset
            // configuration carries a fixed placeholder timestamp rather than null.
            this.UpdateTime = DateTime.MinValue.ToString("yyyyMMddhhmmss");
        }

        /// <summary>
        /// 日志上传进程数
        /// </summary>
        [SimpleProperty(true)]
        public int ClientNo { get; set; }

        /// <summary>
        /// 每次上传日志数量
        /// </summary>
        [SimpleProperty(true)]
        public int ClientDataNo { get; set; }

        /// <summary>
        /// 每次任务上传数据的字节数 KB
        /// </summary>
        [SimpleProperty(true)]
        public int SingleDataSize { get; set; }

        /// <summary>
        /// 最近更新时间
        /// </summary>
        [SimpleProperty(true)]
        public string UpdateTime { get; set; }

        /// <summary>
        /// 判断两个日志配置是否相同
        /// </summary>
        /// <param name="configure1"></param>
        /// <param name="configure2"></param>
        /// <returns></returns>
        public static bool IsEqual(AnalyseLogConfigure configure1, AnalyseLogConfigure configure2)
        {
            // Two nulls count as equal and exactly one null counts as unequal, so callers can pass
            // a missing configuration without checking it first.
            if (configure1 == null && configure2 == null)
            {
                return true;
            }
            if (configure1 == null || configure2 == null)
            {
                return false;
            }

            // UpdateTime takes no part in the comparison, so two configurations that differ only
            // in their update time are equal.
            if (configure1.ClientDataNo == configure2.ClientDataNo && configure1.ClientNo == configure2.ClientNo
                && configure1.SingleDataSize == configure2.SingleDataSize)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// DCXML序列化与反序列化
        /// </summary>
        public static DcxmlSerializer GetDcxmlSerializer()
        {
            // Each call returns a new serializer, but the binder's type table is static and is
            // built only once.
            DcxmlBinder dcxmlBinder = new AnalyseLogConfigureBinder();
            DcxmlSerializer dcxmlSerializer = new DcxmlSerializer(dcxmlBinder);

            return dcxmlSerializer;
        }
        [NonSerialized]
        private IDataEntityType _dtCache;

        /// <summary>获取Orm数据实体对象的元数据
        /// </summary>
        /// <returns>Orm数据实体对象的元数据</returns>
        public IDataEntityType GetDataEntityType()
        {
            // The metadata is looked up once per instance and reused. The field is NonSerialized,
            // so a deserialized copy looks it up again on its first call.
            if (_dtCache == null)
            {
                _dtCache = OrmUtils.GetDataEntityType(this.GetType());
            }
            return _dtCache;
        }
    }

    /// <summary>
    /// DataEntityBinder for class AnalyseLogConfigure
    /// </summary>
    public class AnalyseLogConfigureBinder : DcxmlBinder
    {
        /// <summary>
        /// Filled once by the static constructor and only read after that.
        /// </summary>
        private static Dictionary<string, IDataEntityType> _dts;

        static AnalyseLogConfigureBinder()
        {
            _dts = new Dictionary<string, IDataEntityType>();
            _dts.Add("AnalyseLogConfigure", OrmUtils.GetDataEntityType(typeof(AnalyseLogConfigure)));
        }

        ///<summary>
        ///根据元素名称获取绑定的实体类型
        ///</summary>
        public override bool TryBindToType(string elementName, IDictionary<string, string> attributes, out IDataEntityType result)
        {
            // An unknown element name returns false with result null instead of throwing.
            return _dts.TryGetValue(elementName, out result);
        }
    }
}
