/*
 * Builds a settings menu in code and drives it through pointer events and simulated frames,
 * checking the static Settings values, colours, icons and alphas that result. The menu has a
 * game-type button and a bot-level button, each with an animated drop list of entries, plus two
 * toggle items that cycle between named variants. Every test calls Build first: it wires icon maps
 * and list buttons under an inactive root, then activates the root. The helpers below read back
 * caption or icon colours, a button's sprite, and which variant child is active. The last test
 * checks the change events that Settings raises.
 */
using System.Linq;
using System.Reflection;
using Ru.Mirefen.AirhockeyVR;
using Ru.Mirefen.AirhockeyVR.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using GT = Ru.Mirefen.AirhockeyVR.Settings.GameType;
using Level = Ru.Mirefen.AirhockeyVR.BotLevelController.Level;
using MT = Ru.Mirefen.AirhockeyVR.Settings.MultiPlayerType;

namespace Tests
{
    public class SettingsMenuTests : EngineTest
    {
        /// <summary>
        /// Hover and Picked are given to every entry by Entry; Normal is the colour the assertions
        /// expect for an entry that is neither hovered nor picked.
        /// </summary>
        static readonly Color Hover = Color.yellow, Picked = Color.green, Normal = Color.white;
        /// <summary>
        /// Each entry gets its own sprite, so comparing a button's sprite by reference tells which
        /// mapping was applied.
        /// </summary>
        readonly Sprite[] typeIcon = { new Sprite(), new Sprite(), new Sprite() }, levelIcon = { new Sprite(), new Sprite(), new Sprite() };
        /// <summary>
        /// For types, index 0 is single player, 1 is multiplayer LAN and 2 is multiplayer WAN;
        /// levels are indexed by the Level value cast from the index.
        /// </summary>
        readonly ListItemButton[] types = new ListItemButton[3], levels = new ListItemButton[3];
        GameObject root;
        MenuButton game, level;
        AnimatedVerticalLayout gameDrop, levelDrop;
        /// <summary>
        /// The two toggle items sit in the game drop list after the three type entries.
        /// </summary>
        ListItemButton typeItem, mpItem;

        // The settings menu as a scene holds it.
        void Build(bool inverse = false)
        {
            root = Create("Menu");
            // Components are added while the root is inactive, so they only become active at the
            // end, after every reference below has been assigned.
            root.SetActive(false);
            game = Menu("Game", out gameDrop);
            level = Menu("Level", out levelDrop);
            // Only the game list takes the flag, and only the ordering theory test sets it.
            gameDrop.Inverse = inverse;
            var typeMap = game.gameObject.AddComponent<GameTypeIconMap>();
            var levelMap = level.gameObject.AddComponent<DifficultyIconsMap>();
            for (int i = 0; i < 3; i++)
            {
                // Traced: i=0 gives SinglePlayer with WAN, i=1 gives MultiPlayer with LAN, and i=2
                // gives MultiPlayer with WAN.
                GT type = i == 0 ? GT.SinglePlayer : GT.MultiPlayer;
                MT mp = i == 1 ? MT.LAN : MT.WAN;
                typeMap.Data.Add(new GameTypeIconMap.MapData { TargetGameType = type, TargetMultiplayerType = mp, Sprite = typeIcon[i] });
                types[i] = Entry(gameDrop, "Type" + i);
                var entry = types[i].gameObject.AddComponent<GameTypeListButton>();
                entry.TargetGameType = type;
                entry.TargetMultiPlayerGameType = mp;
                // Index 2 maps to the level that the first test expects to read as Level.Hard.
                levelMap.Data.Add(new DifficultyIconsMap.MapData { Level = (Level)i, Sprite = levelIcon[i] });
                levels[i] = Entry(levelDrop, "Level" + i);
                levels[i].gameObject.AddComponent<DifficultyListButton>().Level = (Level)i;
            }
            game.gameObject.AddComponent<GameSettingsButton>().DropList = gameDrop;
            level.gameObject.AddComponent<DifficultyButton>().DropList = levelDrop;
            // The toggles are created after the type entries, so they come last in the list order
            // that the ordering test builds.
            typeItem = Variants<GameTypeItemButton>("SinglePlayer", "MultiPlayer");
            mpItem = Variants<MultiPlayerTypeItemButton>("LAN", "WAN");
            mpItem.GetComponent<MultiPlayerTypeItemButton>().Disabler = mpItem.gameObject.AddComponent<CanvasGroupDisabler>();
            root.SetActive(true);
            // A few frames let the new components settle before any test reads icons or colours.
            Run(0.1f);
        }

        /// <summary>
        /// Builds a menu button with an Image for its icon, a CanvasGroup whose alpha and
        /// interactable flag the disabled test reads, and a fading caption. Its drop list is a
        /// sibling under root, not a child of the button.
        /// </summary>
        MenuButton Menu(string name, out AnimatedVerticalLayout list)
        {
            var go = Create(name, root);
            go.AddComponent<Image>();
            go.AddComponent<CanvasGroup>();
            var menu = go.AddComponent<MenuButton>();
            menu.CaptionText = Create("Caption", go).AddComponent<Text>();
            menu.CaptionText.gameObject.AddComponent<FadingText>();
            var drop = Create(name + "Drop", root);
            drop.AddComponent<VerticalLayoutGroup>();
            menu.DropList = list = drop.AddComponent<AnimatedVerticalLayout>();
            return menu;
        }

        /// <summary>
        /// The children must be named "Caption" and "Icon", because Colours finds them by those
        /// names.
        /// </summary>
        static ListItemButton Entry(AnimatedVerticalLayout list, string name)
        {
            var go = Create(name, list.gameObject);
            go.AddComponent<CanvasGroup>();
            go.AddComponent<Button>();
            Create("Caption", go).AddComponent<Text>();
            Create("Icon", go).AddComponent<Image>();
            var item = go.AddComponent<ListItemButton>();
            item.HighlightedCaptionTextColor = item.HighlightedIconColor = Hover;
            item.SelectedCaptionTextColor = item.SelectedIconColor = Picked;
            return item;
        }

        /// <summary>
        /// The container is a non-public field declared on T's base type, so it is read by
        /// reflection from there; T must derive directly from MultiVariativeListItemButton. Each
        /// variant's metadata string is also the name of its view child, which is how Shows finds
        /// it.
        /// </summary>
        ListItemButton Variants<T>(params string[] metaData) where T : MultiVariativeListItemButton
        {
            var entry = Entry(gameDrop, typeof(T).Name);
            var container = (MultiVariativeListItemButton.VariationsContainer)typeof(T).BaseType
                .GetField("variationsContainer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(entry.gameObject.AddComponent<T>());
            container.Variants.AddRange(metaData.Select(x => new MultiVariativeListItemButton.Variant { MetaData = x, View = Create(x, entry.gameObject) }));
            return entry;
        }

        static void Click(Component item)
        {
            // Sends a click straight to the Button with a fresh event, with no event system or
            // raycast involved.
            item.GetComponent<Button>().OnPointerClick(new PointerEventData(null));
        }

        static Color[] Colours(ListItemButton[] items, string part = "Caption")
        {
            // Graphic covers both Text and Image, so one selector reads either the caption or the
            // icon colour.
            return items.Select(x => x.transform.Find(part).GetComponent<Graphic>().color).ToArray();
        }

        static Sprite Icon(MenuButton button)
        {
            return button.GetComponent<Image>().sprite;
        }

        static bool Shows(ListItemButton item, string shown, string hidden)
        {
            // True only when the expected variant is active and the other one is not.
            return item.transform.Find(shown).gameObject.activeSelf && !item.transform.Find(hidden).gameObject.activeSelf;
        }

        [Fact]
        public void MenuShowsAndSetsTheSettings()
        {
            Build();
            Assert.True(Icon(game) == typeIcon[0] && Icon(level) == levelIcon[0]);
            level.OnPointerEnter();
            // One second lets the level list open fully before its entry is clicked.
            Run(1f);
            Click(levels[2]);
            Assert.Equal(Level.Hard, Settings.CurrentBotLevel);
            Assert.Equal(new[] { Normal, Normal, Picked }, Colours(levels));
            Assert.Same(levelIcon[2], Icon(level));
            game.OnPointerEnter();
            Run(0.1f);
            // After 0.1 s only the first entry has begun fading in, because entries open one after
            // another.
            Assert.True(gameDrop.gameObject.activeSelf && types[0].Alpha > 0 && types[1].Alpha == 0);
            Assert.Equal(new[] { Picked, Normal, Normal }, Colours(types));
            // 5.5 s is long enough for all five entries and the caption to reach full alpha.
            Run(5.5f);
            Assert.Equal(1f, game.CaptionText.color.a);
            Assert.True(types.All(x => x.Alpha == 1));
            // The multiplayer toggle is shown dimmed while single player is selected.
            Assert.InRange(mpItem.Alpha, 0.3f, 0.31f);
            Click(typeItem);
            Assert.True(Shows(typeItem, "MultiPlayer", "SinglePlayer") && Settings.CurrentGameType == GT.MultiPlayer);
            Assert.True(Icon(game) == typeIcon[1] && level.IsDisabled && mpItem.GetComponent<CanvasGroup>().interactable);
            // The entry is hovered before it is clicked, yet its icon reads Picked, so the picked
            // colour wins over hover.
            types[2].OnPointerEnter();
            Click(types[2]);
            Assert.Equal(MT.WAN, Settings.CurrentMultiPlayerType);
            Assert.Equal(new[] { Normal, Normal, Picked }, Colours(types, "Icon"));
            Assert.Same(typeIcon[2], Icon(game));
            game.OnPointerExit();
            // Leaving the button fades the caption and closes the list, which deactivates the drop
            // object.
            Run(1.4f);
            Assert.True(game.CaptionText.color.a < 0.001f && !gameDrop.gameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void SelectionFollowsTheSettingAcrossEntries()
        {
            Build();
            game.OnPointerEnter();
            Run(0.1f);
            types[1].OnPointerEnter();
            Assert.Equal(new[] { Picked, Hover, Normal }, Colours(types));
            // The settings are changed directly, not by clicks, and the entries follow; entry 1
            // shows Picked, so multiplayer starts with LAN here.
            Settings.CurrentGameType = GT.MultiPlayer;
            types[0].OnPointerEnter();
            Assert.Equal(new[] { Hover, Picked, Normal }, Colours(types));
            Settings.CurrentMultiPlayerType = MT.WAN;
            // Entry 1 is still hovered, so once it is no longer picked it drops back to Hover, not
            // Normal.
            Assert.Equal(new[] { Hover, Hover, Picked }, Colours(types));
            types[1].OnPointerExit();
            Settings.CurrentGameType = GT.SinglePlayer;
            Settings.CurrentMultiPlayerType = MT.LAN;
            // Only entry 1 was exited; entry 0 is still hovered but shows Picked.
            Assert.Equal(new[] { Picked, Normal, Normal }, Colours(types));
        }

        [Fact]
        public void TogglesShowTheSettingPickedInTheList()
        {
            Build();
            game.OnPointerEnter();
            Run(5.5f);
            // The first click moves the toggle to multiplayer, so the next click on entry 0 must
            // switch it back.
            Click(typeItem);
            Click(types[0]);
            Assert.True(Shows(typeItem, "SinglePlayer", "MultiPlayer"));
            Click(types[2]);
            Assert.True(Shows(typeItem, "MultiPlayer", "SinglePlayer") && Shows(mpItem, "WAN", "LAN"));
        }

        [Fact]
        public void DisabledButtonsAndItemsStayInert()
        {
            // The settings are set before Build, so the menu starts up in multiplayer with the
            // level button disabled.
            Settings.CurrentGameType = GT.MultiPlayer;
            Settings.CurrentMultiPlayerType = MT.WAN;
            Build();
            var group = level.GetComponent<CanvasGroup>();
            Assert.True(group.alpha == 0.3f && !group.interactable && level.IsDisabled);
            level.OnPointerEnter();
            Run(1f);
            // Hovering a disabled button neither shows its caption nor opens its list.
            Assert.True(level.CaptionText.color.a == 0 && !levelDrop.gameObject.activeSelf);
            game.OnPointerEnter();
            Run(5.5f);
            Assert.True(Shows(mpItem, "WAN", "LAN") && mpItem.Alpha == 1);
            // In multiplayer the toggle cycles WAN to LAN.
            Click(mpItem);
            Assert.True(Shows(mpItem, "LAN", "WAN") && Settings.CurrentMultiPlayerType == MT.LAN);
            Click(typeItem);
            Assert.True(group.alpha == 1f && group.interactable && !level.IsDisabled);
            // Back in single player the multiplayer toggle ignores clicks and stays on LAN.
            Click(mpItem);
            Assert.True(Shows(mpItem, "LAN", "WAN") && Settings.CurrentMultiPlayerType == MT.LAN);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ListOpensInOrderClosesInReverseAndReversesHalfOpen(bool inverse)
        {
            Build(inverse);
            var all = types.Concat(new[] { typeItem, mpItem });
            // The inverse list opens from its last entry, so the expected order is reversed.
            var order = (inverse ? all.Reverse() : all).ToArray();
            game.OnPointerEnter();
            Run(0.35f);
            // After 0.35 s only the first two entries have started.
            Assert.Equal(new[] { true, true, false, false, false }, order.Select(x => x.Alpha > 0));
            game.OnPointerExit();
            float first = order[0].Alpha;
            Run(0.2f);
            // Leaving while half open: the second entry drops back to zero while the first keeps
            // rising.
            Assert.True(order[0].Alpha > first && order[1].Alpha == 0);
            game.OnPointerEnter();
            Run(0.1f);
            // Re-entering resumes the opening: the second entry starts again and the third has
            // not.
            Assert.True(order[0].Alpha > first && order[1].Alpha > 0 && order[2].Alpha == 0);
            Run(1f);
            var before = order.Select(x => x.Alpha).ToArray();
            Assert.True(before.All(x => x > 0));
            game.GetComponent<GameSettingsButton>().OnClick();
            Run(0.1f);
            // A click closes the list from its far end: the last entry fades out while the fourth
            // is still rising.
            Assert.True(order[4].Alpha < before[4] && order[3].Alpha > before[3]);
            Run(1f);
            // The list reports closed while its object is still active; it is deactivated later,
            // with every alpha at zero.
            Assert.True(gameDrop.IsClosed && gameDrop.gameObject.activeSelf);
            Run(5f);
            Assert.True(!gameDrop.gameObject.activeSelf && order.All(x => x.GetComponent<CanvasGroup>().alpha == 0));
        }

        [Fact]
        public void SettingsRaiseTheirEventsOnChange()
        {
            // Listeners append in call order, so the string records which events fired and in what
            // order.
            string raised = "";
            Settings.OnEffectLevelChange.AddListener(() => raised += "E");
            Settings.OnSoundMuteChange.AddListener(() => raised += "S");
            Settings.OnMusicMuteChange.AddListener(() => raised += "M");
            Settings.OnLanguageChange.AddListener(x => raised += x);
            Settings.CurrentEffectLevel = Settings.EffectLevel.High;
            Settings.CurrentEffectLevel = Settings.EffectLevel.Low;
            // The three effect-level assignments add only one "E" in all, so not every assignment
            // raises the event.
            Settings.CurrentEffectLevel = Settings.EffectLevel.Low;
            Settings.SoundOn = false;
            Settings.MusicOn = false;
            Settings.CurrentLanguage = "russian";
            Assert.Equal("ESMrussian", raised);
            Assert.True(Settings.CurrentEffectLevel == Settings.EffectLevel.Low && !Settings.SoundOn);
        }
    }
}
