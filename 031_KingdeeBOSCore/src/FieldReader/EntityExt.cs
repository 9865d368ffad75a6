/*
 * Tree node tying an Entity to its key, its parent node and key, the fields to read from it and
 * its child nodes.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.FieldReader
{
    public class EntityExt
    {
        public List<Field> Fields { get; set; }
        public Entity Entity { get; set; }
        public string EntityKey { get; set; }
        public EntityExt ParentEntityExt { get; set; }
        public string ParentEntityKey { get; set; }
        public List<EntityExt> ChildEntitys { get; set; }

        /// <summary>
        /// Both lists start empty so callers can add fields and children without null checks.
        /// </summary>
        public EntityExt()
        {
            Fields = new List<Field>();
            ChildEntitys = new List<EntityExt>();
        }

        public EntityExt(Entity entity) : this()
        {
            this.EntityKey = entity.Key;
            this.Entity = entity;
        }
    }
}
