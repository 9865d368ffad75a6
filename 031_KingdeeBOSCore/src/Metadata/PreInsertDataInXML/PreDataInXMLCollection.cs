/*
 * Root container for preset data read from XML, holding system-parameter rows in BAS_SYSPARAMETER,
 * which starts as an empty list. It resolves its own ORM entity type on demand.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

using System;
using System.Collections.Generic;


namespace Kingdee.BOS.Core.Metadata.PreInsertDataInXML
{
    /// <summary>
    /// 预置数据集类
    /// </summary>
    [Serializable]
    public class PreDataInXMLCollection : IDataEntityBase
    {
        public PreDataInXMLCollection()
        {
            this.BAS_SYSPARAMETER = new List<SystemParameterPreDataInXML>();

        }
        /// <summary>
        /// XML文件中系统参数类型数据
        /// </summary>
        [CollectionProperty]
        public List<SystemParameterPreDataInXML> BAS_SYSPARAMETER { get; set; }
        #region 实体缓存(ADO.NET Only)

        /// <summary>
        /// Filled lazily on the first GetDataEntityType call; marking it NonSerialized means a
        /// deserialized copy recomputes it from its runtime type.
        /// </summary>
        [NonSerialized]
        private IDataEntityType _dtCache;

        /// <summary>
        /// 记录内部缓存的实体类型，外部系统无需使用该成员
        /// </summary>
        public IDataEntityType GetDataEntityType()
        {
            if (_dtCache == null)
                _dtCache = OrmUtils.GetDataEntityType(this.GetType());
            return _dtCache;
        }

        #endregion
    }

}
