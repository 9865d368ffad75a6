/*
 * Parses a Chinese numeral string such as 一万二千三百 into an int. Convert first rebuilds the static
 * intList lookup through GetIntList, then strips zero characters and splits the text at 亿 and 万
 * into up to three sections. SectionChinese values each section, and Convert weights the results
 * by 100000000, 10000 and 1. Every character is matched against text returned by
 * ResManager.LoadKDString, and any exception makes Convert return 0.
 */
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.BD
{
    public class ConvertToNumber
    {
        /// <summary>
        /// The index of each entry equals its digit value, which GetIntList relies on when it maps
        /// each entry to its position.
        /// </summary>
        public static string[] chnNumChar = new string[]
        {
            ResManager.LoadKDString("零", "002405000003973", SubSystemType.BD),//零
            ResManager.LoadKDString("一", "002405000003974", SubSystemType.BD),//一
            ResManager.LoadKDString("二", "002405000003975", SubSystemType.BD),//二
            ResManager.LoadKDString("三", "002405000003976", SubSystemType.BD),//三
            ResManager.LoadKDString("四", "002405000003977", SubSystemType.BD),//四
            ResManager.LoadKDString("五", "002405000003978", SubSystemType.BD),//五
            ResManager.LoadKDString("六", "002405000003979", SubSystemType.BD),//六
            ResManager.LoadKDString("七", "002405000003980", SubSystemType.BD),//七
            ResManager.LoadKDString("八", "002405000003981", SubSystemType.BD),//八
            ResManager.LoadKDString("九", "002405000003982", SubSystemType.BD)//九
        };
        public static string[] chnUnitSection = new string[] {
            "",
            ResManager.LoadKDString("万", "002405000004048", SubSystemType.BD),//万
            ResManager.LoadKDString("亿", "002405000004049", SubSystemType.BD),//亿
            ResManager.LoadKDString("万亿", "002405000003983", SubSystemType.BD)//万亿
        };

        public static string[] chnUnitChar = new string[]
        {
            "",
            ResManager.LoadKDString("十", "002405000003984", SubSystemType.BD),//十
            ResManager.LoadKDString("百", "002405000003985", SubSystemType.BD),//百
            ResManager.LoadKDString("千", "002405000003986", SubSystemType.BD),//千
        };
        /// <summary>
        /// Shared lookup from numeral character to value. It stays empty until GetIntList runs, and
        /// SectionChinese reads it directly.
        /// </summary>
        public static Dictionary<string, int> intList = new Dictionary<string, int>();
        /// <summary>
        /// Builds a new dictionary and assigns it to intList only at the end. Dictionary.Add throws
        /// if two loaded strings are equal, and Convert's catch turns that into 0.
        /// </summary>
        private static void GetIntList()
        {
            var list = new Dictionary<string, int>();
            for (int i = 0; i < chnNumChar.Count(); i++)
            {
                list.Add(chnNumChar[i], i);
            }
            list.Add(ResManager.LoadKDString("十", "002405000003984", SubSystemType.BD), 10);//十
            list.Add(ResManager.LoadKDString("百", "002405000003985", SubSystemType.BD), 100);//百
            list.Add(ResManager.LoadKDString("千", "002405000003986", SubSystemType.BD), 1000);//千
            intList = list;
        }

        public static int Convert(string str)
        {
            try
            {
                #region 完整代码
                {
                    GetIntList();
                    string yi = string.Empty;
                    string wan = string.Empty;
                    string ge = string.Empty;
                    int index = 0;
                    bool ifHaveYiOrWan = true;

                    // Zeros are dropped because a section's value comes only from digit-unit
                    // products and its last digit. Removing one shortens str and shifts the next
                    // character into index i.
                    for (int i = 0; i < str.Count(); i++)
                    {
                        if (ResManager.LoadKDString("零", "002405000003973", SubSystemType.BD) == str.ElementAt(i).ToString())
                        {
                            str = str.Substring(0, i) + str.Substring(i + 1);
                        }
                    }
                    string bb = str;
                    for (int i = 0; i < bb.Count(); i++)
                    {
                        var ss = bb.ElementAt(i);
                        if (ss.ToString() == ResManager.LoadKDString("亿", "002405000004049", SubSystemType.BD))//亿
                        {
                            // The text before 亿 is the hundred-million section, and index marks
                            // where the 万 section starts.
                            yi = bb.Substring(0, i);
                            index = i + 1;
                            ifHaveYiOrWan = false;
                        }
                        if (bb.ElementAt(i).ToString() == ResManager.LoadKDString("万", "002405000004048", SubSystemType.BD))//万
                        {
                            // ge is cut from str, which equals bb once the zero pass is done.
                            wan = bb.Substring(index, i - index);
                            ge = str.Substring(i + 1);
                            ifHaveYiOrWan = false;
                        }
                    }

                    // With neither 亿 nor 万 present, the whole string is the units section.
                    if (ifHaveYiOrWan)
                    {
                        ge = bb;
                    }

                    // For 一万二千三百: wan is "一", which gives 1, and ge is "二千三百", which gives
                    // 2000+300 = 2300. The result is 1*10000+2300 = 12300. Empty sections
                    // contribute 0.
                    int result = SectionChinese(yi) * 100000000 + SectionChinese(wan) * 10000 + SectionChinese(ge);

                    return result;
                }
                #endregion
            }
            catch (System.Exception)
            {
                // A null string, or a character missing from intList (KeyNotFoundException in
                // SectionChinese), ends here, so unparseable input returns the same 0 as the
                // numeral 零.
                return 0;
            }
        }

        /// <summary>
        /// Values one section of up to four places. An empty string returns 0, and intList must
        /// already be filled, which Convert does before calling it.
        /// </summary>
        public static int SectionChinese(string str)
        {
            int result = 0;
            int number = 0;
            for (int i = 0; i < str.Count(); i++)
            {
                var val = intList[str.ElementAt(i).ToString()];
                switch (val)
                {
                    case 10:
                    case 100:
                    case 1000:
                        // The unit multiplies the digit held just before it. A unit with no digit
                        // before it counts as one while number is still 0, and otherwise multiplies
                        // whatever value number currently holds.
                        number = val * (number == 0 ? 1 : number);
                        result += number;
                        continue;
                }

                // A digit in the last place adds directly as the ones, while any other digit waits
                // in number for the unit after it. For 十五, 十 adds 10 and then 五 adds 5, giving 15.
                if (i == str.Count() - 1)
                {
                    result += val;
                }
                else
                {
                    number = val;
                }
            }

            return result;
        }

    }

}
