/*
 * Serializable data holders for an expression configuration. ExpConfigData keeps a text value and
 * five lists of ExpPreItemNode. Each node carries a desc/value pair and can nest further nodes
 * through the children list it inherits from TreeNodeBase.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata
{
    [Serializable]
    public class ExpPreItemNode : TreeNodeBase<ExpPreItemNode>
    {
        public string desc { get; set; }
        public string value { get; set; }

        /// <summary>
        /// 选项节点中，如果包含其他需要弹出框配置的信息
        /// </summary>
        public override List<ExpPreItemNode> children { get => base.children; set => base.children = value; }
    }

    [Serializable]
    public class ExpConfigData
    {
        public String data { get; set; }
        public List<ExpPreItemNode> nodestore { get; set; }
        public List<ExpPreItemNode> itemstore { get; set; }
        public List<ExpPreItemNode> operatorsstore { get; set; }
        public List<ExpPreItemNode> functionsstore { get; set; }
        //插件中的私有变量
        public List<ExpPreItemNode> privatevarstore { get; set; }
    }
}
