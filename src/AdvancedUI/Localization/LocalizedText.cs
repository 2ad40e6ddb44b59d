/*
 * Loads localization XML from a TextAsset into per-key, per-language string tables, then writes
 * the chosen language's text into UI Text components. On Awake a Localizator hands the asset to
 * LocalizationParser. The parser collects Word nodes into a LocalizationInfo, and setting its
 * Values rebuilds the key and language lists. Setting Localizator.Language to a known language
 * fires OnLanguageChange. Each LocalizedText subscribes to every Localizator on Start and
 * refreshes its Text by asking them in order for its key. LocalizationTest draws one button per
 * language.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using AdvancedUI.Localization;

[System.Serializable]
public class KeyContainer {
	public string Key = string.Empty;
	public System.Collections.Generic.Dictionary<string, string> Values = new System.Collections.Generic.Dictionary<string, string> ();
}

namespace AdvancedUI.Localization
{
    /// <summary>
    /// Keys and Languages are derived from Values whenever Values is assigned. Their getters create
    /// empty lists on demand, so a fresh instance reports no entries instead of null.
    /// </summary>
    public class LocalizationInfo
    {
        private System.Collections.Generic.List<string> languages;
        private System.Collections.Generic.List<string> keys;
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> values;

        public System.Collections.Generic.List<string> Keys
        {
            get { return keys ?? (keys = new System.Collections.Generic.List<string>()); }
            set { keys = value; }
        }

        public System.Collections.Generic.List<string> Languages
        {
            get { return languages ?? (languages = new System.Collections.Generic.List<string>()); }
            set { languages = value; }
        }

        /// <summary>
        /// Dictionary<Key, Dictionary<Language, Value>> values
        /// </summary>
        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> Values
        {
            get { return values ?? (values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>()); }
            set
            {
                values = value;
                // Only assigning a whole dictionary rebuilds the lists. Adding entries to the
                // returned dictionary later leaves Keys and Languages unchanged.
                InitKeysAndLanguagesFromValues();
            }
        }

        /// <summary>
        /// A key that lacks the language fails like an unknown language, even when another key
        /// has it.
        /// </summary>
        public bool Get(string key, string language, out string result)
        {
            // Membership is tested on Keys, but the lookup indexes values directly, so this relies
            // on Keys mirroring values as the Values setter arranges. Every failure logs an error
            // and yields an empty string.
            if(Keys.Contains(key))
            {
                if(values[key].ContainsKey(language))
                {
                    result = values[key][language];
                    return true;
                }
                else
                {
                    Debug.LogError(string.Format("Language {0} doesn't exist!", language));
                    result = string.Empty;
                    return false;
                }
            }
            Debug.LogError(string.Format("Key {0} doesn't exist!", key));
            result = string.Empty;
            return false;
        }

        private void InitKeysAndLanguagesFromValues()
        {
            keys = new System.Collections.Generic.List<string>();
            foreach (var key in values.Keys)
            {
                if (!keys.Contains(key))
                {
                    keys.Add(key);
                }
            }

            // Languages is the union of every key's languages, in the order the loops meet them.
            // Example: key A has {en, ru} and key B has {ru, de}, giving [en, ru, de].
            languages = new System.Collections.Generic.List<string>();
            foreach (var key in keys)
            {
                foreach (var language in values[key].Keys)
                {
                    if (!languages.Contains(language))
                    {
                        languages.Add(language);
                    }
                }
            }
        }
    }

    public partial class LocalizationParser
    {
        public const string RootNodeName = "Localization";
        public const string WordNodeName = "Word";

        private const string KeyAttribute = "key";
        private const string LanguageAttribute = "language";

        /// <summary>
        /// Matches Word elements that are direct children of a Localization element at any depth in
        /// the document.
        /// </summary>
        private const string WordNodesXPath = "//Localization/Word";
        private const string WordValueXPath = "Value";

        /// <summary>
        /// Only XmlException is caught and turned into a false result with an empty info; any other
        /// exception reaches the caller.
        /// </summary>
        public static bool Parse(string xml, out LocalizationInfo result)
        {
            try
            {
                return ParseXml(xml, out result);
            }
            catch (System.Xml.XmlException exception)
            {
                Debug.LogError(exception.Message);
                result = new LocalizationInfo();
                return false;
            }
        }

        private static bool ParseXml(string xml, out LocalizationInfo localizationInfoResult)
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            // With no resolver, the document does not fetch external resources such as external
            // DTDs or entities while loading.
            xmlDocument.XmlResolver = null;
            // Malformed XML makes LoadXml throw; Parse turns that into a failed result.
            xmlDocument.LoadXml(xml);

            System.Xml.XmlNodeList wordNodes = xmlDocument.SelectNodes(WordNodesXPath);
            if (wordNodes != null && wordNodes.Count > 0)
            {
                var values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>();
                foreach (System.Xml.XmlNode wordNode in wordNodes)
                {
                    System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.Dictionary<string, string>> wordNodeResult;
                    // Word nodes that fail to parse are skipped here without any further message.
                    if(ParseWordNode(wordNode, out wordNodeResult))
                    {
                        // If a key repeats, the first Word node wins and each later one is dropped
                        // with a warning. Example: keys hello, bye, hello give two entries and one
                        // warning.
                        if (!values.ContainsKey(wordNodeResult.Key))
                        {
                            values.Add(wordNodeResult.Key, wordNodeResult.Value);
                        }
                        else
                        {
                            Debug.LogWarningFormat("XML file already contained this key : {0}", wordNodeResult.Key);
                        }
                    }
                }
                // Success requires at least one valid word. If there are none, the out value is an
                // empty info and the result is false.
                if (values.Count > 0)
                {
                    localizationInfoResult = new LocalizationInfo() { Values = values };
                    return true;
                }
                else
                {
                    Debug.LogError("XML file have no correct Word Nodes");
                }
            }
            else
            {
                Debug.LogError("Have no found word nodes!");
            }

            localizationInfoResult = new LocalizationInfo();
            return false;
        }

        /// <summary>
        /// Looks up the attribute by its exact name "key", since XML names are case-sensitive. A
        /// missing attribute logs a warning and yields an empty string with false.
        /// </summary>
        private static bool ParseKeyAttribute(System.Xml.XmlNode wordNode, out string keyResult)
        {
            if (wordNode.Attributes != null)
            {
                var keyAttribute = wordNode.Attributes[KeyAttribute];
                if (keyAttribute != null)
                {
                    keyResult = keyAttribute.Value;
                    return true;
                }
                Debug.LogWarning("Word node have no attribute \"key\"!");
            }
            else
            {
                Debug.LogWarning("Word node have no attributes!");
            }
            keyResult = string.Empty;
            return false;
        }

        /// <summary>
        /// Works the same way as ParseKeyAttribute, but for the "language" attribute of a value
        /// node.
        /// </summary>
        private static bool ParseLanguageAttribute(System.Xml.XmlNode wordValueXmlNode, out string languageResult)
        {
            if (wordValueXmlNode.Attributes != null)
            {
                var languageAttribute = wordValueXmlNode.Attributes[LanguageAttribute];
                if (languageAttribute != null)
                {
                    languageResult = languageAttribute.Value;
                    return true;
                }
                Debug.LogWarning("WordValue node have no attribute \"language\"!");
            }
            else
            {
                Debug.LogWarning("WordValue node have no attributes!");
            }
            languageResult = string.Empty;
            return false;
        }
    }
}

namespace AdvancedUI
{
    public class LocalizationTest : MonoBehaviour
    {
        Localization.Localizator localizator;

        /// <summary>
        /// Draws a column of 300x35 buttons at x = 15 and y = 40, 80, 120 and so on, one per
        /// language. A click goes through the Language setter, which ignores the current or an
        /// unknown language.
        /// </summary>
        void OnGUI()
        {
            // Unity's bool conversion is false for a missing or destroyed component. It also
            // covers IsOK being false, so no buttons are drawn in either case.
            if (localizator && localizator.IsOK)
            {
                var languages = localizator.Languages;
                for (int buttonNumber = 0; buttonNumber < languages.Count; buttonNumber++)
                {
                    if (GUI.Button(new Rect(15, 40 * (buttonNumber + 1), 300, 35), languages[buttonNumber]))
                    {
                        localizator.Language = languages[buttonNumber];
                    }
                }
            }
        }

        void Awake()
        {
            // Takes whichever Localizator the scene search returns first. If none exists the field
            // stays null and OnGUI draws nothing.
            localizator = FindObjectOfType<Localization.Localizator>();
        }
    }
}

namespace AdvancedUI.Localization
{
    public class Localizator : MonoBehaviour
    {
        /// <summary>
        /// A concrete subclass of the generic UnityEvent, marked Serializable, so the event can be
        /// serialized and wired in the inspector.
        /// </summary>
        [System.Serializable]
        public class LanguageChangeEvent : UnityEngine.Events.UnityEvent<string> { }

        public TextAsset XmlTextAsset;

        public string DefaultLanguage;

        public LanguageChangeEvent OnLanguageChange;

        private LocalizationInfo localizationInfo;
        private string language;

        /// <summary>
        /// False when no asset is assigned or when parsing fails.
        /// </summary>
        public bool IsOK { get; set; }

        /// <summary>
        /// The getter parses on first use if nothing is loaded yet. The setter replaces the tables
        /// without touching IsOK or the current language.
        /// </summary>
        public LocalizationInfo Info
        {
            get
            {
                return GetLocalizationInfo();
            }

            set
            {
                localizationInfo = value;
            }
        }

        public string Language
        {
            get { return language; }
            set { CheckAndSetLanguage(value); }
        }

        /// <summary>
        /// Throws while localizationInfo is null, when no asset was assigned, unlike Info, which
        /// retries.
        /// </summary>
        public System.Collections.Generic.List<string> Languages { get { return localizationInfo.Languages; } }

        /// <summary>
        /// Like Languages, this reads the field directly and never triggers a parse.
        /// </summary>
        public System.Collections.Generic.List<string> Keys { get { return localizationInfo.Keys; } }

        /// <summary>
        /// Goes through Info, so a lookup made before Awake still parses the asset first.
        /// </summary>
        public bool Get(string key, string lang, out string result)
        {
            return Info.Get(key, lang, out result);
        }

        /// <summary>
        /// Returns an empty string for any failed lookup, after Get has already logged the error.
        /// </summary>
        public string SafeGet(string key, string lang) { string result; Get(key, lang, out result); return result; }



        /// <summary>
        /// Reparses the asset and replaces the tables. The language changes, and the event fires,
        /// only if DefaultLanguage differs from the current one and exists in the new data.
        /// </summary>
        public void Init()
        {
            ParseInfo();
        }

        void Awake()
        {
            Init();
        }

        void Start()
        {

        }

        void Update()
        {

        }


        private void ParseInfo()
        {
            // Without an asset, any previously loaded tables stay in place and only IsOK drops to
            // false.
            if (XmlTextAsset == null)
            {
                IsOK = false;
                return;
            }
            LocalizationInfo localizationInfoResult;
            IsOK = LocalizationParser.Parse(XmlTextAsset.text, out localizationInfoResult);
            // A failed parse keeps the parser's empty info, which has no keys or languages.
            localizationInfo = localizationInfoResult;

            // On the first parse language is still null, so a known DefaultLanguage is always
            // applied and announced. An unknown or empty one logs "Wrong language!" and leaves
            // language null.
            CheckAndSetLanguage(DefaultLanguage);
        }

        /// <summary>
        /// Returns null when no asset is assigned and nothing was loaded before.
        /// </summary>
        private LocalizationInfo GetLocalizationInfo()
        {
            if (localizationInfo != null)
            {
                return localizationInfo;
            }

            if (XmlTextAsset == null)
            {
                Debug.LogError("XmlTextAsset should be asign!");
            }
            else
            {
                ParseInfo();
            }

            return localizationInfo;
        }

        /// <summary>
        /// Example: when the current language is en, ru (if listed) is stored and broadcast, en
        /// does nothing, and an unlisted fr logs an error and keeps en.
        /// </summary>
        private void CheckAndSetLanguage(string value)
        {
            if (language != value)
            {
                if (Languages.Contains(value))
                {
                    language = value;
                    OnLanguageChange.Invoke(language);
                }
                else
                {
                    Debug.LogError("Wrong language!");
                }
            }
        }
    }

    /// <summary>
    /// Keeps a UI Text on the same GameObject showing the localized string for Key, in whatever
    /// language the Localizators broadcast.
    /// </summary>
    public class LocalizedText : MonoBehaviour
    {
        public string Key;
        private Text targetText;
        private Localizator[] localizators;

        /// <summary>
        /// Refreshes the text for the given language without changing any Localizator's language.
        /// </summary>
        public void Revalidate(string language)
        {
            UpdateText(language);
        }

        /// <summary>
        /// A null argument keeps the current Key. Without a Text component the method logs an error
        /// and returns before subscribing to anything.
        /// </summary>
        public void Init(string key = null)
        {
            if (key != null)
            {
                Key = key;
            }
            targetText = GetComponent<Text>();

            if (targetText == null)
            {
                Debug.LogError("There is no Text component on the gameObject!");
                return;
            }

            // Unsubscribes from the previously found Localizators first, so calling Init again
            // does not register the handler twice.
            if (localizators != null)
            {
                if (localizators.Length > 0)
                {
                    localizators.ToList().ForEach(x => { x.OnLanguageChange.RemoveListener(OnLanguageChange); });
                }
            }
            // The default scene search finds only active Localizators, so inactive ones neither
            // get a listener nor serve lookups.
            localizators = FindObjectsOfType<Localizator>();

            if (localizators != null && localizators.Length > 0)
            {
                localizators.ToList().ForEach(x => { x.OnLanguageChange.AddListener(OnLanguageChange); });
                // The initial text follows the first Localizator found. If its language was never
                // set, the lookup fails and the text is cleared.
                UpdateText(localizators[0].Language);
            }
            else
            {
                Debug.LogError("There is no Localizator in the scene!");
            }
        }

        /// <summary>
        /// Runs in Start because Unity calls every Awake before any Start for objects loaded with
        /// the scene. By then each Localizator has parsed its asset and applied its default
        /// language.
        /// </summary>
        void Start()
        {
            Init();
        }

        void Update()
        {

        }

        void OnLanguageChange(string language)
        {
            if (targetText)
            {
                UpdateText(language);
            }
            else
            {
                Debug.LogError("There is no Text component on the gameObject!");
            }
        }

        void Awake()
        {

        }

        /// <summary>
        /// Looks up the Localizators and the Text on demand, so Revalidate also works on an object
        /// whose Init has not run.
        /// </summary>
        private void UpdateText(string language)
        {
            if (localizators == null)
            {
                localizators = FindObjectsOfType<Localizator>();
            }

            if (localizators == null)
            {
                return;
            }

            if (targetText == null)
            {
                targetText = GetComponent<Text>();
            }

            if (targetText == null)
            {
                return;
            }

            // Localizators are asked in order and the first hit wins. Each miss clears the text
            // and logs an error through LocalizationInfo.Get. Example: if the first lacks the key
            // and the second has it, the text ends with the second's value. If no Localizator has
            // it, the text ends empty.
            foreach (Localizator localizator in localizators)
            {
                string localizedText;
                if (localizator.Get(Key, language, out localizedText))
                {
                    targetText.text = localizedText;
                    break;
                }
                else
                {
                    targetText.text = string.Empty;
                }
            }
        }
    }
}
