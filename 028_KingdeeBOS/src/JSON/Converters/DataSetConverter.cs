/*
 * Converts a whole DataSet to one JSON object with a property per table, named by the table name,
 * followed by one "_relation" property per distinct relation. Tables are handled by
 * DataTableConverter and relations by DataRelationConverter. Reading walks the properties in order
 * and adds each table, then attaches each relation to its child table. This works because the
 * writer puts every table before any relation.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.JSON.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Data;

namespace Kingdee.BOS.JSON.Converters
{
    public class DataSetConverter : JsonConverter
    {
        private const string _relation = "_relation";
        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            DataSet dataSet = (DataSet)value;
            DefaultContractResolver resolver = serializer.ContractResolver as DefaultContractResolver;
            DataTableConverter dataTableConverter = new DataTableConverter();
            writer.WriteStartObject();
            foreach (DataTable table in dataSet.Tables)
            {
                writer.WritePropertyName(resolver != null ? table.TableName : table.TableName);
                dataTableConverter.WriteJson(writer, table, serializer);
            }
            DataRelationConverter relationConverter = new DataRelationConverter();
            // sKey records written relation names as "#Name$", for example "#R1$", so a relation
            // reached more than once is written only once.
            string sKey = "";
            foreach (DataTable dt in dataSet.Tables)
            {
                if (dt.ParentRelations.Count != 0)
                {
                    foreach (DataRelation relation in dt.ParentRelations)
                    {
                        if (sKey.IndexOf(string.Format("#{0}$", relation.RelationName)) == -1)
                        {
                            sKey += string.Format("#{0}$", relation.RelationName);
                            // The same "_relation" name is written repeatedly; the reader handles
                            // each occurrence in turn rather than as a keyed map.
                            writer.WritePropertyName(_relation);
                            relationConverter.WriteJson(writer, relation, serializer);
                        }
                    }
                }
            }
            writer.WriteEndObject();
        }
        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            DataSet dataSet = new DataSet();
            DataTableConverter dataTableConverter = new DataTableConverter();
            DataRelationConverter relationConverter = new DataRelationConverter();
            // Moves from the StartObject to the first property name; the loop ends at the closing
            // EndObject.
            reader.Read();
            while (reader.TokenType == JsonToken.PropertyName)
            {
                if (String.Compare(_relation, reader.Value == null ? "" : reader.Value.ToString()) != 0)
                {
                    DataTable table = (DataTable)dataTableConverter.ReadJson(reader, typeof(DataTable), null, serializer);
                    dataSet.Tables.Add(table);
                }
                else
                {
                    // The DataSet built so far is passed in so the relation can resolve its
                    // columns in tables that are already loaded; a null result means the relation
                    // text could not be resolved and it is skipped.
                    DataRelation relation = (DataRelation)relationConverter.ReadJson(reader, typeof(DataRelation), dataSet, serializer);
                    if (relation != null)
                    {
                        dataSet.Tables[relation.ChildTable.TableName].ParentRelations.Add(relation);
                    }
                }
                // Each sub-converter leaves the reader on its own last token, so this Read steps
                // onto the next property name or the DataSet's EndObject.
                reader.Read();
            }
            return dataSet;
        }

        public override bool CanConvert(Type valueType)
        {
            return valueType == typeof(DataSet);
        }
    }
}
