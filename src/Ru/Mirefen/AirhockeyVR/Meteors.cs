/*
 * Spawns a copy of MeteorPrefab once per second, starting one second after Start, and points each
 * copy's EffectSettings at Target.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    public class Meteors : MonoBehaviour
    {

        public GameObject MeteorPrefab;
        public GameObject Target;

        // Use this for initialization
        void Start()
        {
            InvokeRepeating("Shoot", 1f, 1f);
        }

        void Shoot()
        {
            var meteor = Instantiate(MeteorPrefab) as GameObject;
            meteor.GetComponent<EffectSettings>().Target = Target;
        }
    }
}
