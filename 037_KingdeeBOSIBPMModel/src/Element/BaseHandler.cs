/*
 * Keeps a list of members of type T in step with one entry grid of a dynamic form, picked by
 * EntityKey and FieldKey. SetReceivers first replaces the cached list, then, when a view is given,
 * empties the grid and writes one row per member, setting the base-data field by id and letting
 * subclasses fill more columns through SetReceiverProperty. GetReceivers reads the other way: with
 * no view it returns a copy of the cache, otherwise it scans the rows, drops duplicate ids and
 * builds members through CreateMember and the GetReceiverProperty hook. EntityKey and FieldKey are
 * empty by default, so a subclass has to override them before any view-based call.
 * SetMemberRowValue builds a member for a combination rule row from the first row of a list
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.IBPM.Model.Element
{
    /// <summary>
    /// 参与人处理器
    /// 指定泛型对应类型为该处理器操作的参与人类型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class BaseHandler<T> : IMemberHandler
        where T : IMember
    {
        /// <summary>
        /// Cache of the members last given to SetReceivers; with no view, GetReceivers returns a
        /// copy of it, GetEntityRowCount counts it and SetReceivers(view) writes it back.
        /// </summary>
        protected List<IMember> _members = new List<IMember>();


        /// <summary>
        /// 配置单个参与人
        /// true-则参与人抬头承载SimpleMember
        /// </summary>
        public virtual bool SimpleMember
        {
            // Defaults to true; CustomMemberBaseHandler reads it to choose between building the
            // member from selected list rows and copying one from a returned combination row.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 组合设置表单标识
        /// </summary>
        public virtual string CombinationFormId
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 批量设置表单标识
        /// </summary>
        public virtual string BatchSettingFormId
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 批量设置KEY
        /// </summary>
        public string BatchSettingPageId { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public virtual string Filter
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Entry标识
        /// </summary>
        public virtual string EntityKey
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 字段标识
        /// </summary>
        public virtual string FieldKey
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 此参与对象的类型
        /// </summary>
        public virtual Type MemberType
        {
            get
            {
                // Reports the generic argument, so a caller can match a member's runtime type to
                // this handler.
                return typeof(T);
            }
        }

        /// <summary>
        /// 获取批量编辑的视图
        /// </summary>
        /// <param name="parentView"></param>
        /// <returns></returns>
        public IDynamicFormView GetMembersEditView(IDynamicFormView parentView)
        {
            // Returns null when there is no parent view or no batch page id has been assigned yet,
            // so callers must check the result.
            if (parentView == null
                || string.IsNullOrWhiteSpace(this.BatchSettingPageId))
            {
                return null;
            }
            return parentView.GetView(this.BatchSettingPageId);
        }



        /// <summary>
        /// 获取参与人
        /// </summary>
        /// <returns></returns>
        public virtual List<IMember> GetReceivers(IDynamicFormView view)
        {
            var ex = new HashSet<long>();
            var ls = new List<IMember>();

            // Without a view a new list is returned, so a caller that changes it leaves _members
            // untouched.
            if (view == null)
            {
                ls.AddRange(this._members);
                return ls;
            }


            var entity = view.Model.BillBusinessInfo.GetEntity(this.EntityKey);
            // The row collection is indexed with the same i as GetValue, so GetReceiverProperty
            // gets the row that the member was read from.
            var entityRows = view.Model.GetEntityDataObject(entity);

            var rowCount = entityRows.Count;
            var baseDataField = view.BusinessInfo.GetField(this.FieldKey) as BaseDataField;
            for (int i = 0; i < rowCount; i++)
            {
                var fieldValue = view.Model.GetValue(this.FieldKey, i) as DynamicObject;
                if (fieldValue != null)
                {
                    var id = Convert.ToInt64(fieldValue["Id"]);
                    var name = Convert.ToString(fieldValue[baseDataField.NameProperty.PropertyName]);
                    // Only positive ids are kept and the first row wins; for example rows holding
                    // ids 5, 0, 5, 7 give members 5 and 7, in row order.
                    if (id > 0 && !ex.Contains(id))
                    {
                        ex.Add(id);
                        // The id is stored as its string form with the display name read through
                        // the field's name property, then the hook copies row-level properties
                        // onto the member.
                        var member = CreateMember(id, name);
                        //获取返回对象
                        this.GetReceiverProperty(member, entityRows[i]);
                        ls.Add(member);
                    }
                }
            }

            return ls;
        }

        /// <summary>
        /// 设置参与人权限属性
        /// </summary>
        /// <param name="member"></param>
        /// <param name="activeRow"></param>
        protected virtual void GetReceiverProperty(T member, DynamicObject activeRow)
        {
        }

        /// <summary>
        /// 获取参与人指定实体行总行数
        /// </summary>
        /// <returns></returns>
        public virtual int GetEntityRowCount(IDynamicFormView view)
        {
            if (view == null)
            {
                return this._members.Count;
            }

            var c = 0;
            // Only rows whose field has a value are counted, so the single blank row that
            // SetReceivers leaves for an empty list counts as 0.
            var rowCount = view.Model.GetEntryRowCount(this.EntityKey);
            for (int i = 0; i < rowCount; i++)
            {
                var fieldValue = view.Model.GetValue(this.FieldKey, i) as DynamicObject;
                if (fieldValue != null)
                {
                    c++;
                }
            }
            return c;
        }

        /// <summary>
        /// 删除字段对应的值
        /// </summary>
        /// <param name="view"></param>
        /// <param name="entryKey"></param>
        internal static void DeleteEntryRows(IDynamicFormView view, string entryKey)
        {
            var entryCount = view.Model.GetEntryRowCount(entryKey);
            // Deleting from the last row to the first keeps the indices of the rows still to be
            // deleted from shifting.
            for (var i = entryCount - 1; i >= 0; i--)
            {
                view.Model.DeleteEntryRow(entryKey, i);
            }
        }

        /// <summary>
        /// 设置参与人
        /// view为NULL时仅写入参与人集合
        /// </summary>
        /// <param name="view">对象</param>
        /// <param name="imembers">要设置的参与人</param>
        public virtual void SetReceivers(IDynamicFormView view, IEnumerable<IMember> imembers)
        {
            // The cache is replaced even when no view is given; imembers is read twice here
            // (AddRange and ToArray), so it should be a collection that can be enumerated again.
            this._members.Clear();
            this._members.AddRange(imembers);

            if (view == null)
            {
                return;
            }

            IMember[] memberArray = imembers.ToArray();

            //删除已有的参与人分录
            DeleteEntryRows(view, this.EntityKey);

            // For an empty list the grid is left with one blank row and no member value.
            if (memberArray.Length == 0)
            {
                view.Model.CreateNewEntryRow(this.EntityKey);
                return;
            }

            // The grid was emptied above, so row i is created for member i; an element that is not
            // a T makes the cast throw InvalidCastException.
            for (var i = 0; i < memberArray.Length; i++)
            {
                T member = (T)memberArray[i];
                //增加参与人行
                view.Model.CreateNewEntryRow(this.EntityKey);
                //设置参与人
                view.Model.SetItemValueByID(this.FieldKey, member.Id, i);
                //设置参与权限
                SetReceiverProperty(view, member, i);
            }
        }

        public void SetReceivers(IDynamicFormView view)
        {
            // A copy is passed because SetReceivers clears _members before reading its argument;
            // passing _members itself would empty it first.
            var list = new List<IMember>();
            list.AddRange(this._members);
            this.SetReceivers(view, list);
        }

        /// <summary>
        /// 设置参与人权限属性
        /// </summary>
        /// <param name="view"></param>
        /// <param name="member"></param>
        /// <param name="rowIndex"></param>
        protected virtual void SetReceiverProperty(IDynamicFormView view, T member, int rowIndex)
        {
        }

        /// <summary>
        /// 根据选择的数据设置组合规则行的参与人
        /// </summary>
        /// <param name="memberRow"></param>
        /// <param name="f8ReturnData"></param>
        public virtual void SetMemberRowValue(CombinationMemberRow memberRow, object f8ReturnData)
        {
            // If the returned data is not a ListSelectedRowCollection, selectedRows is null and
            // SetMemberValue throws IBPMException; the row remark becomes the member name.
            ListSelectedRowCollection selectedRows = f8ReturnData as ListSelectedRowCollection;
            T member = Activator.CreateInstance<T>();
            this.SetMemberValue(member, selectedRows);
            memberRow.Member = member;
            memberRow.Remark = member.Name;
        }

        /// <summary>
        /// 校验员工是否存在
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public virtual bool CheckParticipant(IDynamicFormView view)
        {
            // The default accepts any view; subclasses override it to check their own
            // participants.
            return true;
        }

        /// <summary>
        /// 创建成员
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        protected T CreateMember(long id, String name)
        {
            // Activator.CreateInstance<T> needs T to have a public parameterless constructor, or
            // it throws at run time.
            var member = Activator.CreateInstance<T>();
            member.Id = id.ToString();
            member.Name = name;
            return member;
        }

        /// <summary>
        /// 设置成员信息
        /// </summary>
        /// <param name="member"></param>
        /// <param name="rows"></param>
        private void SetMemberValue(T member, ListSelectedRowCollection rows)
        {
            if (rows == null || rows.Count == 0)
            {
                throw new IBPMException(ResManager.LoadKDString("选择数据行为空。", "002406030017491", SubSystemType.BOS));
            }

            // Only the first selected row is used; picking three rows gives a member built from
            // the first one alone.
            member.Id = rows[0].PrimaryKeyValue;
            member.Name = rows[0].Name;
        }
    }
}
