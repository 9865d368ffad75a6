using System.Collections.Concurrent;

namespace Kingdee.BOS.Core.VelvaLia.CollaborativeCloud
{
    /// <summary>
    /// Picks the brand per data center and falls back to the VelvaLia brand when none has been
    /// registered.
    /// </summary>
    public static class CollaborativeCloudHelper
    {
        private static CollaborativeCloudContainer dict = new CollaborativeCloudContainer();
        /// <summary>
        /// Registers a brand only when the data center has none yet; a brand already stored is
        /// never replaced here.
        /// </summary>
        public static void SetCurrentCollaborativeCloud(string dbid, bool IsCollaborativeCloud)
        {
            ICollaborativeCloud cc = dict.Get(dbid);
            if (dict.Get(dbid) == null)
            {
                if (IsCollaborativeCloud)
                {
                    dict.AddOrUpdate(dbid, new CollaborativeCloud());
                }
                else
                {
                    dict.AddOrUpdate(dbid, new VelvaLiaCloud());
                }
            }
        }
        /// <summary>
        /// Always replaces the stored brand, so a switch of cloud type takes effect on the next
        /// lookup.
        /// </summary>
        public static void UpdateCollaborativeCloud(string dbid, bool IsCollaborativeCloud)
        {
            if (IsCollaborativeCloud)
            {
                dict.AddOrUpdate(dbid, new CollaborativeCloud());
            }
            else
            {
                dict.AddOrUpdate(dbid, new VelvaLiaCloud());
            }
        }
        /// <summary>
        /// An unknown dbid gets a VelvaLia brand stored for it, so later calls return the stored
        /// instance and not a fresh one.
        /// </summary>
        public static ICollaborativeCloud GetCurrentCollaborativeCloud(string dbid)
        {
            ICollaborativeCloud cc = dict.Get(dbid);
            if (cc != null)
            {
                return cc;
            }
            else
            {
                dict.AddOrUpdate(dbid, new VelvaLiaCloud());
                return new VelvaLiaCloud();
            }
        }
    }
}
