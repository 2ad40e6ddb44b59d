/*
 * A Button-driven list item that shows one of several serialized variants by activating only that
 * variant's View. A click steps CurrentIndex forward and wraps around at the end. Awake, and each
 * change raised by either Settings event, instead select the variant whose MetaData equals the
 * value the subclass's GetMetaData returns. Awake adds the Settings listeners and OnDestroy
 * removes them, so an override of OnDestroy has to call the base one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ru.Mirefen.AirhockeyVR.UI
{
    /// <summary>
    /// List entry that cycles through variants on click; each variant shows its own view and
    /// carries the metadata of the setting it stands for.
    /// </summary>
    public class MultiVariativeListItemButton : MonoBehaviour
    {
        [System.Serializable]
        public class Variant
        {
            public string MetaData;
            public GameObject View;
        }

        [System.Serializable]
        public class VariationsContainer
        {
            public List<Variant> Variants;
            public int CurrentIndex;

            public Variant CurrentVariant
            {
                get { return Variants[CurrentIndex]; }
            }

            public void Select(string metaData)
            {
                // FindIndex takes the first match and gives -1 when nothing matches, which Max
                // turns into 0. With variants A, B, C, 'B' selects 1 and 'Z' selects 0.
                CurrentIndex = Mathf.Max(0, Variants.FindIndex(x => x.MetaData == metaData));
            }

            public void Next()
            {
                // Wraps around: with 3 variants, index 2 becomes 0. The list must not be empty.
                CurrentIndex = (CurrentIndex + 1) % Variants.Count;
            }

            public void ShowCurrent()
            {
                for (int i = 0; i < Variants.Count; i++)
                {
                    Variants[i].View.SetActive(i == CurrentIndex);
                }
            }
        }

        [SerializeField]
        protected VariationsContainer variationsContainer;

        protected virtual string GetMetaData()
        {
            return string.Empty;
        }

        protected virtual void OnClick()
        {
            variationsContainer.Next();
            // A clicked choice holds only until the next setting change selects again by metadata.
            variationsContainer.ShowCurrent();
        }

        protected virtual void Start()
        {
        }

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
            Settings.OnGameTypeChange.AddListener(OnSettingChange);
            Settings.OnMultiPlayerTypeChange.AddListener(OnSettingChange);
            // Shows the variant of the current setting; done here, as a subclass may hide Start.
            OnSettingChange();
        }

        protected virtual void OnDestroy()
        {
            Settings.OnGameTypeChange.RemoveListener(OnSettingChange);
            Settings.OnMultiPlayerTypeChange.RemoveListener(OnSettingChange);
        }

        private void OnSettingChange()
        {
            variationsContainer.Select(GetMetaData());
            variationsContainer.ShowCurrent();
        }
    }
}
