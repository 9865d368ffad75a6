/*
 * Holds one agent plugin entry: number, localized name, configuration and prompt ids, prompt text,
 * class name and argument definitions.
 */
namespace Kingdee.BOS.Core.AI
{
	public class AIAgentPlugin : PluginDefine   
	{
		public long Id { get; set; }

		public string Number { get; set; }

		public LocaleValue Name { get; set; }

		public long AIConfigId { get; set; }  

		public long PromptId { get; set; }  

		public string Prompt { get; set; }  

		public string ClassName { get; set; }  

		public ArgsDefine[] InputArgs { get; set; }

		public ArgsDefine OutputArgs { get; set; }

	}
}
