/*
 * Abstract base for dependency rules. It holds the table a rule is declared on, the fields the
 * rule depends on, and the parent-child relations it needs. In the constructor, null or empty
 * inputs are replaced by shared empty read-only collections. SetRelationByFields then handles each
 * dependency field whose table sorts after the declaring table, adding every relation on the path
 * up to that table. Seq and ChildSeq are counters that are set from outside. After Close, the
 * collection properties and DeclarationSource return null.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 表示依赖字段之间建立的业务规则。
    /// </summary>
    [Serializable]
    public abstract class BOSRule : Rule<BOSTable, BOSField, BOSRelation, BOSRule, BOSRaiseEventSource, BOSActionExecuteContext>
    {
        /// <summary>
        /// Shared empty instances, so that DependencyFields and DependencyRelations are never null
        /// before Close.
        /// </summary>
        private static readonly ReadOnlyCollection<BOSField> EmptyFields = new ReadOnlyCollection<BOSField>(new BOSField[0]);
        private static readonly ReadOnlyCollection<BOSRelation> EmptyRelations = new ReadOnlyCollection<BOSRelation>(new BOSRelation[0]);

        /// <summary>
        /// 使用依赖字段集合、依赖关系集合，指定依赖规则的声明实体，构建一个规则的新实例。
        /// </summary>
        /// <param name="declarationSource">依赖规则的声明事件源。</param>
        /// <param name="readOnlyFields">依赖规则的依赖字段集合。</param>
        /// <param name="readOnlyRelations">依赖规则的依赖关系集合。</param>
        public BOSRule(BOSTable declarationSource, ReadOnlyCollection<BOSField> readOnlyFields, ReadOnlyCollection<BOSRelation> readOnlyRelations = null)
        {
            _declarationSource = declarationSource;
            if (readOnlyFields == null || readOnlyFields.Count == 0)
            {
                _dependencyFields = EmptyFields;
            }
            else
            {
                _dependencyFields = readOnlyFields;
            }
            if (readOnlyRelations == null || readOnlyRelations.Count == 0)
            {
                _dependencyRelations = EmptyRelations;
            }
            else
            {
                _dependencyRelations = readOnlyRelations;
            }

            // Must run after both collections are assigned, because it reads them.
            SetRelationByFields();

        }

        /// <summary>
        /// 释放规则持有的声明实体、依赖字段和依赖关系。
        /// </summary>
        public virtual void Close()
        {
            _declarationSource = null;
            _dependencyFields = null;
            _dependencyRelations = null;
        }

        /// <summary>
        /// 通过依赖字段设置所需的依赖关系。
        /// </summary>
        private void SetRelationByFields()
        {
            //处理依赖字段中声明实体父关系
            var relations = new HashSet<BOSRelation>(_dependencyRelations);
            bool needReset = false;
            if (_dependencyFields.Count > 0)
            {
                foreach (var field in _dependencyFields)
                {
                    //如果依赖字段从属于单据体则查找所有父级关系
                    //所有依赖字段都判断一遍
                    if (field.Table.CompareTo(_declarationSource) > 0)
                    {
                        // Example: a rule declared on head H with a field on sub-entry S below
                        // entry E adds the relations E→S and H→E. Fields on H itself, or on tables
                        // sorting before it, add nothing.
                        AddParentRelation(field.Table, _declarationSource, relations);
                        needReset = true;
                    }
                }

                //处理后，结果如果有变化
                if (needReset == true)
                {
                    // Rebuilt from the HashSet, so duplicates between the given and the added
                    // relations collapse. The order is the set's enumeration order, not the input
                    // order.
                    _dependencyRelations = new ReadOnlyCollection<BOSRelation>(relations.ToArray());
                }
            }

        }

        /// <summary>
        /// 添加所有字段对应实体至声明实体的最小父级包含关系集合
        /// </summary>
        /// <param name="fieldTable">依赖字段表对象</param>
        /// <param name="declarationTable">依赖规则定义的表对象</param>
        private static void AddParentRelation(BOSTable fieldTable, BOSTable declarationTable, HashSet<BOSRelation> relations)
        {
            // Stops at the declaring table or at a root. If the field's table is not below the
            // declaring table, every relation up to the root is added.
            do
            {
                var parentRelation = fieldTable.ParentRelation;
                if (parentRelation == null)
                {
                    break;
                }
                relations.Add(parentRelation);
                //递归获取父对象
                fieldTable = parentRelation.ParentTable;

            } while ((object)fieldTable != (object)declarationTable);
        }

        /// <summary>
        /// 获取依赖规则的依赖字段集合。
        /// </summary>
        public override ReadOnlyCollection<BOSField> DependencyFields
        {
            get
            {
                return _dependencyFields;
            }
        }

        /// <summary>
        /// 获取依赖规则的依赖关系集合。
        /// </summary>
        public override ReadOnlyCollection<BOSRelation> DependencyRelations
        {
            get
            {
                return this._dependencyRelations;
            }
        }

        /// <summary>
        /// 获取依赖规则的声明实体。
        /// </summary>
        public override BOSTable DeclarationSource
        {
            get
            {
                return _declarationSource;
            }
        }

        /// <summary>
        /// 依赖规则注册时，与本规则无依赖关系的规则发出事件，所触发的次数
        /// </summary>
        public int Seq
        {
            get { return _seq; }
            set { _seq = value; }
        }

        /// <summary>
        /// 依赖规则注册时，与本规则存在依赖关系的规则发出事件，所触发的次数
        /// </summary>
        public int ChildSeq { get; set; }
        #region 私有变量

        /// <summary>
        /// 依赖规则的依赖字段集合。
        /// </summary>
        private ReadOnlyCollection<BOSField> _dependencyFields;
        /// <summary>
        /// 依赖规则的依赖关系集合。
        /// </summary>
        private ReadOnlyCollection<BOSRelation> _dependencyRelations;
        /// <summary>
        /// 依赖规则的声明实体。
        /// </summary>
        private BOSTable _declarationSource;
        /// <summary>
        /// 依赖规则注册时，与本规则无依赖关系的规则发出事件，所触发的次数
        /// </summary>
        private int _seq;
        #endregion
    }
}
