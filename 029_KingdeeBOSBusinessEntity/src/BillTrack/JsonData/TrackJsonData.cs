/*
 * Builds the JSON that describes a bill track diagram from a BillTrackData. TrackConfigData
 * produces an object holding the layout and editable flags, plus the Entities array of nodes and
 * the Relations array of links. Each getter rebuilds its JSON from the current track data on every
 * read, so nothing is cached and later changes to nodes or links show up in the next call.
 * Relations point to entities through SourceID and TargetID, which are taken from each link's node
 * Ids.
 */
using System.Linq;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.BillTrack.JsonData
{
    public class TrackJsonData : AbstractTrackJsonData
    {
        const string AUTOLAYOUT_KEY = "AutoLayout";
        const string EDITABLE_KEY = "Editable";
        const string ENTITIES_KEY = "Entities";
        const string RELATIONS_KEY = "Relations";

        const string ENTITY_KEY = "Entity";
        const string ID_KEY = "ID";
        const string TITLE_KEY = "Title";
        const string DESCRIPTION_KEY = "Description";
        const string X_KEY = "X";
        const string Y_KEY = "Y";
        const string ISLOCKED_KEY = "IsLocked";
        const string NODESTATE_KEY = "NodeState";
        const string CANEXPAND_KEY = "CanExpand";

        const string RELATION_KEY = "Relation";      
        const string SHOWTITLE_KEY = "ShowTitle";
        const string SOURCEID_KEY = "SourceID";
        const string TARGETID_KEY = "TargetID";

        private BillTrackData _billTrackData;
        private int _cultureLanID = 2052;
        public TrackJsonData(BillTrackData billTrackData, int _cultureLanID)
        {
            this._billTrackData = billTrackData;
            this._cultureLanID = _cultureLanID;
        }

        public override JSONObject TrackConfigData
        {
            get
            {
                return BuildTrackConfigData();
            }
        }

        public override JSONArray Entities
        {
            get
            {
                return BuildEntities();
            }
        }

        public override JSONArray Relations
        {
            get
            {
                return BuildRelations();
            }
        }

        private JSONObject BuildTrackConfigData()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.Put(AUTOLAYOUT_KEY, _billTrackData.Layout);
            jsonObject.Put(EDITABLE_KEY, _billTrackData.Editable);

            // These read the Entities and Relations properties rather than calling the builders
            // directly, so an override of those properties also changes this object.
            jsonObject.Put(ENTITIES_KEY, Entities);
            jsonObject.Put(RELATIONS_KEY, Relations);
            return jsonObject;
        }

        private JSONArray BuildEntities()
        {
            JSONArray enities = new JSONArray();
            // Nodes are copied with ToList before iterating; the array follows the order of Nodes.
            this._billTrackData.Nodes.ToList().ForEach(o => 
            {
                JSONObject item = new JSONObject();
                // Title and Description are written only when non-null, so consumers must treat
                // them as optional; the other keys are always present.
                item[ID_KEY] = o.Id;
                if (o.Title != null)
                {
                    item[TITLE_KEY] = o.Title;
                }
                if (o.Description != null)
                {
                    item[DESCRIPTION_KEY] = o.Description;
                }
                item[ISLOCKED_KEY] = o.IsLock;
                item[CANEXPAND_KEY] = o.CanExpand;
                item[NODESTATE_KEY] = o.NodeState;
                item[X_KEY] = o.X;
                item[Y_KEY] = o.Y;
                enities.Add(item);
            });
            return enities;
        }

        private JSONArray BuildRelations()
        {
            JSONArray relations = new JSONArray();
            this._billTrackData.Links.ToList().ForEach(o =>
            {
                JSONObject item = new JSONObject();
                item[ID_KEY] = o.Id;
                item[SHOWTITLE_KEY] = o.ShowTitle;
                // A link's title is emitted only when ShowTitle is true. ShowTitle itself is
                // always written, so a link with a title but ShowTitle false outputs ShowTitle
                // false and no Title key.
                if (o.ShowTitle && o.Title != null)
                {
                    item[TITLE_KEY] = o.Title;
                }
                if (o.Description != null)
                {
                    item[DESCRIPTION_KEY] = o.Description;
                }
                item[ISLOCKED_KEY] = o.IsLock;
                // Both ids are null when the link has no node set on that side.
                item[SOURCEID_KEY] = o.SourceNodeId;
                item[TARGETID_KEY] = o.TargetNodeId;
                relations.Add(item);
            });
            return relations;
        }
    }
}
