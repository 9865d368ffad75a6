using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.ENG.BomExpand;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// The input of the tree-by-entry form (material tree or BOM tree beside a bill), put into the
    /// parent view's Session under CONST_SESSION; the two event names are the custom events the
    /// tree and its parent exchange.
    /// </summary>
    [Serializable]
    public class TreeByEntryShowOption
    {
        public const string CONST_SESSION = "TreeByEntryShowOption";

        public const string CONST_EVENT_CHOOSEMATERIAL = "TreeByEntryShowOption_ChooseMaterial";

        public const string CONST_EVENT_SELECTMATERIALCHANGE = "TreeByEntryShowOption_SelectMaterialChange";

        /// <summary>0 = material tree, otherwise the BOM tree.</summary>
        public int ShowType { get; set; }

        /// <summary>The materials of the material tree.</summary>
        public List<object> MaterialIds { get; set; }

        /// <summary>The rows the BOM tree is expanded from.</summary>
        public List<BomForwardSourceDynamicRow> BomExpandSource { get; set; }

        /// <summary>The option the BOM tree is expanded with.</summary>
        public MemBomExpandOption BomQueryOption { get; set; }
    }
}
