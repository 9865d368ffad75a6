/*
 * Turns template XML into a ReportModel or a selection model, using a settable data manager and
 * translator chain list, with a warning string for GetWarning, factories for pages and data
 * managers, an upgrade switch and a template version check.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using System.Collections;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO
{
	/// <summary>
	/// xml解释器
	/// </summary>
	public interface IR1XmlReader
	{
		IR1DataManager DataManager
		{
			get;
			set;
		}

		//设置xml对象转换
		void SetXmlTransChain(IList list);

		//将模板xml格式解释成相应的模型对象
		ReportModel FromXml(XmlElement root, IDataXmlTrans dataXmlTrans);
        //返回可能存在的错误
		string GetWarning();

        ReportSelectionModel SelectionFromXml(XmlElement root);

		IR1Page CreatePage();

		IR1DataManager CreateDataManager();

        //设置是否可升级
        void SetUpgradable(bool upgradable);
        // 检查模板中的版本号是否过新，如果过新则返回格式化检查出商业版本，否则返回null
        string CheckVersionTooMordern(XmlElement root);
    }
}
