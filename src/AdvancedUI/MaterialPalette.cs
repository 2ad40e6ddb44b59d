using UnityEngine;
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

namespace AdvancedUI
{
    public class MaterialPalette : MonoBehaviour
    {
        /// <summary>
        /// The type of the color.
        /// </summary>
        public enum ColorType
        {
            /// <summary>
            /// The 100.
            /// </summary>
            [Description("100")]
            LightPrimary,
            /// <summary>
            /// The 500.
            /// </summary>
            [Description("500")]
            Primary,
            /// <summary>
            /// The 700.
            /// </summary>
            [Description("700")]
            DarkPrimary,
            /// <summary>
            /// The a200.
            /// </summary>
            [Description("A200")]
            Accent
        };

        /// <summary>
        /// The palete.
        /// </summary>
        [Serializable]
        public enum Palete
        {
            /// <summary>
            /// The red.
            /// </summary>
            [Description("red")]
            Red,
            /// <summary>
            /// The deep_purple.
            /// </summary>
            [Description("deep_purple")]
            DeepPurple,
            /// <summary>
            /// Light blue color.
            /// </summary>
            [Description("light_blue")]
            LightBlue,
            /// <summary>
            /// Description for Green.
            /// </summary>
            [Description("green")]
            Green,
            /// <summary>
            /// Description for Yellow.
            /// </summary>
            [Description("yellow")]
            Yellow,
            /// <summary>
            /// Description for Deep orange.
            /// </summary>
            [Description("deep_orange")]
            DeepOrange,
            /// <summary>
            /// The blue_grey.
            /// </summary>
            [Description("blue_grey")]
            BlueGrey,
            /// <summary>
            /// Description for Palete.
            /// </summary>
            [Description("pink")]
            Pink,
            /// <summary>
            /// Description for Palete.
            /// </summary>
            [Description("indigo")]
            Indigo,
            /// <summary>
            /// Description for Palete.
            /// </summary>
            [Description("cyan")]
            Cyan,
            /// <summary>
            /// Description for Palete.
            /// </summary>
            [Description("light_green")]
            LightGreen,
            /// <summary>
            /// Description for Palete.
            /// </summary>
            [Description("amber")]
            Amber,
            /// <summary>
            /// Description for Palete.
            /// </summary>
            [Description("brown")]
            Brown,
            /// <summary>
            /// Description for Palete.
            /// </summary>
            [Description("purple")]
            Purple,
            /// <summary>
            /// Description for Palete.
            /// </summary>
            [Description("blue")]
            Blue,
            /// <summary>
            /// Description for Palete.
            /// </summary>
            [Description("teal")]
            Teal,
            /// <summary>
            /// Description for Palete.
            /// </summary>
            [Description("lime")]
            Lime,
            /// <summary>
            /// Description for Palete.
            /// </summary>
            [Description("orange")]
            Orange,
            /// <summary>
            /// Description for Palete.
            /// </summary>
            [Description("grey")]
            Grey,
        };

        /// <summary>
        /// The colors xml.
        /// </summary>
        public TextAsset ColorsXML;

        /// <summary>
        /// The palettes.
        /// </summary>
        private Dictionary<string, PaletteEntity> palettes;

        /// <summary>
        /// The OnInit.
        /// </summary>
        public Action OnInit = () => { };

        /// <summary>
        /// Define if this instance is init.
        /// </summary>
        private bool isInited;

        /// <summary>
        /// Gets a value indicating whether this <see cref="AdvancedUI.MaterialPalette"/> is init.
        /// </summary>
        /// <value><c>true</c> if is init; otherwise, <c>false</c>.</value>
        public bool IsInit
        {
            get { return this.isInited; }
        }

        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <returns>The color.</returns>
        /// <param name="palete">Palete.</param>
        /// <param name="colorType">Color type.</param>
        public Color GetColor(Palete palete, ColorType colorType)
        {
            // A palette or colour type missing from the XML falls back to white.
            PaletteEntity p;
            Color c;
            if (this.palettes.TryGetValue(palete.Description(), out p) && p.Colors.TryGetValue(colorType.Description(), out c))
            {
                return c;
            }

            return Color.white;
        }

        /// <summary>
		/// Use this for initialization
		/// </summary>
		void Start()
        {
        }
        /// <summary>
        /// Parsed in Awake so the choicer's Start normally sees IsInit already true.
        /// </summary>
        private void Awake()
        {
            this.ParsePalettes();
        }

        /// <summary>
        /// Update is called once per frame
        /// </summary>
        void Update()
        {
        }

        /// <summary>
        /// Parses the palettes.
        /// </summary>
        private void ParsePalettes()
        {
            // Without an asset, isInited stays false and OnInit never fires.
            if (this.ColorsXML != null)
            {
                this.palettes = new Dictionary<string, PaletteEntity>();

                var paletes = Enum.GetValues(typeof(Palete)).Cast<Palete>().ToList();
                var colorTypes = Enum.GetValues(typeof(ColorType)).Cast<ColorType>().ToList();

                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(this.ColorsXML.text);

                foreach (var p in paletes)
                {
                    // Builds paths from the enum descriptions, which contain no quotes, so the
                    // XPath stays valid.
                    string path = string.Format("Colors/Palette[@name='{0}']", p.Description());
                    var node = doc.SelectSingleNode(path);
                    if (node != null)
                    {
                        PaletteEntity paletteEntity = new PaletteEntity();
                        // Added before its colours, so a palette whose entries all fail to parse
                        // still exists with an empty map.
                        this.palettes.Add(p.Description(), paletteEntity);
                        paletteEntity.Colors = new Dictionary<string, Color>();

                        foreach (var ct in colorTypes)
                        {
                            var childNode = node.SelectSingleNode(string.Format("color[@name='{0}']", ct.Description()));
                            Color tempColor;
                            // Values unreadable by TryParseHtmlString are skipped, leaving that
                            // type absent.
                            if (childNode != null && ColorUtility.TryParseHtmlString(childNode.InnerText, out tempColor))
                            {
                                paletteEntity.Colors.Add(ct.Description(), tempColor);
                            }
                        }
                    }
                }

                this.isInited = true;
                // Runs after isInited is set, so handlers see IsInit as true.
                this.OnInit();
            }
        }

        /// <summary>
        /// The palette entity.
        /// </summary>
        public class PaletteEntity
        {
            /// <summary>
            /// The colors.
            /// </summary>
            public Dictionary<string, Color> Colors;
        }
    }

    /// <summary>
    /// Material palette choicer.
    /// </summary>
    [RequireComponent(typeof(MaterialPalette))]
    public class MaterialPaletteChoicer : MonoBehaviour
    {
        /// <summary>
        /// The primary palette.
        /// </summary>
        [SerializeField, HideInInspector]
        private MaterialPalette.Palete primaryPalette;

        /// <summary>
        /// The accent palette.
        /// </summary>
        [SerializeField, HideInInspector]
        private MaterialPalette.Palete accentPalette;

        /// <summary>
        /// Gets or sets the primary palette.
        /// </summary>
        /// <value>The primary palette.</value>
        public MaterialPalette.Palete PrimaryPalette
        {
            get { return this.primaryPalette; }

            set
            {
                // Setting an unchanged value skips the full recolour across all canvases.
                if (this.primaryPalette == value)
                {
                    return;
                }

                this.primaryPalette = value;
                this.SetColors();
            }
        }

        /// <summary>
        /// Gets or sets the accent palette.
        /// </summary>
        /// <value>The accent palette.</value>
        public MaterialPalette.Palete AccentPalette
        {
            get { return this.accentPalette; }

            set
            {
                if (this.accentPalette == value)
                {
                    return;
                }

                this.accentPalette = value;
                this.SetColors();
            }
        }

        /// <summary>
        /// The material palette.
        /// </summary>
        private MaterialPalette materialPalette;

        /// <summary>
        /// Sets the color to game object.
        /// </summary>
        /// <param name="target">Target.</param>
        public static void SetColorToGameObject(GameObject target)
        {
            // Scene-wide lookup; with no choicer present, nothing is coloured and nothing is
            // logged. Before the palette is parsed the choicer's own start colours everything.
            var materialPaletteChoicer = FindObjectOfType<MaterialPaletteChoicer>();

            if (materialPaletteChoicer == null || materialPaletteChoicer.materialPalette == null || !materialPaletteChoicer.materialPalette.IsInit)
            {
                return;
            }

            var materialColorBehaviors = target.GetComponentsInChildren<MaterialColorBehavior>();
            foreach (var materialColorBehavior in materialColorBehaviors)
            {
                materialPaletteChoicer.SetColor(materialColorBehavior);
            }
        }

        /// <summary>
        /// Sets the color.
        /// </summary>
        /// <param name="materialColorBehavior">Material color behavior.</param>
        public void SetColor(MaterialColorBehavior materialColorBehavior)
        {
            Color color;

            if (materialColorBehavior.ColorType == MaterialPalette.ColorType.Accent)
            {
                color = this.materialPalette.GetColor(this.AccentPalette, materialColorBehavior.ColorType);
            }
            else
            {
                color = this.materialPalette.GetColor(this.PrimaryPalette, materialColorBehavior.ColorType);
            }

            materialColorBehavior.SetColor(color);
        }

        /// <summary>
        /// Use this for initialization
        /// </summary>
        void Start()
        {
            // Waits for the palette if it has not parsed yet, otherwise colours at once.
            if (!this.materialPalette.IsInit)
            {
                this.materialPalette.OnInit += this.OnPaletteInit;
            }
            else
            {
                this.OnPaletteInit();
            }
        }

        private void Awake()
        {
            this.materialPalette = GetComponent<MaterialPalette>();
        }

        /// <summary>
        /// Raises the palette init event.
        /// </summary>
        private void OnPaletteInit()
        {
            this.SetColors();
        }

        /// <summary>
        /// Sets the colors.
        /// </summary>
        private void SetColors()
        {
            // Colouring is skipped in edit mode so changing palettes in the inspector does not
            // alter scene objects.
            if (Application.isEditor && !Application.isPlaying)
            {
                return;
            }

            var canvases = FindObjectsOfType<Canvas>();
            foreach (var c in canvases)
            {
                // true includes inactive children, so hidden UI is coloured before it appears.
                var materialBehaviors = c.GetComponentsInChildren<MaterialColorBehavior>(true);
                foreach (var behavior in materialBehaviors)
                {
                    this.SetColor(behavior);
                }
            }
        }

        /// <summary>
        /// Update is called once per frame
        /// </summary>
        void Update()
        {
        }
    }
}
