/*
 * Store of ICollaborativeCloud instances for each data center; adds nothing to its base.
 */
using Kingdee.BOS.DataCenterContainer;

namespace Kingdee.BOS.Core.VelvaLia.CollaborativeCloud
{
    internal class CollaborativeCloudContainer : DataCenterContainer<ICollaborativeCloud>
    {
    }
}
