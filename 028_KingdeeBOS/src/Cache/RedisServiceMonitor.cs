/*
 * Tracks which configured Redis nodes answer a ping and maps each region name to one of the live
 * nodes. The constructor pings every node once but leaves the map empty, so GetCachePath returns
 * null until BuilderNodeLocator is given the live nodes. Watch pings again and rebuilds the map
 * only when a status changed. It keeps a timer calling Watch while any node is dead and stops it
 * once all nodes are back. syncRoot guards both the map and the timer field.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Kingdee.BOS.Log;
using ServiceStack.Redis;

namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// Redis节点监控：创建时检查每个节点是否可用；按区域名把区域分到可用节点上（同一区域总落在同一节点）；
    /// 有不可用节点时按心跳间隔重查，节点恢复后重新分配，全部可用后停止心跳。
    /// </summary>
    public class RedisServiceMonitor
    {
        private readonly List<RCachePath> nodes;
        private readonly int heartbeatSeconds;
        private readonly object syncRoot = new object();
        /// <summary>
        /// The sorted list of live nodes is always replaced as a whole and never changed in place.
        /// </summary>
        private List<RCachePath> locator = new List<RCachePath>();
        private Timer heartbeatTimer;

        public RedisServiceMonitor(Configuration cacheConfig, List<RCachePath> nodes, int heartbeatInterval)
        {
            this.nodes = nodes ?? new List<RCachePath>();
            // Zero or negative intervals become 30 seconds.
            this.heartbeatSeconds = heartbeatInterval > 0 ? heartbeatInterval : 30;
            foreach (RCachePath node in this.nodes)
            {
                // The pings run one after another, so construction waits on each unreachable node
                // in turn.
                node.WatchStatus = IsAlive(node) ? RCachePath.enum_WatchStatus.Alive : RCachePath.enum_WatchStatus.Dead;
            }
        }

        /// <summary>
        /// 用给定的可用节点建立区域到节点的分配
        /// </summary>
        public void BuilderNodeLocator(List<RCachePath> watchNodes)
        {
            lock (this.syncRoot)
            {
                // The ordinal sort on host:port makes the order independent of configuration
                // order, so the same live set maps a region to the same node in every process.
                this.locator = (watchNodes ?? new List<RCachePath>()).OrderBy(p => p.Host + ":" + p.Port, StringComparer.Ordinal).ToList();
            }
        }

        /// <summary>
        /// 区域所在的节点；没有可用节点时为null
        /// </summary>
        public RCachePath GetCachePath(string realRegion)
        {
            lock (this.syncRoot)
            {
                if (this.locator.Count == 0)
                {
                    return null;
                }
                byte[] hash;
                using (MD5 md5 = MD5.Create())
                {
                    // A null region hashes like an empty string.
                    hash = md5.ComputeHash(Encoding.UTF8.GetBytes(realRegion ?? string.Empty));
                }
                // The first four hash bytes, read as an unsigned integer, pick the node by
                // remainder; for example, a value of 10 with 3 nodes selects index 1. When the
                // number of live nodes changes, a region can map to a different node.
                uint value = BitConverter.ToUInt32(hash, 0);
                return this.locator[(int)(value % (uint)this.locator.Count)];
            }
        }

        /// <summary>
        /// 开始按心跳间隔检查节点
        /// </summary>
        public void StartExcuteHeartbeatTimer()
        {
            lock (this.syncRoot)
            {
                // A timer that is already running is left alone, so repeated calls keep a single
                // schedule.
                if (this.heartbeatTimer == null)
                {
                    TimeSpan period = TimeSpan.FromSeconds(this.heartbeatSeconds);
                    // The callback runs on a thread-pool thread, first after one full period.
                    this.heartbeatTimer = new Timer(state => this.Watch(), null, period, period);
                }
            }
        }

        /// <summary>
        /// 立即检查所有节点，按结果重新分配区域；有不可用节点时保持心跳，全部可用时停止心跳
        /// </summary>
        public void Watch()
        {
            bool changed = false;
            foreach (RCachePath node in this.nodes)
            {
                RCachePath.enum_WatchStatus status = IsAlive(node) ? RCachePath.enum_WatchStatus.Alive : RCachePath.enum_WatchStatus.Dead;
                if (status != node.WatchStatus)
                {
                    changed = true;
                    Logger.Info("RedisServiceMonitor", string.Format("Redis节点{0}:{1}状态变为{2}。", node.Host, node.Port, status));
                    node.WatchStatus = status;
                }
            }
            List<RCachePath> alive = this.nodes.Where(p => p.WatchStatus != RCachePath.enum_WatchStatus.Dead).ToList();
            // When no status changed, the existing map is kept as it is, including when it has
            // never been built.
            if (changed)
            {
                this.BuilderNodeLocator(alive);
            }
            // While any node is dead the timer stays alive. Once every node answers, the timer is
            // disposed, and a later failure is only noticed by another call to Watch.
            if (alive.Count == this.nodes.Count)
            {
                lock (this.syncRoot)
                {
                    if (this.heartbeatTimer != null)
                    {
                        this.heartbeatTimer.Dispose();
                        this.heartbeatTimer = null;
                    }
                }
            }
            else
            {
                this.StartExcuteHeartbeatTimer();
            }
        }

        private static bool IsAlive(RCachePath node)
        {
            try
            {
                using (RedisClient client = new RedisClient(node.Host, node.Port))
                {
                    client.Password = string.IsNullOrEmpty(node.Password) ? null : node.Password;
                    // Any exception, such as a refused connection or a rejected password, counts
                    // as dead.
                    return client.Ping();
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
