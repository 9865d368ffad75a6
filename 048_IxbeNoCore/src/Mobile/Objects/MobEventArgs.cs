/*
 * Event data naming the field key and row that raised a mobile event, with an optional value.
 */
namespace IxbeNo.Core.Mobile.Objects
{
    public class MobEventArgs
    {
        /// <summary>
        /// Value stays null with this overload.
        /// </summary>
        public MobEventArgs(string key, int row)
        {
            this.Key = key;
            this.Row = row;
        }

        public MobEventArgs(string key , int row ,object value)
        {
            this.Key = key;
            this.Row = row;
            this.Value = value;
        }
        public int Row { get; set; }

        public string Key { get; set; }

        public object Value { get; set; }
    }
}
