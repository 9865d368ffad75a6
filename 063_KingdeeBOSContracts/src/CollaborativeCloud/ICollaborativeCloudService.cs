/*
 * Declares updating a form-type version for a set of form ids, an enable check, and a string-in,
 * string-out adaptation call.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.CollaborativeCloud
{
    public interface ICollaborativeCloudService
    {
        void UpdateFormTypeVersion(IEnumerable<String> formids, long version, Context ctx, int modelTypeId);

        bool EnableCollaborativeCloud(Context ctx);

        String AdaptCollaborativeCloud(Context ctx,String quavovanStr);
    }
}
