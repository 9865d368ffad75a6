/*
 * Describes one image item on a note-printer canvas and converts it to a JSON object for the print
 * payload. Width, Height and Data each fall back to a fixed default when unset, so ToJSONObject
 * writes a value for every key it adds, even for a freshly constructed element. ToJSONObject
 * starts from the object the base class builds and then adds the image-specific keys. Callers set
 * the properties in any order; nothing is computed until serialization.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.NotePrinter
{
    /// <summary>
    /// 图片
    /// </summary>
    public class NotePaintImageElement : NotePrintElementBase
    {
        /// <summary>
        /// Reports the image kind no matter how the other properties are set.
        /// </summary>
        public override NotePrintElementType Type
        {
            get { return NotePrintElementType.image; }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width
        {
            get
            {
                // Zero doubles as "not set": the default field value and an explicit 0 both read
                // back as 200, so a zero width is never returned. For example, a new element
                // returns 200, and after Width = 50 it returns 50.
                if (width == 0)
                    return 200;

                return width;
            }
            set { width = value; }
        }
        private double width;

        /// <summary>
        /// 高度
        /// </summary>
        public double Height
        {
            get
            {
                // Same rule as Width with a default of 100, so an untouched element is 200 by 100.
                if (height == 0)
                    return 100;

                return height;
            }
            set { height = value; }
        }
        private double height;

        /// <summary>
        /// 图片数据：Base64编码，不含头
        /// </summary>
        public string Data
        {
            get
            {
                // Null, empty or whitespace-only data falls back to the fixed Base64 string below,
                // so this getter never returns null. Per the summary, a value set here is raw
                // Base64 without a header.
                if (string.IsNullOrWhiteSpace(data))
                    return
                        "iVBORw0KGgoAAAANSUhEUgAAAfUAAACACAYAAAAS0PDXAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAACEXSURBVHhe7dvRiq3HDUThef+XtjG+scED30LdPXuMArmKTu2/VrVKzgn5+uN/8K+vr68//uvf/7T2z/+8WpY/+92MfNt33/Pdnz31W1Wncqj6lYPMS9bi67u3JB7lz8o7+YT3IDwneyceJ8zlzcg3iM6EQ/2z9f1Ijrf34pT+5D3UbxBuPz3z9dMfcOL3bzzoyVJJiYvvWi7CQXzV361+J98pSygzwkGK+1ShCJOai2gKh8pTNCtb8VKzkHcrvyt+bzOU76zfMJmXLE7py29J1tLJv2FmjzqkJI9PHpboyOM79VtVR76/lsspTSlWOSTwHP7zb4X+8iHfIIf5VC6SRf1m4SOakoWwkt+avLHfwlC+UzgIz5qddJq8qxvvoTKR7/zpmT3qkIAEX4sYfvbb43Hqt6pO5VD1J2Vxqowmucg3SDFVbnVeOIuXyqrOCyv5zsm7lWN56htqLvVYCgfxIt956k2KR/kt0ZH3+Rtm9qhDSrIM8rBERx7fqd+qOvL9UoIyIxykXCDef/3DU50XhuJFmEyOXM1uUu6TPyseJ8zlzcg3iM6EQ/2z9f3Ud17nJSN5k3V3hJuwEr+fOrNHHZKRx/dpj/jGN1fNU0zqEsp3yvJLcYvHWkyiKUxkRjhUnqJZ2YoX4Xbjd8XvbYYTPsIEajL/z1KVSf2HLXkP9RuEw0/P7FGHBCT4Gw9o8ohvfHPVPMVECkuK9afKa4/63//vFPmXvHl5V/U9TH5Xfkt2Z/I+ZUfqN0zmJaNT+vJbsoPyPn/DjG3ahzu58aBlUWVGvk2WWXRkZvLNsoTyDTIzWUL5TuFQcxHNyfGQP3uDW+UpHCpbeTO13IWV/K74vc1QvrN+w2ResjilL78lWX/4mePP26MOqOTxycMSHXl8p36r6sj313I5pSnFKocEnkP+a8aa6alcJAvhJhndZitehJt8Z/2Hp09gOOEjTG7sRX1XNRd5D/UbhMNPz+xRhwQk+BsPaPKIb3xz1TzFRApLivWnymuP+v71u+zO5H3KjtRvmMyf2v26O9IDwgrOwseO7FGHaORxf9ojvvHNVfMUk7qE8p2y/FKy4rEWk2gKE5kRDpWnaFa24kW43fhd8Xub4YSPMIGazH+DVZlM/kuO7KB4/A0ze9QhJXl8UiiiI4/v1G9VHfn+Wi6nNKVYf6q8aqancpEshJtkdJuteBFu8p31eHwCwwkfYQI1uUddID2Y2aMOkKXUpFBEpx4Ama9Le6rUTjGRwpJirRxkXjxKRuKx5iKawq2+W9GsbMVLzeJULuL3NsMJH8kCanKPukB6MLNHHSDLQkqhiE4tGpmvS1uPR/0GKaCqKcVaOci85C5ehEnNRTSFW323olnZipeaxalcxO9thhM+kgXU5B51gfRgZo86QJaFlEIRnVo0Ml+Xth6P+g1SQFVTirVykHnJXbwIk5qLaAq3+m5Fs7IVLzWLU7mI39sMJ3wkC6jJPeoC6cHMHnWALAsphSI6tWhkvi5tPR71G6SAqqYUa+Ug85K7eBEmNRfRFG713YpmZSteahanchG/txlO+EgWUJN71AXSg5k96gBZFlIKRXRq0ch8Xdp6POo3SAFVTSnWykHmJXfxIkxqLqIp3Oq7Fc3KVrzULE7lIn5vM5zwkSygJveoC6QHM3vUAbIspBSK6NSikfm6tPV41G+QAqqaUqyVg8xL7uJFmNRcRFO41XcrmpWteKlZnMpF/N5mOOEjWUBN7lEXSA9m9qgDZFlIKRTRqUUj83Vp6/Go3yAFVDWlWCsHmZfcxYswqbmIpnCr71Y0K1vxUrM4lYv4vc1wwkeygJrcoy6QHszsUQfIspBSKKJTi0bm69LW41G/QQqoakqxVg4yL7mLF2FScxFN4VbfrWhWtuKlZnEqF/F7m+GEj2QBNblHXSA9mNmjDpBlIaVQRKcWjczXpa3Ho36DFFDVlGKtHGRechcvwqTmIprCrb5b0axsxUvN4lQu4vc2wwkfyQJqco+6QHows0cdIMtCSqGITi0ama9LW49H/QYpoKopxVo5yLzkLl6ESc1FNIVbfbeiWdmKl5rFqVzE722GEz6SBdTkHnWB9GBmjzpAloWUQhGdWjQyX5e2Ho/6DVJAVVOKtXKQecldvAiTmotoCrf6bkWzshUvNYtTuYjf2wwnfCQLqMk96gLpwcwedYAsCymFIjq1aGS+Lm09HvUbpICqphRr5SDzkrt4ESY1F9EUbvXdimZlK15qFqdyEb+3GU74SBZQk3vUBdKDmT3qAFkWUgpFdGrRyHxd2no86jdIAVVNKdbKQeYld/EiTGouoinc6rsVzcpWvNQsTuUifm8znPCRLKAm96gLpAcze9QBsiykFIro1KKR+bq09XjUb5ACqppSrJWDzEvu4kWY1FxEU7jVdyuala14qVmcykX83mY44SNZQE3uURdID2b2qANkWUgpFNGpRSPzdWnr8ajfIAVUNaVYKweZl9zFizCpuYimcKvvVjQrW/FSsziVi/i9zXDCR7KAmtyjLpAezOxRB8iykFIoolOLRubr0tbjUb9BCqhqSrFWDjIvuYsXYVJzEU3hVt+taFa24qVmcSoX8Xub4YSPZAE1uUddID2Y2aMOkGUhpVBEpxaNzNelrcejfoMUUNWUYq0cZF5yFy/CpOYimsKtvlvRrGzFS83iVC7i9zbDCR/JAmpyj7pAejCzRx0gy0JKoYhOLRqZr0tbj0f9BimgqinFWjnIvOQuXoRJzUU0hVt9t6JZ2YqXmsWpXMTvbYYTPpIF1OQedYH0YGaPOkCWhZRCEZ1aNDJfl7Yej/oNUkBVU4q1cpB5yV28CJOai2gKt/puRbOyFS81i1O5iN/bDCd8JAuoyT3qAunBzB51gCwLKYUiOrVoZL4ubT0e9RukgKqmFGvlIPOSu3gRJjUX0RRu9d2KZmUrXmoWp3IRv7cZTvhIFlCTe9QF0oOZPwEPaGgjV8R7YAAAAABJRU5ErkJggg==";

                return data;
            }
            // The value is stored unchecked; whitespace-only input is kept but masked by the
            // getter above.
            set { data = value; }
        }
        private string data;

        public override JSONObject ToJSONObject()
        {
            // The image keys are written after the base keys, so a base key with the same name
            // would be overwritten.
            JSONObject returnVal = base.ToJSONObject();

            // Reads through the properties, not the fields, so the defaults are what gets
            // serialized: an untouched element yields width 200, height 100 and the fallback image
            // data.
            returnVal["width"] = Width;
            returnVal["height"] = Height;
            returnVal["data"] = Data;
            
            return returnVal;
        }
    }
}
