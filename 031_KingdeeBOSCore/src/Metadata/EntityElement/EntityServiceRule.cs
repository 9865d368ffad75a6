/*
 * Defines a serializable rule with a precondition and two lists of business services, one for when
 * the condition holds and one for when it does not. Each list is tied to its rule, so any service
 * inserted through it gets the rule's Id as its RuleId. The Id itself is created as a new GUID on
 * first read if it is empty. Find filters a list by raise-event flags.
 */
using System;
using System.Collections.ObjectModel;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 后台服务界面动作定义（全局规则）
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class EntityServiceRule:ISupportPreCondition
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public EntityServiceRule()
        {
            // Both collections are built with this rule as owner so inserts stamp RuleId;
            // collections assigned later through the setters without an owner do not stamp it.
            _whenTrueBusinessServices = new FormBusinessServiceCollection(this);
            _whenFalseBusinessServices = new FormBusinessServiceCollection(this);
            IsEnabled = true;
            // Starts as an empty string to match the DefaultValue attribute on ExtCtrl, just as
            // IsEnabled starts true to match its own attribute.
            ExtCtrl = string.Empty;
        }

        /// <summary>
        /// 仅包含FormBusinessService，用于配置在后台服务上命令
        /// </summary>
        [Serializable]
        public sealed class FormBusinessServiceCollection : Collection<FormBusinessService>
        {
            private EntityServiceRule _owner;

            public FormBusinessServiceCollection(EntityServiceRule owner)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException("owner");
                }
                _owner = owner;
            }

            /// <summary>
            /// Leaves the owner null, so inserted items keep whatever RuleId they already had.
            /// </summary>
            public FormBusinessServiceCollection() { }

            public EntityServiceRule Owner
            {
                get
                {
                    return _owner;
                }
            }

            protected override void InsertItem(int index, FormBusinessService item)
            {
                base.InsertItem(index, item);
                if (_owner != null)
                {
                    // Reading Id here may generate and store a GUID on the owner if it had none
                    // yet.
                    item.RuleId = _owner.Id;
                }
            }

            public IEnumerable<FormBusinessService> Find(RaiseEventType raiseEventType)
            {
                // Flag test: a service matches when it shares at least one bit with
                // raiseEventType, so passing None matches nothing.
                return Items.Where(p => (p.RaiseEventType & raiseEventType) != RaiseEventType.None);
            }
        }

        protected string id;

        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // Lazily assigns a GUID when empty, so later reads return the same value and a
                // rule that was never given an Id still gets a stable one once read.
                id = string.IsNullOrEmpty(id) ? System.Guid.NewGuid().ToString() : id;
                return id;
            }
            set { id = value; }
        }

        [SimpleProperty]
        public LocaleValue Description { get; set; }

        [SimpleProperty]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsEnabled { get; set; }

        [SimpleProperty]
        public string PreCondition { get; set; }

        [SimpleProperty]
        public LocaleValue PreConditionDesc { get; set; }



        private int _seq = 0;
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(0)]
        public int Seq
        {
            get { return _seq; }
            set { _seq = value; }
        }

        private FormBusinessServiceCollection _whenTrueBusinessServices;
        [CollectionProperty]
        public FormBusinessServiceCollection WhenTrueBusinessServices
        {
            get { return _whenTrueBusinessServices; }
            set { _whenTrueBusinessServices = value; }
        }

        private FormBusinessServiceCollection _whenFalseBusinessServices;
        [CollectionProperty]
        public FormBusinessServiceCollection WhenFalseBusinessServices
        {
            get { return _whenFalseBusinessServices; }
            set { _whenFalseBusinessServices = value; }
        }

        /// <summary>
        /// 克隆，浅拷贝
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }

        /// <summary>
        /// 在Form套打中存入 KDHook KD9Hook KDScript等执行命令 in form you can use KDHook KD9Hook KDScript etc. cmd
        /// </summary>
        [SimpleProperty(ExtendUnDeser = true)]
        [System.ComponentModel.DefaultValue("")]
        public string ExtCtrl { get; set; }

    }

    

    
}
