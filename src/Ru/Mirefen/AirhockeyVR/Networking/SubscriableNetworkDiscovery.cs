/*
 * Extends Unity's NetworkDiscovery so that each received broadcast, after the base handling, is
 * passed as sender address and payload to the OnReceiveIp delegate. That delegate defaults to an
 * empty action.
 */
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine;
using System;

namespace Ru.Mirefen.AirhockeyVR.Networking
{
    public class SubscriableNetworkDiscovery : NetworkDiscovery
    {
        public Action<string, string> OnReceiveIp = (ip, data) => { };

        public override void OnReceivedBroadcast(string fromAddress, string data)
        {
            base.OnReceivedBroadcast(fromAddress, data);
            OnReceiveIp(fromAddress, data);
        }
    }
}
