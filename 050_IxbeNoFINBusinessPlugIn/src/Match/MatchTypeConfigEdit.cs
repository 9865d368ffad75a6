/*
 * Lets a form edit match-type configuration records kept through MatchServiceHelper. Before
 * binding, it loads the stored MatchTypeConfig objects and rebuilds the FEntity grid with one row
 * per record. When the tbSave toolbar item is clicked, Save walks the grid rows. A row whose match
 * type is already loaded overwrites that loaded object's fields, and any other row becomes a new
 * config. Save depends on BeforeBindData having filled _matchTypeConfigs and _matchTypeConfigEdit
 * first.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
	[Description("核销类型配置")]
	public class MatchTypeConfigEdit : AbstractDynamicFormPlugIn
	{
		private const string FLOTMATCHQTY = "FLotMatchQty";
		private const string FMATCHTYPE = "FMatchType";
		private const string FMATCHSCHEMEFROMID = "FMatchSchemeFromId";
		private const string FADJFROMID = "FAdjFromId";
		private const string FMATCHRECORDFROMID = "FMatchRecordFromId";
		private const string FADJRULE = "FAdjRule";
		private const string FEntity = "FEntity";
		/// <summary>
		/// Wraps the form model and its data object, giving typed access to the FEntity rows that
		/// Save reads back.
		/// </summary>
		private AP_MatchTypeConfig _matchTypeConfigEdit;
		/// <summary>
		/// Holds the records as loaded; Save changes their ObjectInfo in place and then sends this
		/// whole array for update.
		/// </summary>
		private MatchObjecTask<MatchTypeConfig>[] _matchTypeConfigs;

		public override void BeforeBindData(EventArgs e)
		{
			base.BeforeBindData(e);
			_matchTypeConfigEdit = new AP_MatchTypeConfig(View.Model, View.Model.DataObject);
			_matchTypeConfigs = MatchServiceHelper.GetObjectXml<MatchTypeConfig>(View.Context, "MatchTypeConfig");
			DynamicObjectType dynamicObjectType = View.Model.BusinessInfo.GetEntity(FEntity).DynamicObjectType;
			AP_MatchTypeConfig.FEntity fEntity = null;
			// Clearing first means the grid holds only the stored records, so binding again does
			// not pile up duplicate rows.
			_matchTypeConfigEdit.FEntityList.Clear();
			MatchObjecTask<MatchTypeConfig>[] matchTypeConfigs = _matchTypeConfigs;
			foreach (MatchObjecTask<MatchTypeConfig> matchObjecTask in matchTypeConfigs)
			{
				// Each row gets a fresh DynamicObject of the grid entity's type, so rows share no
				// data with each other.
				fEntity = new AP_MatchTypeConfig.FEntity(View.Model, new DynamicObject(dynamicObjectType));
				_matchTypeConfigEdit.FEntityList.Add(fEntity);
				fEntity.FMatchType = matchObjecTask.ObjectInfo.MatchType;
				fEntity.FMatchSchemeFromId = matchObjecTask.ObjectInfo.MatchSchemeFromId;
				fEntity.FMatchRecordFromId_Id = matchObjecTask.ObjectInfo.MatchRecordFromId;
				fEntity.FAdjFromId_Id = matchObjecTask.ObjectInfo.AdjFromId;
				fEntity.FAdjRule = matchObjecTask.ObjectInfo.AdjRule;
			}
		}

		public override void BarItemClick(BarItemClickEventArgs e)
		{
			base.BarItemClick(e);
			string barItemKey;
			if ((barItemKey = e.BarItemKey) != null && barItemKey == "tbSave")
			{
				Save();
			}
		}

		private void Save()
		{
			Dictionary<string, MatchTypeConfig> objInfo = new Dictionary<string, MatchTypeConfig>();
			MatchObjecTask<MatchTypeConfig> matchObjecTask;
			MatchTypeConfig matchTypeConfig;
			foreach (AP_MatchTypeConfig.FEntity entity in _matchTypeConfigEdit.FEntityList)
			{
				// Rows are matched to loaded records by MatchType alone; a matching row replaces
				// every other field of the first record with that type.
				if (_matchTypeConfigs.Any((MatchObjecTask<MatchTypeConfig> o) => o.ObjectInfo.MatchType.Equals(entity.FMatchType)))
				{
					matchObjecTask = _matchTypeConfigs.Where((MatchObjecTask<MatchTypeConfig> r) => r.ObjectInfo.MatchType.Equals(entity.FMatchType)).FirstOrDefault();
					matchObjecTask.ObjectInfo.MatchSchemeFromId = entity.FMatchSchemeFromId;
					matchObjecTask.ObjectInfo.MatchRecordFromId = entity.FMatchRecordFromId_Id;
					matchObjecTask.ObjectInfo.AdjFromId = entity.FAdjFromId_Id;
					matchObjecTask.ObjectInfo.AdjRule = entity.FAdjRule;
				}
				else
				{
					matchTypeConfig = new MatchTypeConfig();
					matchTypeConfig.MatchType = entity.FMatchType;
					matchTypeConfig.MatchSchemeFromId = entity.FMatchSchemeFromId;
					matchTypeConfig.MatchRecordFromId = entity.FMatchRecordFromId_Id;
					matchTypeConfig.AdjFromId = entity.FAdjFromId_Id;
					matchTypeConfig.AdjRule = entity.FAdjRule;
					// Dictionary.Add throws if two new rows share the same FMatchType, which stops
					// the save before anything is written.
					objInfo.Add(entity.FMatchType, matchTypeConfig);
				}
			}
			if (_matchTypeConfigs.Length > 0)
			{
				// Every loaded record is sent here, changed or not, whenever at least one was
				// loaded.
				MatchServiceHelper.UpdateObjectXml(View.Context, _matchTypeConfigs);
			}
			if (objInfo.Count > 0)
			{
				// New records are keyed by their match type and stored under the same
				// "MatchTypeConfig" name used for loading.
				MatchServiceHelper.SaveObjectXml(View.Context, "MatchTypeConfig", objInfo);
			}
		}
	}
}
