/*
 * Exposes network discovery on the shared client as start and stop calls, with virtual hooks that
 * subclasses override to react to received broadcasts and to stopping.
 */
using Ru.Mirefen.SocketMessagingV2;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Networking
{
    public class LocaleMatchMakingDiscovering : MonoBehaviour
    {
        public StormHockeyClientBehaviour ClientBehaviour;
        private StormHockeyClient client;

        public bool IsBroadcasting
        {
            get { return this.client.IsDiscovering; }
        }

        protected BroadcastData BroadcastData
        {
            get { return this.client.BroadcastData; }
            set { this.client.BroadcastData = value; }
        }

        public void StartBroadcasting(bool isRandomGame = false)
        {
            // The broadcast data with the random-game flag is in place before discovery starts.
            this.BroadcastData = new BroadcastData(isRandomGame);
            this.client.StartNetworkDiscovery();
        }

        public void StopBroadcasting()
        {
            this.client.StopNetworkDiscovery();
            OnStopBroadcasting();
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnReceiveIp(string ip, string data)
        {
        }

        protected virtual void OnStopBroadcasting()
        {
        }

        private void Start()
        {
            // The client exists only after this Unity Start, so the members above throw if used
            // earlier. The explicit cast throws if Client is not a StormHockeyClient.
            this.client = (StormHockeyClient)ClientBehaviour.Client;
            this.client.OnReceiveBroadcast += OnReceiveIp;
        }
    }
}
