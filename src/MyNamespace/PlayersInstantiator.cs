/*
 * Spawns one prefab per player type when the scene starts. Awake asks for Player1 and then
 * Player2, and each type is looked up in the inspector-filled Data array and instantiated if a
 * prefab is found.
 */
using UnityEngine;
using Ru.Mirefen.AirhockeyVR;
using System.Linq;

namespace MyNamespace
{
    public class PlayersInstantiator : MonoBehaviour
    {
        public InstanceData[] Data;

        void Awake()
        {
            Instance(PlayerType.Player1, PlayerType.Player2);
        }

        void Instance(PlayerType firstPlayer, PlayerType secondPlayer)
        {
            Instance(firstPlayer);
            Instance(secondPlayer);
        }

        void Instance(PlayerType playerType)
        {
            var prefab = FindPrefab(playerType);
            if (prefab)
            {
                GameObject.Instantiate(prefab);
            }
        }

        GameObject FindPrefab(PlayerType playerType)
        {
            // Find returns the first matching entry. With no match it returns a default
            // InstanceData, whose null Prefab makes Instance skip spawning.
            return Data.ToList().Find(x => x.Type == playerType).Prefab;
        }

        [System.Serializable]
        public struct InstanceData
        {
            public PlayerType Type;
            public GameObject Prefab;
        }
    }
}
