/*
 * A view collection over an entry's DynamicObjectCollection. Once bound to a form model and an
 * entity key, it sends inserts, removals and clears to the model's entry-row operations instead of
 * editing the list itself, and it refuses item replacement. Built with the collection alone, it
 * behaves like its base class. Each view it creates is given the same model.
 */
using System;
using System.Linq.Expressions;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Util
{
    /*
     * 作用：添加实体与单据绑定，以保证实体对应的列表操作能维护单据对应行的状态。
     * 
     * 使用：外部代码不要直接创建本实例，应该使用IDynamicFormModel提供的相关方法创建。
     * 
     */
    /// <summary>
    /// 绑定单据模型的动态对象集合
    /// </summary>
    /// <typeparam name="T">DynamicObjectView4Model类型或其子类</typeparam>
    public class DynamicObjectViewCollection4Model<T> : DynamicObjectViewCollection<T>
        where T : DynamicObjectView4Model
    {
        private IDynamicFormModel _model;
        private string _entityKey;


        public DynamicObjectViewCollection4Model(DynamicObjectCollection col) : base(col)
        {

        }
        public DynamicObjectViewCollection4Model(IDynamicFormModel model,string entityKey,DynamicObjectCollection col) : base(col)
        {
            _model = model;
            _entityKey = entityKey;
        }
        #region  与单据建立关联的核心方法

    
        protected override void InsertItem(int index, DynamicObject item)
        {
            // A collection with no model, as made by the single-argument constructor, falls
            // straight through to the base list behaviour. The same check opens each override
            // below.
            if (_model == null)
            {
                base.InsertItem(index, item);
                return;
            }

            // The entity is looked up by _entityKey, and the model is asked to create the entry
            // row at the same index with the given object.
            _model.CreateNewEntryRow(_model.BusinessInfo.GetEntity(_entityKey), index, item);
        }

        protected override void RemoveItem(int index)
        {
            if (_model == null)
            {
                base.RemoveItem(index);
                return;
            }

            _model.DeleteEntryRow(_entityKey, index);
        }

        protected override void SetItem(int index, DynamicObject item)
        {
            if (_model == null)
            {
                base.SetItem(index, item);
                return;
            }

            // A bound collection has no replace path, so it throws NotSupportedException.
            throw new NotSupportedException();
        }

        protected override void ClearItems()
        {
            if (_model == null)
            {
                base.ClearItems();
                return;
            }

            // Clearing deletes all entry data for the entity through the model.
            _model.DeleteEntryData(_entityKey);
        }
        #endregion
        #region 对外属性

        /// <summary>
        /// 关联的单据
        /// </summary>
        public IDynamicFormModel Model { get => _model; internal set => _model = value; }

        /// <summary>
        /// 关联的实体标识
        /// </summary>
        public string EntityKey { get => _entityKey; internal set => _entityKey = value; }

        #endregion

        #region 重写

        //重写以自动设置视图关联的单据模型
        protected override T CreateView(DynamicObject item)
        {
            T view = base.CreateView(item);
            // The model is assigned even when _model is null, so views from an unbound collection
            // also have no model.
            view.Model = _model;
            return view;
        }

        #endregion
    }


}
