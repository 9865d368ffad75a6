/*
 * Holds the parameters of a track-all service call: a form id and input node data, both fixed at
 * construction, plus a public output dictionary that starts empty.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BusinessFlow
{
	public class TrackAllServiceParam
	{
		public Dictionary<string, Dictionary<string, HashSet<long>>> OutputNodeData = new Dictionary<string, Dictionary<string, HashSet<long>>>();

		private string _formId;

		private Dictionary<string, HashSet<long>> _inputNodeData;

		public string FormId
		{
			get
			{
				return _formId;
			}
		}

		public Dictionary<string, HashSet<long>> InputNodeData
		{
			get
			{
				return _inputNodeData;
			}
		}

		public TrackAllServiceParam(Dictionary<string, HashSet<long>> inputNodeData, string formId)
		{
			// The caller's dictionary reference is stored as passed, so later changes to it show
			// through InputNodeData.
			_inputNodeData = inputNodeData;
			_formId = formId;
		}
	}
}
