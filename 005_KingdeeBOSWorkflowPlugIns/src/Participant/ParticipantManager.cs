/*
 * Turns one participant-type record, loaded as a DynamicObject, into a typed description: it reads
 * the id, group, name, tree-node key and two class names, then builds a member handler by
 * resolving the handler class name through TypesContainer and Activator. A handler derived from
 * CustomMemberBaseHandler is also given the type's id. The combination subclass runs the base
 * constructor first and then replaces Id, Name and the handler with fixed values.
 */
using System;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.PlugIns.ParticipantMember;

namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
    internal class ParticipantTypeInfo
    {
        public ParticipantTypeInfo(DynamicObject typeObject)
        {
            // A null record leaves every property at its default, including a null MemberHandler.
            if (typeObject == null)
            {
                return;
            }
            // Each column is read with ToString, so the record is expected to hold a non-null
            // value for all six keys.
            this.Id = typeObject["Id"].ToString();
            this.Group = typeObject["FGroup"].ToString();
            this.Name = typeObject["Name"].ToString();
            this.TreeNodeKey = typeObject["FTreeNodeKey"].ToString();
            this.HandlerClass = typeObject["FHandlerClass"].ToString();
            this.WrapperClass = typeObject["FWrapperClass"].ToString();
            if (!string.IsNullOrWhiteSpace(this.HandlerClass))
            {
                Type tp = TypesContainer.GetOrRegister(this.HandlerClass);
                if (tp != null)
                {
                    // The type needs a public parameterless constructor, and the `as` cast leaves
                    // MemberHandler null if it does not implement IMemberHandler.
                    this.MemberHandler = Activator.CreateInstance(tp) as IMemberHandler;
                    if (this.MemberHandler is CustomMemberBaseHandler)
                    {
                        ((CustomMemberBaseHandler)this.MemberHandler).CustomMemberTypeId = this.Id;
                    }
                }
            }
        }

        public string Id { get; protected set; }

        public string Group { get; protected set; }

        public string Name { get; protected set; }

        public string TreeNodeKey { get; set; }

        public string HandlerClass { get; set; }

        public string WrapperClass { get; set; }

        public IMemberHandler MemberHandler { get; protected set; }
    }

    /// <summary>
    /// 组合类型信息，为了约束其他类型的text不重复以Combination开头的情况，Id和Name写死为Combination
    /// </summary>
    internal class CombinationTypeInfo : ParticipantTypeInfo
    {
        public CombinationTypeInfo(DynamicObject typeObject)
            : base(typeObject)
        {
            // These run after the base constructor has read the record, so whatever Id, Name and
            // handler it set from the record are replaced here.
            this.Id = "Combination";
            this.Name = "Combination";
            this.MemberHandler = new CombinationHandler();
        }

        public CombinationHandler CombinationHandler
        {
            get { return (this.MemberHandler as CombinationHandler); }
            set { this.MemberHandler = value; }
        }
    }

}
