/*
 * Converts an AssignResultCollection to and from a string through WorkflowSerializer.
 * AssignResultForSer is a one-property wrapper that gets serialized in place of the bare
 * collection.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Serialization;
using System;

namespace Kingdee.BOS.Workflow.Assignment
{
    [Serializable]
    [DataEntityType]
    public class AssignResultForSer
    {
        [CollectionProperty]
        public AssignResultCollection AssignResults { get; set; }

        /// <summary>
        /// Returns null for a null, empty or whitespace string. Any other string is deserialized
        /// into the wrapper, and its AssignResults is handed back.
        /// </summary>
        public static AssignResultCollection GetCollection(String collectionStr)
        {
            AssignResultCollection result = null;
            if (!String.IsNullOrWhiteSpace(collectionStr))
            {
                var serializer = new WorkflowSerializer();
                result = serializer.Deserialize<AssignResultForSer>(collectionStr).AssignResults;
            }
            return result;
        }

        public static String GetCollenctionStr(AssignResultCollection collection)
        {
            String result = null;
            // A null or empty collection yields null rather than a string, so an empty collection
            // comes back from GetCollection as null, not empty.
            if (collection != null && collection.Count > 0)
            {
                var tempObj = new AssignResultForSer { AssignResults = collection };
                var serializer = new WorkflowSerializer();
                result = serializer.Serialize(tempObj);
            }
            return result;
        }
    }
}
