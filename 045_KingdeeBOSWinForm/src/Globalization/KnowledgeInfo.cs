/*
 * Plain data holder of six string and five bool auto-properties with no logic or validation;
 * CreateOn keeps its time as text, so no parsing or formatting happens here.
 */
namespace Kingdee.BOS.WinForm.Globalization
{
	public class KnowledgeInfo
	{
		public string Title
		{
			get;
			set;
		}

		public string EntityType
		{
			get;
			set;
		}

		public string ArticleType
		{
			get;
			set;
		}

		public string EntityUrl
		{
			get;
			set;
		}

		public string PicUrl
		{
			get;
			set;
		}

		public string CreateOn
		{
			get;
			set;
		}

		public bool IsRecommend
		{
			get;
			set;
		}

		public bool IsOfficial
		{
			get;
			set;
		}

		public bool IsResolved
		{
			get;
			set;
		}

		public bool IsKnowledge
		{
			get;
			set;
		}

		public bool IsOrigin
		{
			get;
			set;
		}
	}
}
