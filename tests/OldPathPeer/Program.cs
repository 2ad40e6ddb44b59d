// The guest device of OldPathTests on 127.0.0.3: the older peer-to-peer start, printing what it receives.
using System;
using System.Diagnostics;
using System.Threading;
using Ru.Mirefen.AirhockeyVR.Networking;
using Ru.Mirefen.SocketMessaging.Test;
using UnityEngine;
using UnityEngine.Networking;

namespace OldPathPeer
{
    /// <summary>
    /// Runs as its own process for OldPathTests, which also calls Build and Send, so both devices
    /// log the same kinds of lines.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the guest against the device at args[0] until it disconnects, 20 s at most.
        /// </summary>
        public static int Main(string[] args)
        {
            // over ends the loop once the rival's disconnect is logged; started makes StartGame
            // and the sends run once, on the first frame with a valid connection.
            bool over = false, started = false;
            // Every event is printed with a "> " prefix, which the test uses to pick this
            // process's log out of its output.
            var client = Build<RemoteServer>(args[0], line =>
            {
                Console.WriteLine("> " + line);
                over |= line == "disconnect";
            });
            var clock = Stopwatch.StartNew();
            float last = 0;
            while (!over && clock.Elapsed.TotalSeconds < 20)
            {
                float now = (float)clock.Elapsed.TotalSeconds;
                // Each frame's delta is the real time passed since the previous frame.
                EngineHost.RunFrame(now - last);
                last = now;
                if (!started && client.IsConnectionValid)
                {
                    started = true;
                    // Build<RemoteServer> put the server on the client's GameObject, so
                    // GetComponent reaches it.
                    client.GetComponent<RemoteServer>().StartGame();
                    Send(client);
                }
                Thread.Sleep(10);
            }
            byte error;
            NetworkTransport.Disconnect(client.ClientSocket, client.ClientConnection, out error);
            // Exit code 0 means the disconnect arrived; 1 means the 20 s ran out first.
            return over ? 0 : 1;
        }

        /// <summary>
        /// One device's GameObject as the scene holds it, its events written to log.
        /// </summary>
        public static AirHockeyClient Build<T>(string remoteAddress, Action<string> log) where T : BaseServerImpl
        {
            var network = new GameObject("Network");
            var client = network.AddComponent<AirHockeyClient>();
            client.RemoteAddress = remoteAddress;
            var handler = network.AddComponent<MessageHandler>();
            var server = network.AddComponent<T>();
            client.OnConnectRival.AddListener(() => log("connect"));
            client.OnDisconnectRival.AddListener(() => log("disconnect"));
            // A state is logged as its serialized bytes, for example "state 0,0,0,0,1".
            server.OnGameStateSync.AddListener(state => log("state " + string.Join(",", state.Serialize())));
            server.OnGameStart.AddListener(() => log("start"));
            handler.OnPositionEvent.AddListener(position => log("position " + position));
            handler.OnWasherPositionEvent.AddListener(position => log("washer " + position));
            // Position-only and position-with-velocity washer messages both log "washer"; the
            // second form carries two vectors.
            handler.OnWasherVelocity.AddListener((position, velocity) => log("washer " + position + " " + velocity));
            handler.OnCommand.AddListener(command => log("command " + command));
            return client;
        }

        /// <summary>
        /// Four messages in a fixed order; OldPathTests.Sent expects exactly these values, and
        /// "command 9" comes last, which both sides wait for.
        /// </summary>
        public static void Send(AirHockeyClient client)
        {
            client.SendPosition(new Vector2(1, 2));
            client.SendWasherPosition(new Vector2(3, 4));
            client.SendWasherPositionAndVelocity(new Vector2(5, 6), new Vector2(7, 8));
            client.SendByteCommand(9);
        }
    }
}
