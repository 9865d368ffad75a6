/*
 * Captures one bill layout record from a DynamicObject as a serializable object, with a list of
 * BillMultiViewSurrogate_L items for its per-language kernel XML. Both constructors create an
 * empty Items list. The data constructor then fills the scalar fields through SetValue, which can
 * also be called again on an existing instance. SetValue never touches Items, so language entries
 * are added separately through Add.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 单据布局信息
    /// </summary>
    [Serializable]
    public class BillMultiViewSurrogate
    {
        public BillMultiViewSurrogate()
        {
            Items = new List<BillMultiViewSurrogate_L>();
        }

        public BillMultiViewSurrogate(DynamicObject dynamicObject)
        {
            Items = new List<BillMultiViewSurrogate_L>();
            SetValue(dynamicObject);
        }

        /// <summary>
        /// Reads each field by key. Keys read with ToString (ID, Version, DevType, SupplierName,
        /// ComputerInfo, DependencyObjectId, KernelXml) must hold a value, or a
        /// NullReferenceException stops the copy partway. Keys read with Convert.ToString become
        /// empty strings when null. A null ModifierId gives 0, and a null ModifyDate gives
        /// DateTime.MinValue.
        /// </summary>
        public void SetValue(DynamicObject dynamicObject)
        {
            this.Id = dynamicObject["ID"].ToString();
            this.Version = dynamicObject["Version"].ToString();
            this.BaseObjectId = Convert.ToString(dynamicObject["BaseObjectId"]);
            this.DevType = dynamicObject["DevType"].ToString();
            this.SupplierName = dynamicObject["SupplierName"].ToString();
            // Password is cast, not converted: null stays null, and any value that is not a byte
            // array throws InvalidCastException.
            this.Password = (byte[])dynamicObject["Password"];
            this.ModifierId = Convert.ToInt64(dynamicObject["ModifierId"]);
            this.ModifyDate = Convert.ToDateTime(dynamicObject["ModifyDate"]);
            this.ComputerInfo = dynamicObject["ComputerInfo"].ToString();
            this.DependencyObjectId = dynamicObject["DependencyObjectId"].ToString();
            this.InheritPath = Convert.ToString(dynamicObject["InheritPath"]);
            this.KernelXml = dynamicObject["KernelXml"].ToString();
            this.PackageId = Convert.ToString(dynamicObject["PackageId"]);
        }

        public void BuildMultiLang(String fid)
        {
        }   

        /// <summary>
        /// 单据布局内码
        /// </summary>
        public String Id { get; set; }


        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 对应表单编号
        /// </summary>
        public string BaseObjectId { get; set; }


        /// <summary>
        /// 开发语言
        /// </summary>
        public string DevType { get; set; }

        /// <summary>
        /// 设计供应商名称
        /// </summary>
        public string SupplierName { get; set; }

        /// <summary>
        /// 加密后的密码
        /// </summary>
        public byte[] Password { get; set; }

        /// <summary>
        /// 设计人 
        /// </summary>
        public Int64 ModifierId { get; set; }


        /// <summary>
        /// 设计时间
        /// </summary>
        public DateTime ModifyDate { get; set; }

        /// <summary>
        /// 客户端电脑名称
        /// </summary>
        public string ComputerInfo { get; set; }

        /// <summary>
        /// 依赖对象ID
        /// </summary>
        [SimpleProperty]
        public String DependencyObjectId { get; set; }
        /// <summary>
        /// 继承路径
        /// </summary>
        [SimpleProperty]
        public String InheritPath { get; set; }

        /// <summary>
        /// 多文本Xml 币别需要LoadMultiLanguage
        /// </summary>
        public string KernelXml { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        public string PackageId { get; set; }

        /// <summary>
        /// 多文本
        /// </summary>
        [CollectionProperty]
        public List<BillMultiViewSurrogate_L> Items { get; set; }

        /// <summary>
        /// Appends with no duplicate check, so adding the same language item twice keeps both.
        /// </summary>
        public void Add(BillMultiViewSurrogate_L obj)
        {
            this.Items.Add(obj);
        }
    }

    /// <summary>
    /// Adds the language-specific kernel XML to what AbstractDeploy_L carries.
    /// </summary>
    [Serializable]
    public class BillMultiViewSurrogate_L : AbstractDeploy_L
    {
        public BillMultiViewSurrogate_L() { }

        /// <summary>
        ///  多文本Xml
        /// </summary>
        [SimpleProperty]
        public string KernelXmlLang { get; set; }
    }
}
