/*
 * Baidu UNIT slot: maps normalized_word, original_word, type and word_type onto BotSlot's
 * properties; type feeds SlotType and word_type feeds SlotWordType.
 */
using System;
using System.Data;
using System.Text;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.AI.Entity.BaiduUnit
{
	[Serializable]
	public class BaiduBotSlot : BotSlot
	{
		public BaiduBotSlot(JSONObject jsonObject) : base(jsonObject) { }

		protected override void ParseJson(JSONObject jsonObject)
		{
			this.NormalizedWord = jsonObject.GetString("normalized_word");
			this.OriginalWord = jsonObject.GetString("original_word");
			this.SlotType = jsonObject.GetString("type");
			this.SlotWordType = jsonObject.GetString("word_type");
		}
	}
}
