/*
 * Models the business functions attached to an object type: ObjectFuncInterfaces, mapped to
 * T_META_OBJECTTYPE, owns a collection of ObjectFuncInterfaceItem rows, each pointing by FuncId to
 * a function and holding a RefFuncInterface copy of its number and metadata check class. Callers
 * pass FuncInterface views to AddItem and RemoveItem, which both go through Exists and match items
 * on FuncId against the view's Id. The persisted properties raise PropertyChanged only on real
 * changes, and Items is created lazily with the owning object as its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 对象业务功能项
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "T_META_ObjectFuncInterface")]
    public class ObjectFuncInterfaceItem : ClrDataEntity
    {
        private String _entryId;
        /// <summary>
        /// 实体内部ID
        /// </summary>
        [SimpleProperty(true, Alias = "FEntryId")]
        [DataMember(Name = "EntryId", EmitDefaultValue = false)]
        public String EntryId
        {
            get { return _entryId; }
            set
            {
                // Comparing first makes assigning the current value a no-op that raises no
                // PropertyChanged; the FuncId and Id setters follow the same rule.
                if (_entryId != value)
                {
                    _entryId = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("EntryId"));
                }
            }
        }

        private Int64 _funcId;
        /// <summary>
        /// FuncId is the stored column; the Reference attribute ties it to RefFuncInterface, whose
        /// FunId AddItem sets to the same Id.
        /// </summary>
        [SimpleProperty(Alias = "FFuncId")]
        [Reference("RefFuncInterface", ReferenceObjectProperty = "RefFuncInterface")]
        [DataMember(Name = "FuncId", EmitDefaultValue = false)]
        public Int64 FuncId
        {
            get { return _funcId; }
            set
            {
                if (_funcId != value)
                {
                    _funcId = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("FuncId"));
                }
            }
        }

        /// <summary>
        /// 业务功能-编辑
        /// </summary>
        [ComplexProperty]
        [DataMember(Name = "RefFuncInterface", EmitDefaultValue = false)]
        [DbIgnore]
        public RefFuncInterface RefFuncInterface { get; set; }
    }

    /// <summary>
    /// 自定义功能-编辑
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "T_Mdl_FuncInterface")]
    public class RefFuncInterface : ClrDataEntity
    {
        /// <summary>
        /// Primary key mapped to FFuncId; AddItem sets it to the FuncInterface Id, equal to the
        /// owning item's FuncId.
        /// </summary>
        [SimpleProperty(true, Alias = "FFuncId")]
        [DataMember(Name = "FunId", EmitDefaultValue = false)]
        public Int64 FunId { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        [SimpleProperty(Alias = "FNumber")]
        [DataMember(Name = "Number", EmitDefaultValue = false)]
        public string Number { get; set; }

        /// <summary>
        /// 元数据服务审核类
        /// </summary>
        [SimpleProperty(Alias = "FMetaCheckClass")]
        [DataMember(Name = "MetaCheckClass", EmitDefaultValue = false)]
        public string MetaCheckClass { get; set; }
    }

    /// <summary>
    /// 对象的业务功能集合
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "T_META_OBJECTTYPE")]
    public class ObjectFuncInterfaces : ClrDataEntity
    {
        private string _id;
        [SimpleProperty(true, Alias = "FID")]
        [DataMember(Name = "Id", EmitDefaultValue = false)]
        public string Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Id"));
                }
            }
        }

        private DataEntityCollection<ObjectFuncInterfaceItem> _items = null;
        /// <summary>
        /// 业务功能-编辑集合属性
        /// </summary>
        [CollectionProperty]
        [DataMember(Name = "Items", EmitDefaultValue = false)]
        public DataEntityCollection<ObjectFuncInterfaceItem> Items
        {
            get
            {                
                // Created on first read with this object as owner; the property has no setter, so
                // callers always work on this one instance.
                if (_items == null)
                {
                    _items = new DataEntityCollection<ObjectFuncInterfaceItem>(this);
                }
                return this._items;
            }
        }

        #region 操作

        /// <summary>
        /// 功能项是否存在
        /// </summary>
        /// <param name="funcInterface"></param>
        /// <returns></returns>
        public Boolean Exists(FuncInterface funcInterface)
        {
            // Returns false without searching for an empty list, a null view or an Id of 0;
            // otherwise matches on FuncId, e.g. an item with FuncId 5 and a view with Id 5 gives
            // true.
            if (this.Items.Count == 0 || funcInterface == null || funcInterface.Id == 0)
                return false;
            return Items.FirstOrDefault(item => item.FuncId == funcInterface.Id) != null;
        }

        /// <summary>
        /// 追加功能项
        /// </summary>
        /// <param name="funcInterface"></param>
        public void AddItem(FuncInterface funcInterface)
        {
            if (funcInterface == null)
                return;
            // Appends only when no item has the same FuncId, so adding one function twice leaves a
            // single item; Number and MetaCheckClass are copied from the view at this point.
            if (!this.Exists(funcInterface))
            {
                var item = new ObjectFuncInterfaceItem();
                item.FuncId = funcInterface.Id;
                item.RefFuncInterface = new RefFuncInterface();
                item.RefFuncInterface.FunId = funcInterface.Id;
                item.RefFuncInterface.Number = funcInterface.Number;
                item.RefFuncInterface.MetaCheckClass = funcInterface.MetaCheckClass;
                this.Items.Add(item);
            }
        }

        /// <summary>
        /// 移除功能项
        /// </summary>
        /// <param name="funcInterface"></param>
        public void RemoveItem(FuncInterface funcInterface)
        {
            if (funcInterface == null)
                return;
            if (this.Exists(funcInterface))
            {
                // Exists has just confirmed a match, so FirstOrDefault finds an item here; only
                // the first item with that FuncId is removed.
                this.Items.Remove(this.Items.FirstOrDefault(item => item.FuncId == funcInterface.Id));
            }
        }
        #endregion
    }
}
