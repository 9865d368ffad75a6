/*
 * A serializable, ORM-typed list of AssignResult items. The second constructor adds the items of
 * any sequence in order, and gives an empty collection when the sequence is null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.Assignment
{
    [DataEntityType]
    [Serializable]
    public class AssignResultCollection : Collection<AssignResult>
    {
        #region Constructors

        public AssignResultCollection()
        {
        }

        public AssignResultCollection(IEnumerable<AssignResult> results)
        {
            if (results != null)
            {
                foreach (AssignResult result in results)
                {
                    Add(result);
                }
            }
        }

        #endregion
    }
}
