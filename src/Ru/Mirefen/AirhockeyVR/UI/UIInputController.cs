/*
 * Declares a component in the UI namespace whose Start and Update hooks run no code.
 */
namespace Ru.Mirefen.AirhockeyVR.UI
{
    using UnityEngine;

    public class UIInputController : MonoBehaviour
    {
        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
        }
    }
}
