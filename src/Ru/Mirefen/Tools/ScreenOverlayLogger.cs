using UnityEngine;
using Ru.Mirefen.Tools;

namespace Ru.Mirefen.Tools
{
    public class ScreenOverlayLogger : MonoBehaviour
    {
        public UnityEngine.UI.Text DebugText;

        /// <summary>
        /// Adds log to log container; Optimized for long puting in logger;
        /// </summary>
        /// <param name="log"></param>
        int count;
        public void Log(string log)
        {
            // After more than 60 calls, the oldest line is cut before each append. If there is no
            // newline, IndexOf gives -1 and nothing is removed.
            if (count > 60)
            {
                string s = DebugText.text;
                int index = s.IndexOf("\n");
                s = s.Substring(index + "\n".Length);
                DebugText.text = s;
            }
            DebugText.text = DebugText.text + "\n" + log;
            count++;
        }
    }
}
