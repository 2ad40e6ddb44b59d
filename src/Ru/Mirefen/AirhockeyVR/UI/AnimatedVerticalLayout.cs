/*
 * Holds the ListItemButtons under a VerticalLayoutGroup and opens or closes them one after another
 * through an AnimatedVerticalLayoutTweener. OpenedIndex marks the last item faded in, and the
 * tweener's coroutines move it. Start hides every item at once and deactivates the object until it
 * is opened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Ru.Mirefen.AirhockeyVR.UI;
using Ru.Mirefen.AirhockeyVR;

namespace Ru.Mirefen.AirhockeyVR.UI {
    public class AnimatedVerticalLayout : MonoBehaviour {

        /// <summary>
        /// Hierarchy order, reversed when Inverse is set; index 0 is always the first item to open.
        /// </summary>
        public List<ListItemButton> LayoutChildrens;
        public float Speed = 0.25f;
        public bool Inverse;
        /// <summary>
        /// Index of the last faded-in item; -1 means fully closed. Shared with the tweener, which
        /// moves it.
        /// </summary>
        public int OpenedIndex = -1;
        public bool IsClosed
        {
            get { return OpenedIndex == -1; }
        }

        private VerticalLayoutGroup verticalLayout;

        private AnimatedVerticalLayoutTweener tweener;

        public void Open()
        {
            tweener.StartOpenRoutine();
        }

        public void Close()
        {
            tweener.StartCloseRoutine();
        }


        private void Awake()
        {
            verticalLayout = GetComponent<VerticalLayoutGroup>();
            LayoutChildrens = verticalLayout.GetComponentsInChildren<ListItemButton>().ToList();
            if (Inverse)
                LayoutChildrens.Reverse();
            // The tweener sits on its own object under the shared root, so its coroutines keep
            // running after Start or CloseRoutine deactivates this GameObject.
            tweener = AnimatedVerticalLayoutTweener.CreateTweener(this);
        }

        private void Start()
        {
            LayoutChildrens.ForEach(x => x.InstantFadeOut());
            gameObject.SetActive(false);
        }
    }

}
