/*
 * Holds network-control pre-insert data. NetWorkCtrlInfo keeps separate lists of controlled
 * objects and mutex objects, and NetWorkCtrlInfo_L keeps their localized names. NetworkCtrlObject
 * and NetworkCtrlMutexObject read and write their own fields. Their BuildDynamicObject starts from
 * a new DynamicObject instead of the base result. Every SetValue here throws ArgumentNullException
 * with a localized message when given null.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.NetworkCtrl;

namespace Kingdee.BOS.Core.Metadata.PreInsertData.NetWorkCtrl
{
    /// <summary>
    /// 网络互斥及被影响对象类
    /// </summary>
    [Serializable]
    public class NetWorkCtrlInfo : AbstractPreInsertData
    {
        public NetWorkCtrlInfo() : base()
        {
            // Both lists are created here, so the Add methods can append without null checks.
            this.NetworkCtrlObjs = new List<NetworkCtrlObject>();
            this.NetworkCtrlMutexObjs = new List<NetworkCtrlMutexObject>();
        }

        /// <summary>
        /// 网控对象集合
        /// </summary>
        [CollectionProperty]
        public List<NetworkCtrlObject> NetworkCtrlObjs { get; set; }
        /// <summary>
        /// 网控互斥对象集合
        /// </summary>
        [CollectionProperty]
        public List<NetworkCtrlMutexObject> NetworkCtrlMutexObjs { get; set; }
       //两个方法是为了预置方便新增互斥对象后，也新增被影响对象
        public void AddNetCtrlObj(NetworkCtrlObject obj)
        {
            this.NetworkCtrlObjs.Add(obj);
        }
        public void AddNetCtrlMutexObj(NetworkCtrlMutexObject obj)
        {
            this.NetworkCtrlMutexObjs.Add(obj);
        }
    }
    /// <summary>
    /// 网络互斥及被影响对象类 多语言
    /// </summary>
    [Serializable]
    public  class NetWorkCtrlInfo_L : AbstractPreInsertData_L
    {
        public NetWorkCtrlInfo_L() : base()
        {
            this.Items = new List<NetworkCtrlObject_L>();
        }
        /// <summary>
        /// 网控对象集合
        /// </summary>
        [CollectionProperty]
        public List<NetworkCtrlObject_L> Items { get; set; }

        public void AddNetCtrlObjL(NetworkCtrlObject_L obj)
        {
            // Items is created in the constructor, so this works unless the property is later set
            // to null.
            Items.Add(obj);
        }
    }

    /// <summary>
    /// 网控互斥对象
    /// </summary>
    [Serializable]
    public  class NetworkCtrlMutexObject : AbstractPreInsertData
    {
        public NetworkCtrlMutexObject() : base()
        {
           
        }
        [SimpleProperty]
        public string NetCtrlID { get; set; }
        [SimpleProperty]
        public string MutexObjID { get; set; }
        /// <summary>
        /// 设值值
        /// </summary>
        /// <param name="dynamicObject"></param>
        public override void SetValue(DynamicObject dynamicObject)
        {
            if (dynamicObject ==null)
            {
                // The message text comes from ResManager under the given resource key for the
                // framework subsystem.
                throw new ArgumentNullException(ResManager.LoadKDString("网络互斥对象为Null", "002024030011536", SubSystemType.FRAMEWORK));
            }
            // Id is read directly instead of through base.SetValue. ToString throws
            // NullReferenceException if Id, NetCtrlID or MutexObjID is null.
            this.Id = dynamicObject["Id"].ToString();
            this.NetCtrlID = dynamicObject["NetCtrlID"].ToString();
            this.MutexObjID = dynamicObject["MutexObjID"].ToString();
        }
        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            // A new object of the given type is used, so only these three properties are set on
            // it.
            DynamicObject dynamicObject = new DynamicObject(dynamicObjectType);
            dynamicObject["Id"] = this.Id;
            dynamicObject["NetCtrlID"] = this.NetCtrlID;
            dynamicObject["MutexObjID"] = this.MutexObjID;
            return dynamicObject;
        }
    }
    /// <summary>
    /// 网控受影响对象
    /// </summary>
    [Serializable]
    public  class NetworkCtrlObject : AbstractPreInsertData
    {
        public NetworkCtrlObject() : base()
        {
           
        }
        /// <summary>
        /// 启用 生效
        /// </summary>
        [SimpleProperty]
        public bool Start { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        [SimpleProperty]
        public string NetCtrlNumber { get; set; }
        /// <summary>
        /// 元对象
        /// </summary>
        [SimpleProperty]
        public string MetaObjectID { get; set; }
        /// <summary>
        /// 操作标识绑定
        /// </summary>
        [SimpleProperty]
        public string OperationID { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        [SimpleProperty]
        public NetworkCtrlType Type { get; set; }
        /// <summary>
        /// 是否默认数据
        /// </summary>
        [SimpleProperty]
        public bool IsDefault { get; set; }

        public override void SetValue(DynamicObject dynamicObject)
        {
            if (dynamicObject == null)
            {
                throw new ArgumentNullException(ResManager.LoadKDString("网控对象为空", "002024030011539", SubSystemType.FRAMEWORK));
            }
            // The Id, Number, MetaObjectID and OperationID values must be non-null for ToString;
            // Convert.ToBoolean turns a null Start or IsDefault into false.
            this.Id = dynamicObject["Id"].ToString();
            this.Start= Convert.ToBoolean(dynamicObject["Start"]);
            // The row's Number property feeds NetCtrlNumber, which BuildDynamicObject writes back
            // under Number.
            this.NetCtrlNumber = dynamicObject["Number"].ToString();
            this.IsDefault= Convert.ToBoolean(dynamicObject["IsDefault"]);
            this.MetaObjectID = dynamicObject["MetaObjectID"].ToString();
            this.OperationID = dynamicObject["OperationID"].ToString();
            // Type is stored as a number. GetName finds the member name for that number, and Parse
            // turns the name back into the enum. A number with no named member gives a null name,
            // and Parse then throws ArgumentNullException.
            this.Type = (NetworkCtrlType)Enum.Parse(typeof(NetworkCtrlType), Enum.GetName(typeof(NetworkCtrlType), dynamicObject["Type"]));
        }
        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            DynamicObject dynamicObject = new DynamicObject(dynamicObjectType);
            dynamicObject["Id"] = this.Id;
            dynamicObject["IsDefault"] = this.IsDefault;
            dynamicObject["MetaObjectID"] = this.MetaObjectID;
            dynamicObject["Number"] = this.NetCtrlNumber;
            dynamicObject["OperationID"] = this.OperationID;
            dynamicObject["Start"] = this.Start;
            // Written as an int, the form that SetValue reads back through GetName.
            dynamicObject["Type"] = (int)this.Type;
            return dynamicObject;
        }
    }
    /// <summary>
    /// 网控受影响对象多语言
    /// </summary>
    [Serializable]
    public class NetworkCtrlObject_L : AbstractPreInsertData_L
    {
        public NetworkCtrlObject_L() : base()
        {
        }
        /// <summary>
        /// 主键
        /// </summary>
        [SimpleProperty]
        public string Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [SimpleProperty]
        public string NetCtrlName { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        [SimpleProperty]
        public string Description { get; set; }
        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="dynamicObject"></param>
        public override void SetValue(DynamicObject dynamicObject)
        {
            if (dynamicObject == null)
            {
                throw new ArgumentNullException(ResManager.LoadKDString("网控对象为空", "002024030011539", SubSystemType.FRAMEWORK));
            }
            // base.SetValue runs first, so LocaleId holds its value from that call when the
            // localized Name and Description are read.
            base.SetValue(dynamicObject);
            // Picks the Name text for this object's LocaleId out of the LocaleValue.
            this.NetCtrlName = ((LocaleValue)dynamicObject["Name"])[this.LocaleId];
            this.Description = ((LocaleValue)dynamicObject["Description"])[this.LocaleId];
            
        }
        
    }

}
