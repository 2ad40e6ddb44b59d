/*
 * Checks localisation and colour theming in a minimal scene. Localizator reads the shipped
 * Localization.xml and feeds LocalizedText through LocalizatorBridge and MessagesController, while
 * LocalizationParser is tested on inline XML. MaterialPaletteChoicer applies Colors.xml to UI
 * elements. Components are added to inactive objects and configured before activation, so their
 * start-up code sees the assets and defaults. Console.Error is redirected for each test instance
 * so logged warnings can be asserted, and it is restored in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AdvancedUI;
using AdvancedUI.Localization;
using Ru.Mirefen.AirhockeyVR;
using Ru.Mirefen.AirhockeyVR.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LocalizationTests : EngineTest
    {
        /// <summary>
        /// The original error writer, kept so Dispose can put it back.
        /// </summary>
        private readonly TextWriter stderr = Console.Error;
        /// <summary>
        /// Receives everything written to Console.Error during the test, including parser and
        /// localizator warnings.
        /// </summary>
        private readonly StringWriter log = new StringWriter();
        /// <summary>
        /// Every language the Localizator announces, in order.
        /// </summary>
        private readonly List<string> changes = new List<string>();
        private Localizator localizator;
        private MessagesController messages;

        public LocalizationTests()
        {
            // Redirected in the constructor so output produced while the scene is built is
            // captured too.
            Console.SetError(log);
        }

        public override void Dispose()
        {
            // Restored first, so any output from the base teardown reaches the original stream.
            Console.SetError(stderr);
            base.Dispose();
        }

        /// <summary>
        /// A scene as the game holds it: the localizator with its bridge, and a message text on a canvas.
        /// </summary>
        private Text BuildScene(string key)
        {
            var root = Create("Localization");
            // The object stays inactive until the asset, default language and listener are set, so
            // the first language announcement is recorded in changes.
            root.SetActive(false);
            localizator = root.AddComponent<Localizator>();
            localizator.XmlTextAsset = new TextAsset(ResourceText("Localization.xml"));
            localizator.DefaultLanguage = "english";
            localizator.OnLanguageChange.AddListener(changes.Add);
            // The bridge is pointed at this localizator before activation.
            root.AddComponent<LocalizatorBridge>().Localizator = localizator;
            root.SetActive(true);
            var canvas = Create("Canvas");
            canvas.AddComponent<Canvas>();
            var message = Create("Message", canvas);
            var text = message.AddComponent<Text>();
            message.AddComponent<LocalizedText>().Key = key;
            messages = canvas.AddComponent<MessagesController>();
            // MessagesController drives this LocalizedText, so setting its key re-renders the
            // text.
            messages.Message = message.GetComponent<LocalizedText>();
            return text;
        }

        private static Color Hex(string html)
        {
            Color color;
            // A malformed colour string fails the test rather than yielding a default colour.
            Assert.True(ColorUtility.TryParseHtmlString(html, out color));
            return color;
        }

        /// <summary>
        /// Texts follow the settings' language at start and on change, the test buttons, and MessagesController's key.
        /// </summary>
        [Fact]
        public void TextFollowsSettingsButtonsAndMessageKey()
        {
            // Set before the scene exists: after one frame the localizator has announced its
            // default english and then the settings' russian.
            Settings.CurrentLanguage = "russian";
            var text = BuildScene("you_are_win");
            Create("LocalizationTest").AddComponent<LocalizationTest>();
            Run(0.02f);
            Assert.Equal(new[] { "english", "russian" }, changes);
            Assert.Equal("Вы победили!", text.text);
            // Settings changes reach the text within the assignment, without waiting for a frame.
            Settings.CurrentLanguage = "english";
            Assert.Equal("You win!", text.text);
            // The test buttons take effect on the next frame.
            EngineHost.ClickButton("russian");
            Run(0.02f);
            Assert.Equal("russian", localizator.Language);
            Assert.Equal("Вы победили!", text.text);
            // A new key is rendered in the current language at once.
            messages.LocalizedKey = "disconnect_with_player";
            Assert.Equal("Соединение с игроком потеряно", text.text);
            // Each switch is announced exactly once, four times in total.
            Assert.Equal(new[] { "english", "russian", "english", "russian" }, changes);
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// An unknown language from the settings is logged; the old language and text stay, and no event is raised.
        /// </summary>
        [Fact]
        public void UnknownLanguageKeepsTheOldOne()
        {
            var text = BuildScene("you_are_lose");
            Run(0.02f);
            // The rejected language leaves the language, the text and the change list as they
            // were; only the log records it.
            Settings.CurrentLanguage = "german";
            Assert.Equal("english", localizator.Language);
            Assert.Equal("You lose!", text.text);
            Assert.Equal(new[] { "english" }, changes);
            Assert.Contains("Wrong language!", log.ToString());
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// An unknown key empties the text and is logged.
        /// </summary>
        [Fact]
        public void UnknownKeyEmptiesText()
        {
            var text = BuildScene("you_are_lose");
            Run(0.02f);
            // The text becomes empty instead of keeping the previous message.
            messages.LocalizedKey = "no_such_key";
            Assert.Equal(string.Empty, text.text);
            Assert.Contains("Key no_such_key doesn't exist!", log.ToString());
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Duplicate keys: the first wins; a word with no key and a value with no language are skipped;
        /// a language that only another word has is not found.
        /// </summary>
        [Fact]
        public void ParserKeepsFirstDuplicateAndSkipsWordsWithoutKey()
        {
            LocalizationInfo info;
            // Tracing the XML: key a gets english "first" and its Value without a language is
            // skipped; the Word without a key is skipped along with its french value; the second
            // key a is rejected with a log line; key b adds russian. The result is keys a and b
            // and languages english and russian, with french never registered.
            Assert.True(LocalizationParser.Parse("<Localization><Word key='a'><Value language='english'>first</Value>" +
                "<Value>none</Value></Word><Word><Value language='french'>lost</Value></Word>" +
                "<Word key='a'><Value language='english'>second</Value></Word>" +
                "<Word key='b'><Value language='russian'>b</Value></Word></Localization>", out info));
            Assert.Equal(new[] { "a", "b" }, info.Keys);
            Assert.Equal(new[] { "english", "russian" }, info.Languages);
            string result;
            Assert.True(info.Get("a", "english", out result));
            Assert.Equal("first", result);
            // A missing translation returns false and sets the out value to empty.
            Assert.False(info.Get("a", "russian", out result));
            Assert.Equal(string.Empty, result);
            Assert.Single(info.Values["a"]);
            Assert.Contains("already contained this key : a", log.ToString());
        }

        /// <summary>
        /// A file with no (keyed) words fails, and the Localizator reports it without throwing.
        /// </summary>
        [Theory]
        [InlineData("<Localization></Localization>")]
        [InlineData("<Localization><Word><Value language='english'>x</Value></Word></Localization>")]
        public void FileWithoutWordsFails(string xml)
        {
            LocalizationInfo info;
            // Parse fails yet still hands back an info object, with no keys.
            Assert.False(LocalizationParser.Parse(xml, out info));
            Assert.Empty(info.Keys);
            var root = Create("Localization");
            // Configured while inactive and then activated; the failed load shows only as IsOK
            // being false, with no exception.
            root.SetActive(false);
            var failed = root.AddComponent<Localizator>();
            failed.XmlTextAsset = new TextAsset(xml);
            failed.DefaultLanguage = "english";
            root.SetActive(true);
            Assert.False(failed.IsOK);
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// The choicer colours every Image and Text under canvases (inactive included) from the shipped palettes,
        /// recolours on a palette change, and an enabled object colours itself, once the palette is read.
        /// </summary>
        [Fact]
        public void PaletteColoursCanvasAndFollowsChanges()
        {
            var canvas = Create("Canvas");
            canvas.AddComponent<Canvas>();
            // Title carries both an Image and a Text, and a single LightPrimary behaviour colours
            // both.
            var title = Create("Title", canvas);
            var image = title.AddComponent<Image>();
            var text = title.AddComponent<Text>();
            title.AddComponent<MaterialColorBehavior>().ColorType = MaterialPalette.ColorType.LightPrimary;
            var button = Create("Button", canvas);
            // Button starts inactive yet is still coloured, so inactive objects under a canvas are
            // included.
            button.SetActive(false);
            var accent = button.AddComponent<Image>();
            button.AddComponent<MaterialColorBehavior>().ColorType = MaterialPalette.ColorType.Accent;
            var root = Create("Palette", canvas);
            // The palette root stays inactive until the XML and the choicer are attached; its own
            // Image uses the behaviour's default colour type.
            root.SetActive(false);
            var badge = root.AddComponent<Image>();
            root.AddComponent<MaterialColorBehavior>();
            root.AddComponent<MaterialPalette>().ColorsXML = new TextAsset(ResourceText("Colors.xml"));
            var choicer = root.AddComponent<MaterialPaletteChoicer>();
            root.SetActive(true);
            Run(0.02f);
            // The first colours come from the default palettes in Colors.xml.
            Assert.Equal(Hex("#FFCDD2"), image.color);
            Assert.Equal(Hex("#FFCDD2"), text.color);
            Assert.Equal(Hex("#FF5252"), accent.color);
            Assert.Equal(Hex("#F44336"), badge.color);
            // Changing the accent palette recolours only the accent users, within the assignment;
            // primary users keep their colour.
            choicer.AccentPalette = MaterialPalette.Palete.Green;
            Assert.Equal(Hex("#69F0AE"), accent.color);
            Assert.Equal(Hex("#FFCDD2"), text.color);
            // Changing the primary palette recolours the primary users and leaves the accent as it
            // was.
            choicer.PrimaryPalette = MaterialPalette.Palete.LightBlue;
            Assert.Equal(Hex("#B3E5FC"), image.color);
            Assert.Equal(Hex("#69F0AE"), accent.color);
            // Label sits outside any canvas and is enabled after the palette was read, so it
            // colours itself on enable from the current primary palette, now LightBlue.
            var label = Create("Label");
            label.SetActive(false);
            var labelText = label.AddComponent<Text>();
            label.AddComponent<MaterialColorBehavior>().ColorType = MaterialPalette.ColorType.DarkPrimary;
            label.SetActive(true);
            Assert.Equal(Hex("#0288D1"), labelText.color);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
