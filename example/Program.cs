// The host's part for one device of a LAN match: it builds the objects the scene holds, runs
// frames in real time and does what the player does. run.sh starts two devices at once.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AdvancedUI.Localization;
using Ru.Mirefen.AirhockeyVR;
using Ru.Mirefen.AirhockeyVR.Game;
using Ru.Mirefen.AirhockeyVR.Networking;
using Ru.Mirefen.AirhockeyVR.Networking.GameController;
using Ru.Mirefen.AirhockeyVR.Networking.Lobby;
using Ru.Mirefen.AirhockeyVR.UI;
using Ru.Mirefen.SocketMessagingV2;
using UnityEngine;
using UnityEngine.UI;
using PlayerType = Ru.Mirefen.AirhockeyVR.PlayerType;
using NetworkPlayerType = Ru.Mirefen.AirhockeyVR.Networking.GameController.PlayerType;

namespace Example {
	/// <summary>
	/// Entry point for one device. It builds the scene, then drives it in real time until a quit
	/// request arrives or 90 seconds pass.
	/// </summary>
	public class Program {
		public static int Main(string[] args) {
			// Seconds the player waits before asking the first candidate for a game.
			float requestDelay = args.Length > 0 ? float.Parse(args[0]) : 0f;
			// Building the scene before the loop puts every component in place before the first
			// frame runs.
			var device = new DeviceScene(requestDelay);

			var clock = Stopwatch.StartNew();
			float last = 0;
			// Each pass hands the engine the real seconds since the last pass, for example 0.012
			// when a pass took 12 ms, then lets the player act on the new state. The 10 ms sleep
			// keeps the loop from spinning.
			while (!EngineHost.QuitRequested && clock.Elapsed.TotalSeconds < 90) {
				float now = (float)clock.Elapsed.TotalSeconds;
				EngineHost.RunFrame(now - last);
				last = now;
				device.Play();
				Thread.Sleep(10);
			}
			// Exit code 0 means the loop ended on a quit request, and 1 means the 90-second limit
			// ran out first.
			return EngineHost.QuitRequested ? 0 : 1;
		}
	}

	/// <summary>
	/// One device's LAN-match scene.
	/// </summary>
	public class DeviceScene {
		/// <summary>
		/// The scene objects that Play moves or reads each frame.
		/// </summary>
		public GameObject Table, Washer, Player, Rival;
		public NetworkLobbyBehaviour Lobby;
		public LocaleMatchMaking MatchMaking;
		public NetworkGameControllerBehaviour GameControllerBehaviour;
		public NetworkMotionController MotionController;
		public Button LanButton;
		public Text MessageText;

		private readonly float requestDelay;
		/// <summary>
		/// lobbyOpenTime stays -1 until Play opens the lobby. The other two hold the Time.time of
		/// the last self-goal and of the last rival-paddle print, to space them out.
		/// </summary>
		private float lobbyOpenTime = -1, lastGoalTime, lastRivalPrint;
		/// <summary>
		/// requested and touched make the game request and the paddle collision happen once.
		/// menuOpened is set by the controller's menu callback.
		/// </summary>
		private bool requested, touched, menuOpened;

		public DeviceScene(float requestDelay) {
			this.requestDelay = requestDelay;
			var scene = new GameObject("Scene");
			// Keeping the root inactive defers the Awake of every component added below until
			// activation, so references such as messages.Message are set before any Awake runs.
			scene.SetActive(false);

			var localizator = Child(scene, "Localizator").AddComponent<Localizator>();
			// Reads Resources/Localization.xml beside the executable. A missing file throws here,
			// and no scene is built.
			localizator.XmlTextAsset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.xml")));
			localizator.DefaultLanguage = "english";
			var messages = Child(scene, "Messages").AddComponent<MessagesController>();
			var message = Child(messages.gameObject, "Message");
			MessageText = message.AddComponent<Text>();
			messages.Message = message.AddComponent<LocalizedText>();
			// The message starts hidden; MessagesController.Visibility shows it.
			message.SetActive(false);

			Table = Child(scene, "Table");
			Table.AddComponent<AeroHockeyTable>();
			// Respawn points sit on the table at height 0.83, with Player1 on the negative z side
			// and Player2 on the positive side.
			AddRespawnPoint(PlayerType.Player1, new Vector3(0, 0.83f, -0.5f));
			AddRespawnPoint(PlayerType.Player2, new Vector3(0, 0.83f, 0.5f));
			Washer = Child(Table, "Washer");
			// The washer starts at the table centre. The network controller later finds it through
			// FindObjectOfType, so this is the only Washer in the scene.
			Washer.transform.localPosition = new Vector3(0, 0.83f, 0);
			Washer.AddComponent<Rigidbody>();
			Washer.AddComponent<Washer>();
			Washer.AddComponent<NetworkWasher>();
			// Paddles are placed in world space just beyond the respawn points, at z -0.6 and 0.6.
			// This device plays Player1, and the rival paddle gets NetworkBot instead of
			// NetworkPlayer.
			Player = AddPaddle(scene, PlayerType.Player1, new Vector3(0, 1.009f, -0.6f));
			Player.AddComponent<Ru.Mirefen.AirhockeyVR.Networking.NetworkPlayer>();
			Rival = AddPaddle(scene, PlayerType.Player2, new Vector3(0, 1.009f, 0.6f));
			Rival.AddComponent<NetworkBot>();

			// All network components share one object and are wired to one another here, before
			// the scene is activated.
			var network = Child(scene, "Network");
			var client = network.AddComponent<StormHockeyClientBehaviour>();
			MatchMaking = network.AddComponent<LocaleMatchMaking>();
			MatchMaking.ClientBehaviour = client;
			GameControllerBehaviour = network.AddComponent<NetworkGameControllerBehaviour>();
			MotionController = network.AddComponent<NetworkMotionController>();
			MotionController.GameController = GameControllerBehaviour;
			Lobby = network.AddComponent<NetworkLobbyBehaviour>();
			Lobby.StormHockeyClient = client;
			Lobby.LocaleMatchMaking = MatchMaking;
			Lobby.NetworkGameController = GameControllerBehaviour;

			var lan = Child(scene, "LanListButton");
			lan.AddComponent<CanvasGroup>();
			Child(lan, "Caption").AddComponent<Text>();
			Child(lan, "Icon").AddComponent<Image>();
			LanButton = lan.AddComponent<Button>();
			lan.AddComponent<ListItemButton>();
			var gameType = lan.AddComponent<GameTypeListButton>();
			// The button targets a LAN multiplayer game; Play clicks it just before opening the
			// lobby.
			gameType.TargetGameType = Settings.GameType.MultiPlayer;
			gameType.TargetMultiPlayerGameType = Settings.MultiPlayerType.LAN;

			scene.SetActive(true);
			// Subscribe runs after activation because its first read of GameController builds the
			// controller with FindObjectOfType, which finds only active objects. Run earlier, it
			// would find no washer or motion controller.
			Subscribe();
		}

		/// <summary>
		/// Hooks logging and the menu flag onto the lobby, the game controller and the motion
		/// controller.
		/// </summary>
		private void Subscribe() {
			var game = GameControllerBehaviour.GameController;
			Lobby.OnNetworkGameStarted += () => {
				Log("match started as " + game.CurrentPlayerType);
				// Once the match has started, the lobby is closed at once.
				Lobby.CloseLobby();
			};
			game.OnGameStartCallback += () => Log("status " + game.CurrentStatus);
			game.OnCounterChanged += (my, rival) => Log("counter me " + my + " : rival " + rival);
			// Also logs the text the message object shows at the moment the game finishes.
			game.OnGameFinishCallback += winner => Log("finished, winner " + winner + ", message: " + MessageText.text);
			game.OnMenuOpenCallback += () => menuOpened = true;
			// The synchronizer is reached only at pre-game start, and a handler is added on every
			// pre-game start.
			game.OnPreGameStartCallback += () => game.GameStateSynchronizer.OnWasherOwnerChangedCallback +=
				owner => Log("washer owner " + owner);
			MotionController.OnReceivePlayerPosition += position => {
				// Throttled to one print per second of game time: a print at 10.2 blocks the next
				// until after 11.2.
				if (Time.time > lastRivalPrint + 1) {
					lastRivalPrint = Time.time;
					Log("rival paddle " + position + " shown at " + Rival.transform.position);
				}
			};
		}

		/// <summary>
		/// The player's part, once a frame.
		/// </summary>
		public void Play() {
			var game = GameControllerBehaviour.GameController;
			// The branches are tried in order and only one runs per frame: quit, open the lobby,
			// request a game, then play. This branch leaves once the menu has opened and the
			// connection is gone.
			if (menuOpened && game.ConnectedWith.Status == Connection.ConnectionStatus.Disconnected) {
				Log("status " + game.CurrentStatus + ", connection " + game.ConnectedWith.Status);
				Application.Quit();
			} else if (lobbyOpenTime < 0) {
				// The LAN button is clicked before the lobby opens, the way a player picks the
				// mode first; the log then shows the resulting settings.
				LanButton.onClick.Invoke();
				Lobby.OpenLobby();
				lobbyOpenTime = Time.time;
				Log("lobby open, game type " + Settings.CurrentGameType + " " + Settings.CurrentMultiPlayerType);
			} else if (!requested && MatchMaking.Candidates.Count > 0 && Time.time > lobbyOpenTime + requestDelay) {
				requested = true;
				Log("requesting a game with " + MatchMaking.Candidates[0].Address + " (" + MatchMaking.Candidates[0].BroadcastData.DeviceName + ")");
				Lobby.RequestToGame(MatchMaking.Candidates[0]);
			} else if (game.CurrentStatus == GameStatus.Game) {
				// The paddle sweeps x between -0.3 and 0.3 while its height and z stay fixed.
				Player.transform.position = new Vector3((float)Math.Sin(Time.time) * 0.3f, 1.009f, -0.6f);
				var washer = Washer.GetComponent<Washer>();
				// Only the washer's owner pushes it, and only while it stands still, so each push
				// comes after a stop.
				if (game.IsAmWasherOwner && washer.RbVelocity == Vector3.zero) {
					washer.RbVelocity = new Vector3(0.05f, 0, 0.02f);
				}
				// Only the Guest concedes, at most one goal every 2 seconds, so one side's score
				// rises at a steady pace.
				if (game.CurrentPlayerType == NetworkPlayerType.Guest && Time.time > lastGoalTime + 2) {
					lastGoalTime = Time.time;
					Log("goal into my net");
					game.GoalToMe();
					// The first goal also sends the paddle one collision with the washer, once per
					// run.
					if (!touched) {
						touched = true;
						Player.SendMessage("OnCollisionEnter", new Collision(Washer));
					}
				}
			}
		}

		/// <summary>
		/// Makes a named child of the table at a local position, with a RespawnPoint for the given
		/// side and its own Radius.
		/// </summary>
		private void AddRespawnPoint(PlayerType type, Vector3 localPosition) {
			var point = Child(Table, "RespawnPoint" + type);
			point.transform.localPosition = localPosition;
			var respawnPoint = point.AddComponent<RespawnPoint>();
			respawnPoint.TypeOfPlayer = type;
			respawnPoint.Radius = point.AddComponent<Radius>();
		}

		/// <summary>
		/// Makes a paddle under the scene root at a world position, typed by side, with a Rigidbody
		/// and its own Radius.
		/// </summary>
		private static GameObject AddPaddle(GameObject scene, PlayerType type, Vector3 position) {
			var paddle = Child(scene, "Paddle" + type);
			paddle.transform.position = position;
			paddle.AddComponent<Rigidbody>();
			var paddleByte = paddle.AddComponent<Ru.Mirefen.AirhockeyVR.Byte>();
			paddleByte.TypeOfPlayer = type;
			paddleByte.Radius = paddle.AddComponent<Radius>();
			return paddle;
		}

		/// <summary>
		/// Creates a named object under parent; names need not be unique.
		/// </summary>
		private static GameObject Child(GameObject parent, string name) {
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform);
			return child;
		}

		private static void Log(string text) {
			// Everything goes to standard output.
			Console.WriteLine(text);
		}
	}
}
