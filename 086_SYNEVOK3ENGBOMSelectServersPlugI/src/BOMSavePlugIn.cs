// Written for the build: BomSaveListPlugIn sets BOMSavePlugIn.type, the item category chosen on the
// BOM list. The save logic that reads it is not in the tree, so only the field it sets stands here.
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace SYNEVO.K3.ENG.BOMSelect.ServersPlugIn
{
    public class BOMSavePlugIn : AbstractOperationServicePlugIn
    {
        public static string type;
    }
}
