/*
 * Holds the shared cache key string for a form's template-region data.
 */
namespace Kingdee.BOS.Workflow
{
    public class CacheConst
    {
        //模板区数据
        public const string WF_FormHasTemplateRegion = "WF_FormHasTemplateRegion";
    }
}
