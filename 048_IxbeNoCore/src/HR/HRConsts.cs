/*
 * Holds HR identifier strings in nested static classes: fixed ids for area, card type, life state
 * and sex, form ids, and a custom-parameter key with its values. They are static readonly rather
 * than const, so callers read them at run time and pick up a changed value without being rebuilt.
 */
namespace IxbeNo.Core.HR
{
    public class HRConsts
    {
        public HRConsts()
        {
        }
        public static class Assistant
        {
            public static readonly string Area_China = "46a524cf-5797-4e46-bd0a-7203fc426d9c";
            public static readonly string CardType_Identity = "2462D139-91B1-4722-AB9A-E87FCDDB63D7";
            public static readonly string CardType_Other = "e7d06672cc744991b410c95755ac351e";
            public static readonly string LifeState_Life = "8feeb861470e47fb829d55fc16f404c4";
            /// <summary>
            /// CheckIDCard's overload with out parameters returns one of these two sex codes.
            /// </summary>
            public static readonly string SexCode_Male = "eb28b65afd62405299f061c9173a81de";
            public static readonly string SexCode_Female = "b589b771e6004d2282fddb03accc7b43";
        }

        public static class Other
        {
            public static readonly string PersonCard_Valid = "1";
        }
        public static class FormIdConst
        {
            public static readonly string BD_Person = "DB_Person";
            public static readonly string BD_NEWSTAFF = "BD_NEWSTAFF";
        }

        public static class CustomParameterKey
        {
            public static readonly string OpenType = "OpenType";

        }

        public static class CustomParameterValue
        {
            public static readonly string SelectAdd = "SelectAdd";
            public static readonly string SelectUpdate = "SelectUpdate";

        }
    }
}
