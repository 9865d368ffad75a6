/*
 * Gives print scripts access to a value, a hidden flag, the page number and total, field values,
 * dynamic decimals per field, and string-keyed properties.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common
{
	/// <summary>
	/// 供打印脚本引擎使用的接口,取消原继承情况
	/// </summary>
	
	public interface IR1PrintScriptable
	{
		object getValue();

		void setValue(object value);

		bool isHide();

		void setHide(bool isHide);

        //F8页数
        int GetPageNumber();

        //F8双联用
        object GetPageTotal();

        object GetFieldValue(string field);

        void SetDynamicDecimal(string field);

        /// <summary>
        /// 属性设置接口
        /// </summary>
        void SetProperty(string key, object value);

        /// <summary>
        /// 属性获取方法
        /// </summary>
        object GetProperty(string key);
    }
}
