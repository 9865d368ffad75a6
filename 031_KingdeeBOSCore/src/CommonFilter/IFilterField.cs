/*
 * Filter field contract: a localized caption, an editor JSON object, and a method that builds the
 * field's JSON form.
 */
namespace Kingdee.BOS.Core.CommonFilter
{
    public interface IFilterField
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        LocaleValue Caption { get; set; }
        Kingdee.BOS.JSON.JSONObject Editor { get; set; }
        Kingdee.BOS.JSON.JSONObject GetJSONObject();
    }
}
