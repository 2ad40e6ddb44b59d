/*
 * Tests platform switching of the VR camera rig, respawn point placement, bot zone corners, player
 * spawning and KeyChainCrypto. Each test builds its scene from named GameObjects with Create, adds
 * components, runs frames with Run and checks positions, components and values. Rig builds the
 * hierarchy that FindHolders looks up by name, and SetPlatform adds or removes each platform's
 * components on those parts.
 */
using System.Linq;
using System.Security.Cryptography;
using MyNamespace;
using Ru.Mirefen.AirhockeyVR;
using Ru.Mirefen.AirhockeyVR.ZoneControl;
using Ru.Mirefen.VRPlatformSwitcher;
using static Ru.Mirefen.AirhockeyVR.PlayerType;
using static Ru.Mirefen.VRPlatformSwitcher.VRPlatforms;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlatformTests : EngineTest
    {
        /// <summary>
        /// camera false leaves CenterEyeAnchor without a Camera, so a switch to GearVR must add one
        /// itself.
        /// </summary>
        private static VRCameraSwitcherSetupLayer Rig(bool camera = true)
        {
            var root = Create("OVRCameraRig");
            var anchor = Create("CenterEyeAnchor", Create("TrackingSpace", root));
            if (camera)
            {
                anchor.AddComponent<Camera>();
            }
            var vr = Create("VRCamera", root);
            Create("LCamera", vr);
            Create("RCamera", vr);
            Create("VR_UI_dummyCamera", vr);
            var rig = root.AddComponent<VRCameraSwitcherSetupLayer>();
            // Called after every named part exists, since the parts are found by name.
            rig.FindHolders();
            return rig;
        }

        /// FindHolders finds the rig's parts by name; FibrumSDK sets up its cameras and tracking fixer.
        [Fact]
        public void FibrumSdk_SetsUpTheStereoRigFoundByName()
        {
            var rig = Rig();
            Assert.Equal("TrackingSpace CenterEyeAnchor VRCamera RCamera LCamera VR_UI_dummyCamera", string.Join(" ",
                new[] { rig.TrackingSpace, rig.CenterEyeAnchor, rig.VRCamera, rig.RCamera, rig.LCamera, rig.DummyCamera }.Select(g => g.name)));
            rig.SetPlatform(FibrumSDK);
            // FibrumSDK splits the screen: the right eye starts halfway across and the left eye
            // spans half the width.
            Assert.Equal(0.5f, rig.RCamera.GetComponent<Camera>().rect.x);
            Assert.Equal(0.5f, rig.LCamera.GetComponent<Camera>().rect.width);
            foreach (var eye in new[] { rig.LCamera, rig.RCamera })
            {
                Assert.NotNull(eye.GetComponent<ChangeCameraEye>());
                Assert.Equal("Fibrum/LensCorrection", eye.GetComponent<NewLensCorrection>().LensCorrectionShader.name);
                Assert.Equal(0.7f, eye.GetComponent<NewLensCorrection>().strengthX);
            }
            // A culling mask of 0 makes the dummy camera draw no layer.
            Assert.Equal(0, rig.DummyCamera.GetComponent<Camera>().cullingMask);
            Assert.Equal(0.2f, rig.GetComponent<VRCamera>().distanceBetweenEyes);
            Assert.False(rig.CenterEyeAnchor.GetComponent<Camera>().enabled);
            // After one frame TrackingSpace takes VRCamera's local rotation exactly, although the
            // rig itself is turned 90°.
            rig.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            rig.VRCamera.transform.localRotation = Quaternion.Euler(10f, 30f, 0f);
            Run(0.02f);
            Assert.Equal(rig.VRCamera.transform.localRotation, rig.TrackingSpace.transform.localRotation);
        }

        /// Each switch (FibrumSDK twice too) detaches the previous setup; GearVR draws through CenterEyeAnchor.
        [Fact]
        public void SwitchingPlatform_DetachesThePreviousSetup()
        {
            var rig = Rig(false);
            rig.OnPropertyChanged();
            rig.SetPlatform(GearVR);
            var center = rig.CenterEyeAnchor.GetComponent<Camera>();
            Assert.True(center.enabled);
            rig.SetPlatform(FibrumSDK);
            // Applying FibrumSDK twice still leaves one Camera on RCamera, so a repeat does not
            // stack a second setup.
            rig.SetPlatform(FibrumSDK);
            Assert.False(center.enabled);
            Assert.Single(rig.RCamera.GetComponents<Camera>());
            // Switching to Cardboard removes VRCamera, the tracking fixer and every Behaviour on
            // the eye and dummy parts, and adds CardboardResolutionSetter.
            rig.SetPlatform(Cardboard);
            rig.OnPropertyChanged();
            Assert.True(center.enabled);
            Assert.NotNull(rig.GetComponent<CardboardResolutionSetter>());
            Assert.Null(rig.GetComponent<VRCamera>());
            Assert.Null(rig.TrackingSpace.GetComponent<FibrumTrackingSpaceFixer>());
            Assert.All(new[] { rig.LCamera, rig.RCamera, rig.DummyCamera }, part => Assert.Empty(part.GetComponents<Behaviour>()));
            rig.SetPlatform(None);
            Assert.Null(rig.GetComponent<CardboardResolutionSetter>());
            // The centre camera is disabled by hand to show that GearVR enables it again, and the
            // Single check shows that the existing Camera is reused, not a second one added.
            center.enabled = false;
            rig.SetPlatform(GearVR);
            Assert.True(center.enabled);
            Assert.Single(rig.CenterEyeAnchor.GetComponents<Camera>());
        }

        /// The Cardboard setup's resolution setter sets the screen to its size, full screen.
        [Fact]
        public void Cardboard_SetsTheScreenToTheSettersSize()
        {
            var rig = Rig();
            rig.SetPlatform(Cardboard);
            Run(0.02f);
            // After one frame the screen is 1280 by 720.
            Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
        }

        private static RespawnPoint Point(PlayerType type, float x, float z)
        {
            // The table is found again on later calls, so all points of one test share it; it sits
            // at world x 2, so a point's local x is its world x minus 2.
            var table = GameObject.Find("Table") ?? Create("Table");
            table.transform.position = new Vector3(2f, 0f, 0f);
            var go = Create("Point", table);
            go.transform.localPosition = new Vector3(x, 0f, z);
            var point = go.AddComponent<RespawnPoint>();
            point.TypeOfPlayer = type;
            point.Radius = go.AddComponent<Radius>();
            return point;
        }

        private static void Paddle(PlayerType type, float x, float z)
        {
            var go = Create("Paddle");
            go.transform.position = new Vector3(x, 0f, z);
            // The paddle's Byte component gets the player type and its own Radius.
            go.AddComponent<Byte>().TypeOfPlayer = type;
            go.GetComponent<Byte>().Radius = go.AddComponent<Radius>();
        }

        /// The player's point steps left until clear of its overlapping paddle; the bot's stays put.
        [Fact]
        public void PlayerPoint_StepsAsideWhileItsPaddleOverlaps()
        {
            var player = Point(Player1, 0f, -0.1f);
            var bot = Point(Player2, 0f, 1f);
            // The player's paddle at world x 1.7 is at local x -0.3 against the point at 0, so
            // they overlap; the point moves left to local x -0.86 and keeps its z of -0.1.
            Paddle(Player1, 1.7f, -0.1f);
            Paddle(Player2, 2f, 1f);
            Run(0.02f);
            Assert.Same(player, RespawnPoint.PlayerRespawnPoint);
            Assert.Same(bot, RespawnPoint.BotRespawnPoint);
            // The bot's paddle at world x 2 lies right on its point (local 0, 1), yet the bot's
            // point keeps its position.
            Assert.Equal(new Vector2(0f, 1f), bot.Position);
            Assert.Equal(-0.86f, player.Position.x, 4);
            Assert.Equal(-0.1f, player.Position.y, 4);
        }

        /// With only the other player's paddle on it, the player's point keeps its local x/z.
        [Fact]
        public void PlayerPoint_WithoutOverlap_StaysPut()
        {
            var player = Point(Player1, 0.3f, -0.1f);
            // Player2's paddle lies on the point, at local 0.3, and Player1's sits at z 1 away
            // from it, so the point stays.
            Paddle(Player2, 2.3f, -0.1f);
            Paddle(Player1, 2.3f, 1f);
            Run(0.02f);
            Assert.Equal(new Vector2(0.3f, -0.1f), player.Position);
        }

        private static BotZoneController Zone()
        {
            // Moved to x 10 and turned 90° about y, so table-local (0.5, 0, 0.5) lies at world
            // (10.5, 0, -0.5) and (-0.5, 0, 0.5) at world (10.5, 0, 0.5).
            var table = Create("Table").AddComponent<AeroHockeyTable>().transform;
            table.position = new Vector3(10f, 0f, 0f);
            table.rotation = Quaternion.Euler(0f, 90f, 0f);
            var zone = Create("BotZone", table.gameObject).AddComponent<BotZoneController>();
            // Each corner is a sphere of radius 0.2; the point (10.4, -0.45) is about 0.11 from
            // the first corner.
            zone.Corners = new[] { new Vector3(0.5f, 0f, 0.5f), new Vector3(-0.5f, 0f, 0.5f) }
                .Select(p => new BoundsTool.SphereBounds { Position = p, Radius = 0.2f }).ToArray();
            return zone;
        }

        /// Corners are in the moved, turned table's space: the centre or local coordinates find none.
        [Theory]
        [InlineData(10.4f, -0.45f, -0.5f)]
        [InlineData(10.6f, 0.45f, 0.5f)]
        [InlineData(10f, 0f, 0f)]
        [InlineData(-0.5f, 0.5f, 0f)]
        public void CheckIfInCorner_FindsTheCornerInTableSpace(float x, float z, float cornerZ)
        {
            BoundsTool.SphereBounds corner;
            // When no corner is found, the returned corner has a zero position, which the cornerZ
            // 0 rows check.
            Assert.Equal(cornerZ != 0f, Zone().CheckIfInCorner(new Vector3(x, 0f, z), out corner));
            Assert.Equal(cornerZ == 0f ? 0f : 10.5f, corner.Position.x, 4);
            Assert.Equal(cornerZ, corner.Position.z, 4);
        }

        private static PlayersInstantiator.InstanceData Entry(PlayerType type, string name)
        {
            var prefab = Create(name);
            prefab.AddComponent<Byte>().TypeOfPlayer = type;
            return new PlayersInstantiator.InstanceData { Type = type, Prefab = prefab };
        }

        /// Awake spawns one copy of each player type's prefab.
        [Fact]
        public void PlayersInstantiator_SpawnsOnePrefabPerPlayerType()
        {
            var go = Create("Players");
            // Inactive while the component is added, so its Awake runs on reactivation, after Data
            // is set.
            go.SetActive(false);
            go.AddComponent<PlayersInstantiator>().Data = new[] { Entry(Player2, "Bot"), Entry(Player1, "Player") };
            go.SetActive(true);
            Assert.Equal(Player1, GameObject.Find("Player(Clone)").GetComponent<Byte>().TypeOfPlayer);
            Assert.Equal(Player2, GameObject.Find("Bot(Clone)").GetComponent<Byte>().TypeOfPlayer);
            // Four: the two prefabs plus one clone of each.
            Assert.Equal(4, Object.FindObjectsOfType<Byte>().Length);
        }

        private const string Text = "user:пароль";

        /// Crypt hides the text; Decrypt with the same secret gives it back.
        [Fact]
        public void KeyChainCrypto_RoundTripsTextWithItsSecret()
        {
            var crypted = KeyChainCrypto.Crypt(Text, "secret");
            Assert.NotEqual(Text, crypted);
            Assert.Equal(Text, KeyChainCrypto.Decrypt(crypted, "secret"));
        }

        /// Another secret throws or gives other text.
        [Fact]
        public void KeyChainCrypto_WrongSecret_DoesNotDecrypt()
        {
            string result = null;
            // result stays null if Decrypt throws, so the NotEqual below holds in both cases.
            var error = Record.Exception(() => result = KeyChainCrypto.Decrypt(KeyChainCrypto.Crypt(Text, "secret"), "another"));
            // Either a CryptographicException or no exception is accepted.
            Assert.True(error == null || error is CryptographicException);
            Assert.NotEqual(Text, result);
        }
    }
}
