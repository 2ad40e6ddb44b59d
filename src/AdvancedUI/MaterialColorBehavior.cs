/*
 * Tags an Image and/or Text to be tinted with a material palette colour of its ColorType. When
 * enabled, it asks MaterialPaletteChoicer to colour its own hierarchy, and SetColor applies one
 * colour to whichever of the two components exist.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AdvancedUI
{
    /// <summary>
    /// Material color behavior.
    /// </summary>
    public class MaterialColorBehavior : MonoBehaviour
    {
        /// <summary>
        /// Accent draws from the choicer's accent palette; every other type uses the primary
        /// palette.
        /// </summary>
        public MaterialPalette.ColorType ColorType = MaterialPalette.ColorType.Primary;

        public void SetColor(Color color)
        {
            if (GetComponent<Image>() != null)
            {
                GetComponent<Image>().color = color;
            }

            if (GetComponent<Text>() != null)
            {
                GetComponent<Text>().color = color;
            }
        }

        private void Start()
        {

        }

        private void OnEnable()
        {
            MaterialPaletteChoicer.SetColorToGameObject(gameObject);
        }

        private void Update()
        {

        }
    }
}
