namespace Kingdee.BOS.Orm
{
    /// <summary>
    /// Storage kinds of fields as Field.FieldType gives them (the numbers of 031's SqlStorageType).
    /// </summary>
    public static class MetaDataType
    {
        /// <summary>A check box field: stored as a one-character text (SqlStorageType.SqlChar, 175), CheckboxField.FieldType's default.</summary>
        public const int CheckBox = 175;
    }
}
