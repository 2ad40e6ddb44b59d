using UnityEngine;

namespace AdvancedUI
{
    /// <summary>
    /// Contants.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// The 'base' suffix.
        /// </summary>
        public const string BaseName = "AdvancedUI";

        /// <summary>
        /// The editor windows prefix.
        /// </summary>
        public const string EditorWindowsPrefix = "AdvancedUI";
    }
}
