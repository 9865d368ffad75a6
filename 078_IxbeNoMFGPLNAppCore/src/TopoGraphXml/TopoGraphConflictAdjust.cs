/*
 * Reroutes one link that skips levels so that its vertical run stays clear of the nodes on the
 * levels in between. AdjustConflict first calls CheckMiddleConflict until a whole pass over the
 * nodes moves nothing, each move shifting ThirdPoint.X beside the node it would cross.
 * CheckConflict then adds bend points that wrap the line around any node it still touches. Both
 * methods change the link passed in and leave the nodes unchanged.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.TopoGraphXml
{
    public class TopoGraphConflictAdjust
    {

        public void AdjustConflict(List<TopoGraphNode> nodes, TopoGraphLink link)
        {
            // A false return means ThirdPoint moved, so the scan restarts from the first node and
            // rechecks earlier nodes against the new X.
            do
            { }
            while (!CheckMiddleConflict(nodes, link));
            CheckConflict(nodes, link);
        }

        private bool CheckMiddleConflict(List<TopoGraphNode> nodes, TopoGraphLink link)
        {
            foreach (var item in nodes)
            {
                // A hit is an X within 5 of the node's centre, or an X inside the node's span
                // widened by 5 on each side when the link crosses more than one level. Example:
                // FirstPoint.X 100 and NodeW 165 give centre 182 (integer division) and span 95 to
                // 270, so X 180 is a hit.
                if (Math.Abs(link.ThirdPoint.X - (item.FirstPoint.X + item.NodeW / 2)) < 5 ||
                    ((link.ThirdPoint.X > item.FirstPoint.X - 5 && link.ThirdPoint.X < item.FirstPoint.X + item.NodeW + 5) &&
                    link.Node.NodeClass - link.ParentNode.NodeClass > 1))
                {
                    //连接线第三个点的位置靠左边
                    if (link.ParentNode.FirstPoint.X <= link.Node.FirstPoint.X)
                    {
                        // Moving to 5 left of the node (95 in the example) lands on the span's
                        // open edge, so the same node is not hit again.
                        link.ThirdPoint.X = item.FirstPoint.X - 5;
                        link.FourthPoint = new TopoGraphPoint(link.ThirdPoint.X, link.Node.FirstPoint.Y - 20);
                        link.FifthPoint = new TopoGraphPoint(link.EndPoint.X, link.Node.FirstPoint.Y - 20);
                    }
                    else
                    {
                        // When the parent is right of the child, the run moves 5 right of the node
                        // instead. The fourth and fifth points then carry the line, 20 above the
                        // child, across to its EndPoint X.
                        link.ThirdPoint.X = item.FirstPoint.X + item.NodeW + 5;
                        link.FourthPoint = new TopoGraphPoint(link.ThirdPoint.X, link.Node.FirstPoint.Y - 20);
                        link.FifthPoint = new TopoGraphPoint(link.EndPoint.X, link.Node.FirstPoint.Y - 20);
                    }
                    return false;
                }
            }
            return true;
        }

        private void CheckConflict(List<TopoGraphNode> nodes, TopoGraphLink link)
        {
            foreach (var item in nodes)
            {
                //中间节点在当前处理节点的作用节点左边
                if (link.ThirdPoint.X > item.FirstPoint.X - 5 &&
                    link.ThirdPoint.X < item.FirstPoint.X + item.NodeW / 2)
                {
                    // Four points trace a detour around the node's left side, 5 outside its
                    // top-left and bottom-left corners. One set is added for each node hit, in
                    // node order.
                    link.BendPoints.Add(new TopoGraphPoint(link.ThirdPoint.X, item.FirstPoint.Y - 5));
                    link.BendPoints.Add(new TopoGraphPoint(item.FirstPoint.X - 5, item.FirstPoint.Y - 5));
                    link.BendPoints.Add(new TopoGraphPoint(item.FirstPoint.X - 5, item.FirstPoint.Y + item.NodeH + 5));
                    link.BendPoints.Add(new TopoGraphPoint(link.ThirdPoint.X, item.FirstPoint.Y + item.NodeH + 5));
                }
                // 中间节点在当前处理节点的作用节点右边
                if (link.ThirdPoint.X > item.FirstPoint.X + item.NodeW / 2 &&
                    link.ThirdPoint.X < item.FirstPoint.X + item.NodeW + 5)
                {
                    link.BendPoints.Add(new TopoGraphPoint(link.ThirdPoint.X, item.FirstPoint.Y - 5));
                    link.BendPoints.Add(new TopoGraphPoint(item.FirstPoint.X + item.NodeW + 5, item.FirstPoint.Y - 5));
                    link.BendPoints.Add(new TopoGraphPoint(item.FirstPoint.X + item.NodeW + 5, item.FirstPoint.Y + item.NodeH + 5));
                    link.BendPoints.Add(new TopoGraphPoint(link.ThirdPoint.X, item.FirstPoint.Y + item.NodeH + 5));
                }
            }
        }
    }
}
