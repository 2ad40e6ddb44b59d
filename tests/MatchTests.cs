/*
 * Plays LAN matches between a device scene and a Peer, checking scores, respawns, the timing of
 * the match end, pause and stop, quitting mid-match, analytics, and the mirrored exchange of
 * paddle and washer positions. Each match is set up through LanTests.Device and
 * LanTests.StartMatch. The device's GameController events are collected into lists and compared
 * with the lines the peer prints. StatisticSender is also checked on its own for how each event is
 * named and keyed for Unity Analytics and FibrumAPI.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.FibrumAPI.Scripts;
using Ru.Mirefen.AirhockeyVR;
using Ru.Mirefen.AirhockeyVR.Analitics;
using Ru.Mirefen.AirhockeyVR.Analitics.Events;
using Ru.Mirefen.AirhockeyVR.Game;
using Ru.Mirefen.AirhockeyVR.IAP;
using Ru.Mirefen.SocketMessagingV2;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;
using NetworkPlayerType = Ru.Mirefen.AirhockeyVR.Networking.GameController.PlayerType;

namespace Tests
{
    public class MatchTests : EngineTest
    {
        /// <summary>
        /// Projects a position onto the table plane, keeping x and z, the form in which positions
        /// are compared with the respawn points.
        /// </summary>
        private static Vector2 Flat(Vector3 position)
        {
            return new Vector2(position.x, position.z);
        }

        /// <summary>
        /// True while the washer and paddle layers ignore each other, meaning the washer passes
        /// through paddles.
        /// </summary>
        private static bool WasherPassesPaddles()
        {
            return Physics.GetIgnoreLayerCollision(LayerMask.NameToLayer("Washer"), LayerMask.NameToLayer("Player"));
        }

        /// <summary>
        /// Formats a sent event as its name followed by comma-joined key=value pairs; an event with
        /// no parameters leaves a trailing space, as in "open_app ".
        /// </summary>
        private static string Data(KeyValuePair<string, Dictionary<string, object>> sent)
        {
            return sent.Key + " " + string.Join(",", sent.Value.Select(pair => pair.Key + "=" + pair.Value));
        }

        [Fact]
        public void Match_GoalsCountOnBothDevices_FirstToExactlyTheLimitWins()
        {
            var device = LanTests.Device();
            var game = device.GameControllerBehaviour.GameController;
            var counters = new List<string>();
            var respawns = new List<Vector2>();
            var winners = new List<NetworkPlayerType>();
            int toMe = 0, toRival = 0;
            float endAt = 0, menuAt = 0;
            game.OnCounterChanged += (my, rival) => counters.Add(my + ":" + rival);
            // The goal handlers also capture where the washer was respawned, in table coordinates.
            game.OnGoalToMe += () => { toMe++; respawns.Add(Flat(device.Washer.transform.localPosition)); };
            game.OnGoalToRival += () => { toRival++; respawns.Add(Flat(device.Washer.transform.localPosition)); };
            game.OnGameFinishCallback += winner => { winners.Add(winner); endAt = Time.time; };
            game.OnMenuOpenCallback += () => menuAt = Time.time;
            using (var peer = new Peer("1.5"))
            {
                LanTests.StartMatch(device, peer, true);
                // A single counter event, 0:0, is raised when the match starts, before any goal.
                Assert.Equal("0:0", Assert.Single(counters));
                Assert.True(RunUntil(() => game.CurrentStatus == GameStatus.Game));
                // The first goal comes from play alone and counts for this device (my 1, rival 0);
                // the washer is then placed at the bot respawn point.
                Assert.True(RunUntil(() => toRival == 1));
                Assert.Equal("1:0", counters.Last());
                Assert.True(RespawnPoint.BotRespawnPoint.Position == respawns[0]);
                // Seven goals against this device: each one updates the counter and toMe within
                // the call and respawns the washer at the player point. The status is Game before
                // every goal, so the match ends on exactly the seventh goal, at 1:7.
                for (int goal = 1; goal <= 7; goal++)
                {
                    Assert.Equal(GameStatus.Game, game.CurrentStatus);
                    game.GoalToMe();
                    Assert.Equal("1:" + goal, counters.Last());
                    Assert.Equal(goal, toMe);
                    Assert.True(RespawnPoint.PlayerRespawnPoint.Position == respawns[goal]);
                }
                Assert.Equal(GameStatus.GameEnding, game.CurrentStatus);
                // Guest, the peer, wins; this device shows its lose message while the peer's
                // finish line carries the win message.
                Assert.Equal(NetworkPlayerType.Guest, Assert.Single(winners));
                Assert.True(device.MessageText.gameObject.activeSelf);
                Assert.Equal("You lose!", device.MessageText.text);
                Assert.True(RunUntil(() => menuAt > 0));
                // The menu opens about 3 s after the finish, between 2.99 and 3.05 s of game time.
                Assert.InRange(menuAt - endAt, 2.99f, 3.05f);
                Assert.Equal(GameStatus.Menu, game.CurrentStatus);
                Assert.False(device.MessageText.gameObject.activeSelf);
                // Back in the menu, the match connection closes and the peer process exits on its
                // own.
                Assert.True(RunUntil(() => game.ConnectedWith.Status == Connection.ConnectionStatus.Disconnected));
                Assert.True(RunUntil(() => peer.HasExited));
                // The peer's counter is from its own side: me 7, rival 1.
                Assert.Contains("counter me 7 : rival 1", peer.Output);
                Assert.Contains("finished, winner Guest, message: You win!", peer.Output);
                Assert.Contains("status Menu, connection Disconnected", peer.Output);
            }
            // Only this finished match counts as a multiplayer game.
            Assert.Equal(1, FreeGameInfo.MultiPlayerGamesCount);
            // For example, "start my_count=0,..." becomes "game_start ..." for Unity Analytics and
            // "GameStart ..." for FibrumAPI; both services receive the start and then the result.
            var sent = new[] { "start my_count=0,rival_count=0,completion=Complete", "result my_count=1,rival_count=7,completion=Complete" };
            Assert.Equal(sent.Select(e => "game_" + e), Analytics.SentEvents.Select(Data));
            Assert.Equal(sent.Select(e => "Game" + char.ToUpper(e[0]) + e.Substring(1)), FibrumAPI.Instance.SentEvents.Select(Data));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void Match_QuitMidGame_IsAHardExitForTheOther()
        {
            var device = LanTests.Device();
            var game = device.GameControllerBehaviour.GameController;
            using (var peer = new Peer("0"))
            {
                LanTests.StartMatch(device, peer, false);
                // Waiting for the peer to report Game as well ensures both sides are playing
                // before the goal.
                Assert.True(RunUntil(() => game.CurrentStatus == GameStatus.Game && peer.Output.Contains("status Game")));
                game.GoalToMe();
                Assert.True(RunUntil(() => peer.Output.Contains("counter me 1 : rival 0")));
                // Quitting drops the connection; the peer treats this as a hard exit, naming
                // itself winner with the left-the-game message and sending a HardExit result with
                // its own count, me 1.
                Application.Quit();
                Assert.True(RunUntil(() => game.ConnectedWith.Status == Connection.ConnectionStatus.Disconnected));
                Assert.True(RunUntil(() => peer.Output.Contains("Fibrum analytics: GameResult")));
                Assert.Contains("finished, winner Owner, message: The other player has left the game", peer.Output);
                Assert.Contains("Analytics: game_result {my_count=1, rival_count=0, completion=HardExit}", peer.Output);
            }
        }

        [Fact]
        public void Match_PauseResumeAndStop()
        {
            var device = LanTests.Device();
            var game = device.GameControllerBehaviour.GameController;
            var seen = new List<string>();
            game.OnGamePauseCallback += () => seen.Add("pause in " + game.CurrentStatus);
            game.OnGameResumeCallback += () => seen.Add("resume in " + game.CurrentStatus);
            game.OnGameFinishCallback += winner => seen.Add("finish " + winner);
            using (var peer = new Peer("0"))
            {
                LanTests.StartMatch(device, peer, false);
                Assert.True(RunUntil(() => game.CurrentStatus == GameStatus.Game));
                // The pause holds through a full second of frames; nothing resumes it on its own.
                game.PauseGame();
                Assert.Equal(GameStatus.Pause, game.CurrentStatus);
                Run(1);
                Assert.Equal(GameStatus.Pause, game.CurrentStatus);
                game.ResumeGame();
                Assert.Equal(GameStatus.Game, game.CurrentStatus);
                game.GoalToMe();
                Assert.True(RunUntil(() => peer.Output.Contains("counter me 1 : rival 0")));
                var connection = game.ConnectedWith;
                game.StopGame();
                // StopGame raises finish with winner Unknown after the pause and resume callbacks;
                // the resume callback fires while the status still reads Pause.
                Assert.Equal(new[] { "pause in Game", "resume in Pause", "finish Unknown" }, seen);
                // Stopping also stops state synchronisation, detaches the motion controller from
                // its connection and sends one Complete result, my 0 and rival 1.
                Assert.False(game.GameStateSynchronizer.IsStarted);
                Assert.Null(device.MotionController.Connection);
                Assert.Equal("game_result my_count=0,rival_count=1,completion=Complete", Data(Analytics.SentEvents.Last()));
                // The connection then closes, the peer reports that the other player left, and no
                // second result is sent.
                Assert.True(RunUntil(() => connection.Status == Connection.ConnectionStatus.Disconnected));
                Assert.True(RunUntil(() => peer.Output.Contains("message: The other player has left the game")));
                Assert.Equal(GameStatus.Menu, game.CurrentStatus);
                Assert.False(device.MessageText.gameObject.activeSelf);
                Assert.Single(Analytics.SentEvents, sent => sent.Key == "game_result");
            }
        }

        [Fact]
        public void StatisticSender_HandsEachEventToBothServices()
        {
            // Each sender call goes to both services, and the lists are compared in call order.
            StatisticSender.SendGameResult(new GameResult { MyCount = 2, RivalCount = 7, Completion = GameResult.CompletionType.HardExit });
            StatisticSender.SendGameStart(new GameResult());
            StatisticSender.SendSessionInfo(new SessionInfo());
            StatisticSender.SendOpenAppEvent(new OpenAppEvent());
            StatisticSender.SendTriesLeft(1, 2);
            StatisticSender.SendSettingsChangeEvent(new SettingsChangeEvent());
            // Unity Analytics receives snake_case names and keys.
            Assert.Equal(new[]
            {
                "game_result my_count=2,rival_count=7,completion=HardExit", "game_start my_count=0,rival_count=0,completion=Complete",
                "session_info ", "open_app ", "tries_left single_player=1,multi_player=2", "settings_change "
            }, Analytics.SentEvents.Select(Data));
            // FibrumAPI receives PascalCase names; results keep snake_case keys while tries_left
            // uses SinglePlayerTriesLeft and MultiPlayerTriesLeft.
            Assert.Equal(new[]
            {
                "GameResult my_count=2,rival_count=7,completion=HardExit", "GameStart my_count=0,rival_count=0,completion=Complete",
                "SessionInfo ", "OpenApp ", "TriesLeft SinglePlayerTriesLeft=1,MultiPlayerTriesLeft=2", "SettingsChange "
            }, FibrumAPI.Instance.SentEvents.Select(Data));
        }

        [Fact]
        public void Motion_PaddlesAndWasherMirrored_TouchClaimsTheWasher()
        {
            var device = LanTests.Device();
            var game = device.GameControllerBehaviour.GameController;
            var table = device.Table.transform;
            // The table is moved to (1, 0, 2) and the paddle placed at table-local (0.2, 1.009,
            // -0.4), so mirrored values differ from raw ones.
            table.position = new Vector3(1, 0, 2);
            device.Player.transform.position = table.TransformPoint(new Vector3(0.2f, 1.009f, -0.4f));
            Vector2 paddle = Vector2.zero, washerPosition = Vector2.zero, washerVelocity = Vector2.zero;
            Vector3 rivalShownAt = Vector3.zero, washerShownAt = Vector3.zero, washerMovesBy = Vector3.zero;
            int washerStates = 0;
            // The handlers snapshot the rival and washer as displayed at the moment each network
            // update is applied.
            device.MotionController.OnReceivePlayerPosition += position =>
            {
                paddle = position;
                rivalShownAt = device.Rival.transform.position;
            };
            device.MotionController.OnReceiveWasherPositionAndVelocity += (position, velocity) =>
            {
                washerStates++;
                washerPosition = position;
                washerVelocity = velocity;
                washerShownAt = device.Washer.transform.localPosition;
                washerMovesBy = device.Washer.GetComponent<Washer>().RbVelocity;
            };
            var owners = new List<NetworkPlayerType>();
            game.GameStateSynchronizer.OnWasherOwnerChangedCallback += owners.Add;
            using (var peer = new Peer("1.5"))
            {
                LanTests.StartMatch(device, peer, true);
                Assert.True(RunUntil(() => game.CurrentStatus == GameStatus.Game && paddle != Vector2.zero));
                // The peer mirrors this paddle through the table centre by negating table-local x
                // and z: (0.2, -0.4) is shown at (-0.2, 1.01, 0.4).
                Assert.True(RunUntil(() => peer.Output.Contains("rival paddle (0.20, -0.40) shown at (-0.20, 1.01, 0.40)")));
                // The peer's paddle arrives with y -0.6; mirrored into table space that is z 0.6,
                // so in world space x is 1 - paddle.x and z is 2 + 0.6 = 2.6, at height 1.009.
                Assert.Equal(-0.6f, paddle.y, 3);
                Assert.True(rivalShownAt == new Vector3(1 - paddle.x, 1.009f, 2.6f));

                // The peer, as Guest, takes the washer first, which raises exactly one owner
                // change.
                Assert.True(RunUntil(() => !game.IsAmWasherOwner));
                Assert.Equal(NetworkPlayerType.Guest, Assert.Single(owners));
                washerStates = 0;
                // While it is not the owner, this device shows the received washer mirrored: the
                // position is negated at height 0.83, velocity (0.05, 0.02) is applied as (-0.05,
                // 0, -0.02), and paddle collisions are ignored.
                Assert.True(RunUntil(() => washerStates > 5 && washerVelocity != Vector2.zero && WasherPassesPaddles()));
                Assert.True(washerVelocity == new Vector2(0.05f, 0.02f));
                Assert.True(washerShownAt == new Vector3(-washerPosition.x, 0.83f, -washerPosition.y));
                Assert.True(washerMovesBy == new Vector3(-0.05f, 0, -0.02f));
                Assert.True(washerShownAt.z > 0);

                // Touching the rival paddle claims nothing; touching the washer claims it within
                // the call and raises Owner.
                device.Player.SendMessage("OnCollisionEnter", new Collision(device.Rival));
                Assert.False(game.IsAmWasherOwner);
                device.Player.SendMessage("OnCollisionEnter", new Collision(device.Washer));
                Assert.True(game.IsAmWasherOwner);
                Assert.Equal(NetworkPlayerType.Owner, owners.Last());
                // A frame later the washer and paddles collide again.
                Run(0.04f);
                Assert.False(WasherPassesPaddles());
                // The peer logs both owner changes.
                Assert.True(RunUntil(() => peer.Output.Contains("washer owner Owner")));
                Assert.Contains("washer owner Guest", peer.Output);
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    }
}
