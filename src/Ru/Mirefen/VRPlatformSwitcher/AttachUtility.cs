using UnityEngine;

namespace Ru.Mirefen.VRPlatformSwitcher
{
    public class AttachUtility
    {
        public static void DetachComponent<T>(GameObject tagetGameObject) where T : UnityEngine.Component
        {
            T component = tagetGameObject.GetComponent<T>();
            if (component != null)
            {
                if (Application.isPlaying)
                {
                    GameObject.Destroy(component);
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
            if (!component)
            {
                component = targetGameObject.AddComponent<T>();
            }

            return component;
        }

    }
}
