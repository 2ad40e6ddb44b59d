/*
 * Removes or adds one component of a given type on a GameObject. Platform setups use it to switch
 * camera rigs. Attach reuses an existing component, so repeated calls never stack duplicates.
 */
using UnityEngine;

namespace Ru.Mirefen.VRPlatformSwitcher
{
    public class AttachUtility
    {
        public static void DetachComponent<T>(GameObject targetGameObject) where T : UnityEngine.Component
        {
            // GetComponent returns just one match, so each call removes at most one component of
            // type T.
            T component = targetGameObject.GetComponent<T>();
            if (component != null)
            {
                if (Application.isPlaying)
                {
                    // Destroy waits for the frame's end, and an attach in the same frame would
                    // take the doomed component.
                    GameObject.DestroyImmediate(component);
                }
                else
                {
                    GameObject.DestroyImmediate(component);
                }
            }
        }

        public static T AttachComponent<T>(GameObject targetGameObject)
            where T : UnityEngine.Component
        {
            T component = targetGameObject.GetComponent<T>();
            // Unity's overloaded bool test treats a destroyed component as missing, so in that
            // case a new one is added.
            if (!component)
            {
                component = targetGameObject.AddComponent<T>();
            }

            return component;
        }

    }
}
