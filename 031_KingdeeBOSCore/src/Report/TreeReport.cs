/*
 * Report data that carries a list of tree nodes for a tree-shaped report.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Report
{
    [Serializable]
    public class TreeReport : ReportData, ITreeReport
    {
        public List<Kingdee.BOS.Core.Metadata.TreeNode> ListTreeNode
        {
            get;set;
        }
    }
}
