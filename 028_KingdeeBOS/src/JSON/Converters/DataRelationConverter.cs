/*
 * Serializes a DataRelation as a one-property JSON object whose name is the relation name. Its
 * value joins parent table, parent column, child table and child column with "._", so "Orders",
 * "Id", "Lines", "OrderId" becomes "Orders._Id._Lines._OrderId". Only the first column of each
 * side is written. Reading reverses this, resolving columns in the DataSet passed as existingValue
 * when there is one. It leaves the reader on the object's EndObject so DataSetConverter can
 * continue from there.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.JSON.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Data;

namespace Kingdee.BOS.JSON.Converters
{
    public class DataRelationConverter : JsonConverter
    {
        private const String _sep = "._";

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            DataRelation relation = (DataRelation)value;
            DefaultContractResolver resolver = serializer.ContractResolver as DefaultContractResolver;

            String relationStr = String.Join(
                _sep,
                new string[] { 
                    relation.ParentTable.TableName,
                    relation.ParentColumns[0].ColumnName,
                    relation.ChildTable.TableName,
                    relation.ChildColumns[0].ColumnName });

            writer.WriteStartObject();
            writer.WritePropertyName(relation.RelationName);
            writer.WriteValue(relationStr);
            writer.WriteEndObject();
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            DataSet dataSet = (DataSet)existingValue;
            DataRelation relation = null;

            // When called from DataSetConverter the reader sits on the "_relation" name, so one
            // Read reaches the StartObject and the next reaches the relation-name property.
            if (reader.TokenType == JsonToken.PropertyName)
                reader.Read();

            reader.Read();
            if(reader.TokenType == JsonToken.PropertyName)
            {
                string key = (string)reader.Value;
                reader.Read();
                string value = (string)reader.Value;
                if (String.IsNullOrEmpty(value))
                {
                    // Each early return still advances to the EndObject so the caller stays in
                    // step with the token stream.
                    reader.Read();
                    return null;
                }

                string[] relationArray = value.Split(new string[] { _sep }, StringSplitOptions.RemoveEmptyEntries);
                // Anything other than exactly four parts is dropped, such as a table or column
                // name that itself contains "._".
                if (relationArray.Length != 4)
                {
                    reader.Read();
                    return null;
                }

                String parent = relationArray[0];
                String child = relationArray[2];
                String parentCol = relationArray[1];
                String childCol = relationArray[3];

                if (dataSet != null)
                {
                    // The tables must already be in the DataSet, so relations can only be read
                    // after their tables.
                    DataColumn p = dataSet.Tables[parent].Columns[parentCol];
                    DataColumn c = dataSet.Tables[child].Columns[childCol];
                    if (p == null || c == null)
                    {
                        reader.Read();
                        return null;
                    }
                    // The last argument false means no unique or foreign-key constraints are
                    // created for the relation.
                    relation = new DataRelation(key, p, c, false);
                }
                else
                    relation = new DataRelation(key, relationArray[0], relationArray[2], new string[] { relationArray[1] }, new string[] { relationArray[3] }, false);
                reader.Read();
            }
            return relation;
        }

        public override Boolean CanConvert(Type valueType)
        {
            return valueType == typeof(DataRelation);
        }
    }
}
