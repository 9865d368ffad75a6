/*
 * Describes an AI agent as plain data: identity, localized name, configuration id, prompt, class
 * name, model kind, argument definitions and plugin entries. Json.NET attributes map the
 * ArgsDefine and PluginDefine properties to camelCase JSON keys such as argsKey and id.
 */
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Log;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Core.AI
{
	public class AIAgent
	{
		public int Id
		{
			get;set;
		}

		public string BillNO { get; set; }

		public LocaleValue Name { get; set; }

		public long AIConfigId { get; set; }  

		public string Prompt { get; set; }  

		public string ClassName { get; set; }  

		public EnumModel Model { get; set; } 

		

		public ArgsDefine[] InputArgs { get; set; } 

		public ArgsDefine OutputArgs { get; set; } 
 
		 

		public List<AIAgentPlugin> Plugins { get; set; }  

		 
		public AIAgent()
		{
			// A new agent starts in Workflow mode with an empty, non-null plugin list, so plugins
			// can be appended without a null check.
			Model = EnumModel.Workflow;
			this.Plugins = new List<AIAgentPlugin>();
		}
	}


	public class ArgsDefine  
	{  
		[JsonProperty("argsKey")]  
		public string ArgsKey { get; set; }   

		[JsonProperty("argsType")]  
		public  EnumArgsType ArgsType { get; set; }   

		[JsonProperty("mandatory")]  
		public bool Mandatory { get; set; }   

		[JsonProperty("defaultValue")]  
		public string DefaultValue { get; set; }   
	} 


	public class PluginDefine   
	{  
		[JsonProperty("id")]  
		public long Id { get; set; }   
	} 
}
