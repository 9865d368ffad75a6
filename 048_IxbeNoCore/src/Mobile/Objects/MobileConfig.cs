/*
 * Stores one configuration value of type T under a key, with an id and owning user.
 */
namespace IxbeNo.Core.Mobile.Objects
{
    public class MobileConfig<T>
    {
        public string Key { get; set; }

        public string Id { get; set; }

        public long UserId { get; set; }

        public T Value { get; set; }
    }

    public class MobileConfig : MobileConfig<object>
    { }

    
}
