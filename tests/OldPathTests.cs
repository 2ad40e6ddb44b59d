/*
 * Tests the older peer-to-peer path: one device is built here with LocalServer and a second runs
 * as the OldPathPeer process with RemoteServer, and each side's event log is compared as one
 * comma-joined string. The other tests connect a device to itself through Loopback, feed it states
 * or raw washer bytes, and call Drain to run the frame that raises the events. Every event lands
 * in the shared log list through the callback given to Program.Build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using OldPathPeer;
using Ru.Mirefen.AirhockeyVR.Networking;
using Ru.Mirefen.SocketMessaging.Test;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Tests
{
    public class OldPathTests : EngineTest
    {
        /// <summary>
        /// Program.Send's four messages as logged, vectors formatted with two decimals.
        /// </summary>
        private const string Sent = "position (1.00, 2.00),washer (3.00, 4.00),washer (5.00, 6.00) (7.00, 8.00),command 9";
        private readonly List<string> log = new List<string>();

        /// <summary>Owner here, guest in OldPathPeer: both start, see the washer owner, the sends and the rival's connection.</summary>
        [Fact]
        public void TwoDevicesStartAndExchangeThroughLocalAndRemoteServer()
        {
            // This device connects to PeerAddress while the peer is started against DeviceAddress,
            // so each reaches the other.
            var client = Program.Build<LocalServer>(PeerAddress, log.Add);
            var server = client.GetComponent<LocalServer>();
            EngineHost.RunFrame(0.02f);
            Peer peer;
            using (peer = new Peer("OldPathPeer.dll", DeviceAddress))
            {
                // The peer's last send is command 9, so seeing it means all four arrived.
                Assert.True(RunUntil(() => log.Contains("command 9") && client.IsConnectionValid));
                // Each of these four calls yields one state/start pair in states; the third byte
                // follows the washer owner: 0 after StartGame, 1 for guest, 0 for owner, 1 after
                // switching to guest.
                server.StartGame();
                server.SetGuestAsWasherOwner();
                server.SetOwnerAsWasherOwner();
                server.SwitchWasherOwner(Server.Player.Guest);
                Program.Send(client);
                Assert.True(RunUntil(() => peer.Output.Contains("> command 9")));
                byte error;
                NetworkTransport.Disconnect(client.ClientSocket, client.ClientConnection, out error);
                Assert.True(RunUntil(() => log.Contains("disconnect") && peer.HasExited));
            }
            var states = "state 0,0,0,1,1,start,state 0,0,1,1,1,start,state 0,0,0,1,1,start,state 0,0,1,1,1,start";
            // Locally: connect, the first state, the peer's sends, this server's own four pairs,
            // then the peer's disconnect.
            Assert.Equal("connect,state 0,0,0,0,1," + Sent + "," + states + ",disconnect", string.Join(",", log));
            // Only lines with the "> " prefix are the peer's log; the prefix is cut off.
            var peerLog = peer.Output.Split('\n').Where(line => line.StartsWith("> ")).Select(line => line.Substring(2)).ToList();
            Assert.Contains("connect", peerLog);
            // connect is only checked for presence; the rest must come in this order, the peer
            // seeing the states before the sends.
            Assert.Equal("state 0,0,0,0,1," + states + "," + Sent + ",disconnect", string.Join(",", peerLog.Where(line => line != "connect")));
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>A received state raises OnGameStateSync only when one of its five bytes changed; an echo raises nothing.</summary>
        [Fact]
        public void OnlyAChangedStateIsRaised()
        {
            var client = Loopback();
            var bytes = new byte[5];
            // Each pass sets one more byte to 1 and syncs the same state twice; only the first
            // sync of each pass is logged, so five passes give five states, the last followed by
            // start.
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = 1;
                client.SyncGameState(Server.GameState.Deserialize(bytes));
                client.SyncGameState(Server.GameState.Deserialize(bytes));
            }
            Drain();
            Assert.Equal("state 1,0,0,0,0,state 1,1,0,0,0,state 1,1,1,0,0,state 1,1,1,1,0,state 1,1,1,1,1,start", string.Join(",", log));
        }

        /// <summary>MessageHandler reads 8 washer bytes as a position, 16 as position and velocity, and drops other sizes.</summary>
        [Fact]
        public void WasherChannelTakesEightOrSixteenBytes()
        {
            var client = Loopback();
            var data = new byte[24];
            // Six floats fill the 24 bytes, so any prefix holds the values 1, 2, 3 and so on.
            Buffer.BlockCopy(new[] { 1f, 2f, 3f, 4f, 5f, 6f }, 0, data, 0, data.Length);
            byte error;
            // Sizes 4, 12 and 24 are dropped; 8 reads (1, 2) and 16 reads (1, 2) with (3, 4).
            foreach (int size in new[] { 4, 8, 12, 16, 24 })
            {
                NetworkTransport.Send(client.ClientSocket, client.ClientConnection, client.WasherChannel, data, size, out error);
            }
            Drain();
            Assert.Equal("washer (1.00, 2.00),washer (1.00, 2.00) (3.00, 4.00)", string.Join(",", log));
            Assert.Empty(EngineHost.Exceptions);
        }

        private AirHockeyClient Loopback()
        {
            var client = Program.Build<LocalServer>(DeviceAddress, log.Add);
            // Remove runs only once the connection is valid, returns true when connect was logged
            // and takes it out, so each test starts from an empty log.
            Assert.True(RunUntil(() => client.IsConnectionValid && log.Remove("connect")));
            return client;
        }

        private static void Drain()
        {
            // Waits 100 ms, then runs one frame so events for messages received by then are
            // raised.
            Thread.Sleep(100);
            EngineHost.RunFrame(0.02f);
        }
    }
}
