/*
 * Binds XML preset-data elements to ORM entity types and maps data-type keys to the service
 * classes that handle them. The static constructor fills both lookup tables once. The element name
 * PreDataInXMLCollection maps to its entity type, and BAS_SYSPARAMETER maps to an
 * assembly-qualified service type name. TryBindToType answers only from the first table and
 * ignores element attributes.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.PreInsertDataInXML
{
    public class PreInsertDataDcxmlBinderInXML : DcxmlBinder
    {
        protected static Dictionary<string, IDataEntityType> _dctDataEntityType;

        static PreInsertDataDcxmlBinderInXML()
        {
            _dctDataEntityType = new Dictionary<string, IDataEntityType>();
            _dctPreInsertInXMLService = new Dictionary<string, string>();
            //////////////////////////////////集合//////////////////////////////////////
            _dctDataEntityType.Add("PreDataInXMLCollection", OrmUtils.GetDataEntityType(typeof(PreDataInXMLCollection)));
            //////////////////////////////////服务类注册//////////////////////////////////////
            _dctPreInsertInXMLService.Add("BAS_SYSPARAMETER", "Kingdee.BOS.App.Core.PreInsertDataInXML.SystemParameterPreData,Kingdee.BOS.App.Core");
        }
        protected static Dictionary<string, string> _dctPreInsertInXMLService;
        /// <summary>
        /// 根据类型返回XML文件预置的服务类接口，用于增删改查
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IPreInsertDataServiceInXML GetPIXServiceInstance(string type)
        {
            // A new service instance is created on every call. Null is returned when the key is
            // not registered or Type.GetType cannot load the named type. A loaded type that does
            // not implement IPreInsertDataServiceInXML throws InvalidCastException.
            string qualifiedName;
            if (_dctPreInsertInXMLService.TryGetValue(type, out qualifiedName))
            {
                var sysDataType = Type.GetType(qualifiedName);
                if (sysDataType != null)
                {
                    return (IPreInsertDataServiceInXML)Activator.CreateInstance(sysDataType);
                }
            }
            return null;
        }

        protected static ServicesContainer _mapServer;

        public override bool TryBindToType(string elementName, IDictionary<string, string> attributes, out IDataEntityType result)
        {
            return _dctDataEntityType.TryGetValue(elementName, out result);
        }

        /// <summary>
        /// Resolves from the runtime type of the object, so a null dataEntity throws
        /// NullReferenceException.
        /// </summary>
        public override IDataEntityType GetDataEntityType(object dataEntity)
        {
            return OrmUtils.GetDataEntityType(dataEntity.GetType());
        }

    }


}
