/*
 * Maps the application configuration section named scripting onto a typed object. Its evaluators
 * child element is read as an EvaluatorCollection, and ConfigurationInitializer fetches the
 * section through SectionName.
 */
using System;
using System.Configuration;

namespace Kingdee.BOS.Scripting.Configuration
{
    [global::System.Serializable]
    internal class BOScriptConfiguration : ConfigurationSection
    {
        public const string SECTION_NAME = "scripting";
        public static string SectionName
        {
            get { return SECTION_NAME; }
        }

        public const string PROP_EVALUATORS = "evaluators";
        [ConfigurationProperty(PROP_EVALUATORS)]
        [ConfigurationCollection(typeof(EvaluatorCollection))]
        public EvaluatorCollection Evaluators
        {
            // Reads the section's property bag under the same constant used in the
            // ConfigurationProperty attribute, which ties the two together.
            get { return (EvaluatorCollection)this[PROP_EVALUATORS]; }
            set { this[PROP_EVALUATORS] = value; }
        }
    }
}
