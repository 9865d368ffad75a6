/*
 * Serializable configuration entities. IntForConfigEntity is the root record and carries its entry
 * rows in IntForConfigEntryEntitys. IntForConfigEntryEntity and IntForConfigQueryEntity each pair
 * a field name with a ModelType and FC table field details.
 */
using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.IntForConfig
{

    /// <summary>根对象的实体类</summary>
    [Serializable]
    public class IntForConfigEntity
    {
        /// <summary>根id</summary>
        public int Id { get; set; }
        public string FormId { get; set; }
        public string FCTableName { get; set; }
        public string ForbidStatus { get; set; }
        public string UserFieldName { get; set; }
        public string FilterString { get; set; }
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// Not initialized by any constructor, so it is null until it is assigned; callers should
        /// check before they add or iterate.
        /// </summary>
        public List<IntForConfigEntryEntity> IntForConfigEntryEntitys { get; set; }
    }

    [Serializable]
    public class IntForConfigQueryEntity
    {
        public string FCTableName { get; set; }

        /// <summary>
        /// Flag for whether FCTableName exists; nothing in this class sets it, so the code that
        /// fills the entity must do so.
        /// </summary>
        public bool IsExistsFCTable { get; set; }

        public string UnionFieldName { get; set; }

        public string FCFieldType { get; set; }

        public ModelType Model { get; set; }
    }

    [Serializable]
    public class IntForConfigEntryEntity
    {
        /// <summary>Entryid</summary>
        public int EntryId { get; set; }

        /// <summary>id</summary>
        public int Id { get; set; }

        public ModelType Model { get; set; }

        public string UnionFieldName { get; set; }

        public string FCFieldName { get; set; }

        public string FCFieldType { get; set; }

        public int FCNumber { get; set; }
    }


}
