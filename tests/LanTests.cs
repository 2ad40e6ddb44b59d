/*
 * Exercises LAN discovery, lobby connections and game requests of one device scene against a Peer.
 * It advances the engine with Run and RunUntil, then checks both the device's state and the text
 * the peer prints. Device builds the scene and selects LAN multiplayer. StartMatch carries a
 * device from an open lobby to a starting match in either role, and both helpers are reused by the
 * match tests. Each test disposes its peer inside a using block, and disconnects and removals are
 * observed by running further frames afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Example;
using Ru.Mirefen.AirhockeyVR;
using Ru.Mirefen.AirhockeyVR.Game;
using Ru.Mirefen.AirhockeyVR.Networking;
using Ru.Mirefen.SocketMessagingV2;
using UnityEngine;
using Xunit;
using NetworkPlayerType = Ru.Mirefen.AirhockeyVR.Networking.GameController.PlayerType;

namespace Tests
{
    /// <summary>
    /// The helpers are internal and static so other test classes can build the same LAN setup
    /// without inheriting from this class.
    /// </summary>
    public class LanTests : EngineTest
    {
        /// <summary>
        /// This device's LAN-match scene after its first frame, MultiPlayer LAN picked.
        /// </summary>
        internal static DeviceScene Device()
        {
            var device = new DeviceScene(0);
            // One 0.02 s frame lets the scene's components start before the LAN button is clicked;
            // the click alone switches the settings to multiplayer, as the next assertion checks.
            Run(0.02f);
            device.LanButton.onClick.Invoke();
            Assert.Equal(Settings.GameType.MultiPlayer, Settings.CurrentGameType);
            return device;
        }

        /// <summary>
        /// Opens the lobby and requests the peer: first (owner, the peer must wait) or after its request (guest).
        /// </summary>
        internal static void StartMatch(DeviceScene device, Peer peer, bool asOwner)
        {
            bool requested = false;
            // Subscribed before the lobby opens so a request the peer sends straight away is not
            // missed.
            device.Lobby.OnGameRequested += connection => requested = true;
            device.Lobby.OpenLobby();
            // An owner proceeds as soon as the peer is listed; a guest also waits until the peer
            // has requested, so its own request answers that one rather than starting a new one.
            Assert.True(RunUntil(() => device.MatchMaking.Candidates.Count > 0 && (asOwner || requested)));
            device.Lobby.RequestToGame(device.MatchMaking.Candidates[0]);
            var game = device.GameControllerBehaviour.GameController;
            Assert.True(RunUntil(() => game.CurrentStatus == GameStatus.GameStarting));
            // The roles are opposite on the two sides: Owner here means the peer reports Guest,
            // and the reverse.
            Assert.Equal(asOwner ? NetworkPlayerType.Owner : NetworkPlayerType.Guest, game.CurrentPlayerType);
            Assert.True(RunUntil(() => peer.Output.Contains("match started as " + (asOwner ? "Guest" : "Owner"))));
        }

        internal static void RunFor(float realSeconds)
        {
            // The predicate is never true, so RunUntil runs the whole span and its false result is
            // dropped.
            RunUntil(() => false, realSeconds);
        }

        [Fact]
        public void Discovery_ListsPeer_SkipsOwn_DropsSilentAndAllOnStop()
        {
            var device = Device();
            var matchMaking = device.MatchMaking;
            var removedAt = new List<float>();
            matchMaking.OnRemoveCandidate += candidate => removedAt.Add(Time.time);
            using (var peer = new Peer("100"))
            {
                // The device broadcasts as well, yet only the peer is expected in the list, so its
                // own broadcasts are skipped.
                matchMaking.StartBroadcasting();
                Assert.True(RunUntil(() => matchMaking.Candidates.Count > 0));
                // Further broadcasts over 0.6 s refresh the single entry instead of adding
                // duplicates.
                RunFor(0.6f);
                var heard = Assert.Single(matchMaking.Candidates);
                Assert.Equal(PeerAddress, heard.Address);
                Assert.Equal(SystemInfo.deviceModel, heard.BroadcastData.DeviceName);
                // ServerStartTime is read as milliseconds since DateTime.MinValue in local time;
                // the difference must fall within the last minute and never lie in the future.
                Assert.InRange((DateTime.Now - DateTime.MinValue).TotalMilliseconds - heard.BroadcastData.ServerStartTime, 0, 60000);
                Assert.False(heard.BroadcastData.IsRandomGame);

                // Stopping clears the list at once and raises OnRemoveCandidate exactly once for
                // the single candidate; the later 0.6 s run shows nothing is re-added while
                // stopped.
                matchMaking.StopBroadcasting();
                Assert.Empty(matchMaking.Candidates);
                Assert.Single(removedAt);
                RunFor(0.6f);
                Assert.Empty(matchMaking.Candidates);

                // A 5 s lifetime checked every 0.2 s: after 2.5 s of broadcasts the candidate is
                // still present and no second removal has happened.
                matchMaking.CandidateLifeTime = 5;
                matchMaking.CheckInterval = 0.2f;
                matchMaking.StartBroadcasting();
                Assert.True(RunUntil(() => matchMaking.Candidates.Count > 0));
                RunFor(2.5f);
                var candidate = Assert.Single(matchMaking.Candidates);
                Assert.Single(removedAt);
                // Disposing early silences the peer, so the candidate can only go by expiring.
                peer.Dispose();
                Assert.True(RunUntil(() => matchMaking.Candidates.Count == 0));
                // If the last broadcast was heard at t = 10.0, expiry is due at 15.0 and the next
                // check, at most 0.2 s later, removes it, so the removal lands between 15.0 and
                // about 15.2; the 5.3 bound leaves room for frame steps.
                Assert.InRange(removedAt[1] - candidate.LastUpdateTime, 4.99f, 5.3f);
            }
        }

        [Fact]
        public void SubscriableNetworkDiscovery_HandsEachBroadcastToOnReceiveIp()
        {
            // The discovery component is used directly, with an explicit port, key and versions,
            // and Initialize is called before StartAsClient.
            var discovery = Create("Discovery").AddComponent<SubscriableNetworkDiscovery>();
            discovery.broadcastPort = 7777;
            discovery.broadcastKey = 2222;
            discovery.broadcastVersion = 1;
            discovery.broadcastSubVersion = 1;
            var heard = new List<KeyValuePair<string, string>>();
            discovery.OnReceiveIp += (ip, data) => heard.Add(new KeyValuePair<string, string>(ip, data));
            Assert.True(discovery.Initialize());
            Assert.True(discovery.StartAsClient());
            using (new Peer("100"))
            {
                // Waiting for two broadcasts shows that delivery repeats and that every broadcast
                // reaches OnReceiveIp.
                Assert.True(RunUntil(() => heard.Count >= 2));
            }
            // Addresses arrive in the IPv4-mapped IPv6 form, so the prefix is added to the plain
            // peer address.
            Assert.All(heard, broadcast => Assert.Equal("::ffff:" + PeerAddress, broadcast.Key));
            // The UTF-16 bytes of the payload string are decoded as UTF-8 before searching for the
            // DeviceName JSON field.
            Assert.Contains("\"DeviceName\":\"" + SystemInfo.deviceModel + "\"", Encoding.UTF8.GetString(Encoding.Unicode.GetBytes(heard[0].Value)));
        }

        [Fact]
        public void OpenLobby_NotifiesCandidatesHeardBeforeAndAfter()
        {
            // Set before Device() builds the scene, so it is already in place when the scene
            // starts.
            Environment.SetEnvironmentVariable("UNITY_LAN_ADDRESSES", DeviceAddress);
            var device = Device();
            var lobby = device.Lobby;
            var added = new List<StormHockeyConnection>();
            // Hooked before broadcasting, so the connection made for the first heard candidate is
            // captured even while the lobby is closed.
            lobby.OnAddConnection += added.Add;
            using (new Peer("100"))
            {
                device.MatchMaking.StartBroadcasting();
                Assert.True(RunUntil(() => device.MatchMaking.Candidates.Count > 0));
                // Exactly one connection is made for the peer; closing it leaves the lobby with no
                // connections.
                Assert.Single(added).Close();
                Assert.True(RunUntil(() => added[0].Status == Connection.ConnectionStatus.Disconnected));
                Assert.Empty(lobby.AllConnections);
                added.Clear();
                // Opening the lobby adds a connection for the candidate already heard, within the
                // call itself.
                lobby.OpenLobby();
                Assert.Equal(PeerAddress, Assert.Single(added).Address);
                Assert.True(RunUntil(() => added[0].Status == Connection.ConnectionStatus.Connected));

                // Closing the lobby disconnects every connection and drops it from AllConnections.
                lobby.CloseLobby();
                Assert.True(RunUntil(() => added[0].Status == Connection.ConnectionStatus.Disconnected));
                Assert.Empty(lobby.AllConnections);
                added.Clear();
                // Reopening after a close adds nothing during the call; a connection appears only
                // once the peer is heard again.
                lobby.OpenLobby();
                Assert.Empty(added);
                Assert.True(RunUntil(() => added.Count > 0));
                Assert.Equal(PeerAddress, Assert.Single(added).Address);
                Assert.True(RunUntil(() => added[0].Status == Connection.ConnectionStatus.Connected));
            }
        }

        [Fact]
        public void Request_OneAtATime_Cancel_ThenAnsweredStartsAsGuest_CloseLobbyKeepsMatch()
        {
            var device = Device();
            var lobby = device.Lobby;
            var game = device.GameControllerBehaviour.GameController;
            // requests counts OnGameRequested, meaning the peer asking this device; started counts
            // matches begun by the lobby.
            int requests = 0, started = 0;
            lobby.OnGameRequested += connection => requests++;
            lobby.OnNetworkGameStarted += () => started++;
            using (var peer = new Peer("2"))
            {
                lobby.OpenLobby();
                Assert.True(RunUntil(() => device.MatchMaking.Candidates.Count > 0));
                var candidate = device.MatchMaking.Candidates[0];
                lobby.RequestToGame(candidate);
                var connection = lobby.LobbyRequestController.RequestingConnection;
                Assert.True(lobby.InRequesting);
                Assert.Equal(PeerAddress, connection.Address);
                // A second request while one is in flight is ignored: the same connection stays
                // the requesting one and goes on to connect.
                lobby.RequestToGame(candidate);
                Assert.True(RunUntil(() => connection.Status == Connection.ConnectionStatus.Connected));
                // Cancelling clears the request at once, while the connection itself, as shown
                // later, stays usable.
                lobby.CancelRequest();
                Assert.False(lobby.InRequesting);
                Assert.Null(lobby.LobbyRequestController.RequestingConnection);

                // The peer's own request arrives once; 0.3 s more with no "match started" line
                // shows the cancelled request never started a match.
                Assert.True(RunUntil(() => requests == 1 && peer.Output.Contains("requesting a game")));
                RunFor(0.3f);
                Assert.DoesNotContain("match started", peer.Output);
                Assert.Equal(0, started);
                Assert.Equal(GameStatus.Menu, game.CurrentStatus);

                // Requesting the peer that has already requested answers it: the match starts
                // within the call, as Guest, on the same connection object as the first request.
                lobby.RequestToGame(candidate);
                Assert.Equal(1, started);
                Assert.Equal(NetworkPlayerType.Guest, game.CurrentPlayerType);
                Assert.Same(connection, game.ConnectedWith);
                Assert.True(RunUntil(() => peer.Output.Contains("match started as Owner")));
                // Starting the match stops broadcasting and empties the candidates and lobby
                // connections, yet the match connection stays connected and the peer never logs a
                // disconnect, so the lobby clean-up does not close it.
                Assert.False(device.MatchMaking.IsBroadcasting);
                Assert.Empty(device.MatchMaking.Candidates);
                Assert.Empty(lobby.AllConnections);
                RunFor(0.5f);
                Assert.Equal(Connection.ConnectionStatus.Connected, connection.Status);
                Assert.DoesNotContain("Disconnected", peer.Output);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void Request_EndsWhenThePeerIsGone()
        {
            var device = Device();
            var lobby = device.Lobby;
            var peer = new Peer("100");
            using (peer)
            {
                lobby.OpenLobby();
                Assert.True(RunUntil(() => device.MatchMaking.Candidates.Count > 0));
                lobby.RequestToGame(device.MatchMaking.Candidates[0]);
                var connection = lobby.LobbyRequestController.RequestingConnection;
                Assert.True(RunUntil(() => connection.Status == Connection.ConnectionStatus.Connected));
            }
            // Right after the peer is gone the request is still pending; it ends only once a later
            // frame notices the disconnect, leaving no requesting connection and no lobby
            // connections.
            Assert.True(lobby.InRequesting);
            Assert.True(RunUntil(() => !lobby.InRequesting));
            Assert.Null(lobby.LobbyRequestController.RequestingConnection);
            Assert.Empty(lobby.AllConnections);
        }
    }
}
