/*
 * Turns one Word node of the localization XML into its key and a map from language to text. The
 * key attribute is required, and Value children without a language are skipped.
 */
using System.Collections.Generic;

namespace AdvancedUI.Localization
{
    public partial class LocalizationParser
    {
        /// <summary>
        /// Reads the key and every Value child's language and text; a Word without a key fails.
        /// </summary>
        private static bool ParseWordNode(System.Xml.XmlNode wordNode, out KeyValuePair<string, Dictionary<string, string>> wordNodeResult)
        {
            string key;
            if (!ParseKeyAttribute(wordNode, out key))
            {
                // On failure the out value is the default pair, with a null key and a null map.
                wordNodeResult = new KeyValuePair<string, Dictionary<string, string>>();
                return false;
            }

            var values = new Dictionary<string, string>();
            foreach (System.Xml.XmlNode valueNode in wordNode.SelectNodes(WordValueXPath))
            {
                string language;
                if (ParseLanguageAttribute(valueNode, out language))
                {
                    // If the same language appears twice, the later Value's text wins.
                    values[language] = valueNode.InnerText;
                }
            }
            wordNodeResult = new KeyValuePair<string, Dictionary<string, string>>(key, values);
            return true;
        }
    }
}
