/*
 * Builds tab pages from a JSON config, where each entry in the items array becomes a KDTabPage. A
 * page takes its text from title, or an empty string when title is null, and its name from id. Any
 * non-empty margin in the config is then applied.
 */
using DevExpress.XtraTab;
using Kingdee.BOS.JSON;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
	public  class KDTabbedPane : XtraTabControl, IKDControl
	{
		public void LoadSubConfig(JSONObject config)
		{
			if (config.ContainsKey("items"))
			{
				JSONArray jsonArray = (JSONArray)config["items"];
				foreach (JSONObject jSONObject in jsonArray)
				{
					KDTabPage kDTabPage = new KDTabPage();
					base.TabPages.Add(kDTabPage);
					kDTabPage.Text = ((jSONObject["title"] == null) ? "" : jSONObject["title"].ToString());
					kDTabPage.Name = jSONObject["id"].ToString();
				}
			}
			Padding margin = Utils.GetMargin(config);
			if (margin != Padding.Empty)
			{
				base.Margin = margin;
			}
		}

		public Control GetControl()
		{
			return this;
		}

		public LocaleValue LocalText { get; set; }
	}
}
