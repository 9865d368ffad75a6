/*
 * Arguments for a client location report. They hold latitude, longitude and a description that may
 * be plain text or a JSON object with province, city, address and description.
 */
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    public class MobileClientLocatedEventArgs : EventArgs
    {
        public double Latitude { get; private set; }


        public double Longitude { get; private set; }


        public String Desc { get; private set; }

        public string Province { get; private set; }

        public string City { get; private set; }

        public string Addr { get; private set; }

        /// <summary>
        /// The description defaults to an empty string when the client sends only coordinates.
        /// </summary>
        public MobileClientLocatedEventArgs(double Latitude, double Longitude, string desc = "")
        {
            this.Latitude = Latitude;
            this.Longitude = Longitude;
            try
            {
                // A JSON object with keys fills all four text fields from it. Missing keys become
                // null or empty through Convert.ToString.
                JSONObject descJsonObject = JSONObject.Parse(desc);
                // A null or key-less parse result keeps the raw text as Desc and leaves Province,
                // City and Addr null.
                if (descJsonObject == null || descJsonObject.Count <= 0)
                {
                    Desc = desc;
                }
                else
                {
                    Province = Convert.ToString(descJsonObject.Get("province"));
                    Desc = Convert.ToString(descJsonObject.Get("desc"));
                    Addr = Convert.ToString(descJsonObject.Get("addr"));
                    City = Convert.ToString(descJsonObject.Get("city"));
                }
            }
            catch (Exception)
            {
                // Text that isn't valid JSON is kept as the description, and the address parts
                // stay null.
                Desc = desc;
            }
        }
    }
}
