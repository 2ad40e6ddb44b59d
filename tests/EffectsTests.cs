using System.Linq;
using Ru.Mirefen.AirhockeyVR;
using Ru.Mirefen.AirhockeyVR.Game;
using Ru.Mirefen.AirhockeyVR.SongPlayer;
using Ru.Mirefen.AirhockeyVR.Whirlwinds;
using UnityEngine;
using Xunit;
using Net = Ru.Mirefen.AirhockeyVR.Networking.GameController;

namespace Tests
{
    public class EffectsTests : EngineTest
    {
        /// <summary>
        /// Three distinct colours let every assertion tell idle, base and freshly lit quads apart;
        /// Fill is black and fades toward white, so halfway through the fade it is mid grey.
        /// </summary>
        private static readonly Color Idle = Color.blue, Base = Color.green, Fill = Color.black;

        // The puck; its -forward (the ray) points down.
        private static Washer MakeWasher(float x)
        {
            var go = Create("Washer");
            go.AddComponent<Rigidbody>();
            go.AddComponent<Collider>();
            go.transform.position = new Vector3(x, 0.1f, 0.7f);
            // Euler(-90,0,0) turns forward to +y, so from a height of 0.1 the downward ray meets
            // the table plane at y 0 at distance 0.1.
            go.transform.rotation = Quaternion.Euler(-90, 0, 0);
            return go.AddComponent<Washer>();
        }

        // Two meshes, two quads up (x 0..1: triangles 0,1; x 1..2: 2,3); the first on TablePlane.
        private static AnimatedPlane HighPlanes(GameObject parent)
        {
            var high = Create("High", parent);
            // Starts inactive: MakeLivePlanes leaves activation to LivePlanes, and
            // TrailFadesAndEnds switches it on itself.
            high.SetActive(false);
            var plane = high.AddComponent<AnimatedPlane>();
            plane.BaseColor = Base;
            plane.IdleColor = Idle;
            plane.FillStart = Fill;
            plane.FillEnd = Color.white;
            plane.ChangeLifeTime = 1;
            for (int i = 0; i < 2; i++)
            {
                var part = Create("Mesh", high);
                var mesh = new Mesh();
                // k/4 + k/2 % 2 gives x 0,0,1,1 for k 0..3 and 1,1,2,2 for k 4..7, while z
                // alternates 0,1; so vertices 0..3 form the quad over x 0..1 and vertices 4..7 the
                // quad over x 1..2, at y 0.
                mesh.vertices = Enumerable.Range(0, 8).Select(k => new Vector3(k / 4 + k / 2 % 2, 0, k % 2)).ToArray();
                // For triangle (0,1,2), Cross(e1,e2) is (0,1,0), pointing up, so the stub's
                // front-face raycast hits it only from above; t/3 numbers the triangles 0..3, two
                // per quad.
                mesh.triangles = new[] { 0, 1, 2, 2, 1, 3, 4, 5, 6, 6, 5, 7 };
                part.AddComponent<MeshFilter>().sharedMesh = mesh;
                // Only the first mesh gets the raycast layer and a collider, so the washer is
                // found through that mesh alone, yet AssertQuad checks the colours of both meshes.
                if (i == 0)
                {
                    part.layer = LayerMask.NameToLayer("TablePlane");
                    part.AddComponent<MeshCollider>();
                }
                part.AddComponent<AnimatedPlaneMesh>();
            }
            return plane;
        }

        private static LivePlanes MakeLivePlanes()
        {
            var live = Create("Live").AddComponent<LivePlanes>();
            live.HighQualityPlanes = HighPlanes(live.gameObject).gameObject;
            live.LowQualityPlanes = Create("Low", live.gameObject);
            live.LowQualityPlanes.SetActive(false);
            var low = live.LowQualityPlanes.AddComponent<LowQualityAnimatedPlane>();
            low.BaseColor = Base;
            low.IdleColor = Idle;
            Create("Tile", live.LowQualityPlanes).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Table"));
            return live;
        }

        private static void AssertQuad(GameObject planes, int quad, Color expected, float tolerance = 0.02f)
        {
            // Takes vertices quad*4 to quad*4+3 from every MeshFilter below planes, inactive ones
            // included, and requires each colour to match; quad 1 is vertices 4..7.
            Assert.All(planes.GetComponentsInChildren<MeshFilter>(true).SelectMany(f => f.sharedMesh.colors.Skip(quad * 4).Take(4)), c => AssertColor(expected, c, tolerance));
        }

        private static void AssertColor(Color expected, Color actual, float tolerance = 0.02f)
        {
            // Only r, g and b count: the Euclidean length of their differences must be within
            // tolerance, so alpha never matters.
            Assert.True(new Vector3(expected.r - actual.r, expected.g - actual.g, expected.b - actual.b).magnitude <= tolerance, actual.ToString());
        }

        // Job 1: at High the table brightens, lights the quad under the washer, dims when the local game ends.
        [Fact]
        public void HighPlanesFollowLocalGame()
        {
            var game = Create("Game").AddComponent<GameController>();
            MakeWasher(1.5f);
            var high = MakeLivePlanes().HighQualityPlanes;
            Run(3.5f);
            AssertQuad(high, 0, Base);
            // The washer at x 1.5 sits over quad 1, which must still be near FillStart after 3.5
            // s, so the looser 0.1 tolerance applies.
            AssertQuad(high, 1, Fill, 0.1f);
            // Stopping the game must bring both quads to IdleColor, including the one under the
            // washer; StartNewGame must bring quad 0 back to BaseColor.
            game.StopGame();
            Run(3.5f);
            AssertQuad(high, 0, Idle);
            AssertQuad(high, 1, Idle);
            game.StartNewGame();
            Run(3.5f);
            AssertQuad(high, 0, Base);
        }

        // Job 1: at Low the low-quality set fades its material with the network game.
        [Fact]
        public void LowPlanesFollowNetworkGame()
        {
            Settings.CurrentEffectLevel = Settings.EffectLevel.Low;
            var network = Create("Net").AddComponent<Net.NetworkGameControllerBehaviour>();
            var live = MakeLivePlanes();
            Run(3.5f);
            // Read after Run: once a renderer's material getter has made its own copy, the stub
            // makes sharedMaterial that copy, so this sees the material being coloured.
            var material = live.LowQualityPlanes.GetComponentInChildren<Renderer>().sharedMaterial;
            Assert.False(live.HighQualityPlanes.activeSelf);
            AssertColor(Base, material.GetColor("_MultiplyColor"));
            // Finishing the network game must fade _MultiplyColor to IdleColor within 3.5 s;
            // OnPreGameStartCallback must bring it back to BaseColor.
            network.GameController.OnGameFinishCallback(Net.PlayerType.Owner);
            Run(3.5f);
            AssertColor(Idle, material.GetColor("_MultiplyColor"));
            network.GameController.OnPreGameStartCallback();
            Run(3.5f);
            AssertColor(Base, material.GetColor("_MultiplyColor"));
        }

        // Job 1: a tile colours its own material while the washer is in.
        [Fact]
        public void HexagonColoursWhileWasherInside()
        {
            var tile = Create("Tile");
            var renderer = tile.AddComponent<MeshRenderer>();
            var shared = renderer.sharedMaterial = new Material(Shader.Find("Hexagon"));
            tile.AddComponent<PlaneHexagon>();
            var washer = MakeWasher(0).GetComponent<Collider>();
            Run(0.02f);
            tile.SendMessage("OnTriggerEnter", washer);
            Assert.Equal(Color.red, renderer.sharedMaterial.color);
            // The original material keeps no _Color, so GetColor gives default while the
            // renderer's material turns red: the tile colours a copy, which the stub renderer then
            // holds as sharedMaterial.
            Assert.Equal(default(Color), shared.color);
            tile.SendMessage("OnTriggerExit", washer);
            Assert.Equal(Color.blue, renderer.sharedMaterial.color);
        }

        // Rule: a lit quad fades FillStart to FillEnd over ChangeLifeTime, then is BaseColor; at Low none lights.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TrailFadesAndEnds(bool low)
        {
            var washer = MakeWasher(1.5f);
            var plane = HighPlanes(null);
            var high = plane.gameObject;
            high.SetActive(true);
            // There is no GameController in this scene, so the game start is signalled on the
            // plane directly.
            plane.OnGameStart();
            Run(3.5f);
            Settings.CurrentEffectLevel = low ? Settings.EffectLevel.Low : Settings.EffectLevel.High;
            // Moving from x 1.5 to 0.5 puts the washer over quad 0 and leaves quad 1 to fade. With
            // ChangeLifeTime 1, after 0.5 s quad 1 must be Lerp(Fill, white, 0.5); after 0.6 s
            // more (1.1 s in all) it is past its lifetime and back at BaseColor.
            washer.transform.position = new Vector3(0.5f, 0.1f, 0.7f);
            Run(0.5f);
            AssertQuad(high, 1, Color.Lerp(Fill, Color.white, 0.5f), 0.1f);
            // At Low, quad 0 must stay BaseColor, so no quad is newly lit, while quad 1, lit
            // before the switch, still fades as at High.
            AssertQuad(high, 0, low ? Base : Fill, 0.1f);
            Run(0.6f);
            AssertQuad(high, 1, Base);
            Assert.Empty(EngineHost.Exceptions);
        }

        // Job 2: at High particles play, the whirlwind wanders in Radius; the skybox spins and animates; meteors fly.
        [Fact]
        public void SkyPlaysSpinsAndShootsAtHigh()
        {
            var stars = Create("Stars").AddComponent<ParticleSystem>();
            stars.gameObject.AddComponent<ShootingStars>();
            var wind = Create("Wind").AddComponent<ParticleSystem>();
            wind.gameObject.AddComponent<Whirlwind>().Radius = 1;
            var rotator = Create("Skybox").AddComponent<SkyboxRotator>();
            rotator.Speeds = new[] { 10f, -20f };
            var children = new[] { Create("A", rotator.gameObject), Create("B", rotator.gameObject) };
            var animator = Create("Animator").AddComponent<SkyboxAnimator>();
            animator.TargetMaterial = new Material(Shader.Find("Skybox"));
            animator.Value = 0.7f;
            var meteors = Create("Meteors").AddComponent<Meteors>();
            meteors.MeteorPrefab = Create("Meteor");
            meteors.MeteorPrefab.AddComponent<EffectSettings>();
            meteors.Target = Create("Target");
            float farthest = 0;
            // 125 steps of 0.02 s make 2.5 s; the whirlwind's largest distance from the origin is
            // sampled at every step.
            for (int i = 0; i < 125; i++)
            {
                Run(0.02f);
                farthest = Mathf.Max(farthest, wind.transform.position.magnitude);
            }
            Assert.True(stars.isPlaying && wind.isPlaying);
            Assert.InRange(farthest, 0.1f, 1.001f);
            // 10 degrees a second for 2.5 s gives 25; -20 degrees a second gives -50, which
            // eulerAngles reports as 310.
            Assert.Equal(25, children[0].transform.localRotation.eulerAngles.z, 1);
            Assert.Equal(310, children[1].transform.localRotation.eulerAngles.z, 1);
            Assert.Equal(0.7f, animator.TargetMaterial.GetFloat("_FlashIntencity"));
            // Exactly two EffectSettings must point at Target after 2.5 s.
            Assert.Equal(2, Object.FindObjectsOfType<EffectSettings>().Count(e => e.Target == meteors.Target));
        }

        // Job 2: the skybox's four layers turn about y at their speeds, 1 to 4 degrees a second.
        [Fact]
        public void SkyboxMatricesTurnAtTheirSpeeds()
        {
            var animator = Create("Animator").AddComponent<SkyboxAnimator>();
            animator.TargetMaterial = new Material(Shader.Find("Skybox"));
            Run(2f);
            var layers = new[] { "Back", "Middle", "Front", "Background" };
            for (int i = 0; i < layers.Length; i++)
            {
                // A rotation by angle a about y puts sin a in m02, so Asin recovers a in degrees.
                // Layer i turns at i+1 degrees a second, so after 2 s Back is at 2 and Background
                // at 8, checked to two decimals.
                Assert.Equal(2f * (i + 1), System.Math.Asin(animator.TargetMaterial.GetMatrix(layers[i]).m02) * 180 / System.Math.PI, 2);
            }
        }

        // Rule: the effect level swaps the plane sets, stops or plays particles, freezes the whirlwind; a destroyed
        // whirlwind no longer moves.
        [Fact]
        public void EffectLevelSwitch()
        {
            MakeWasher(1.5f);
            var live = MakeLivePlanes();
            var stars = Create("Stars").AddComponent<ParticleSystem>();
            stars.gameObject.AddComponent<ShootingStars>();
            var wind = Create("Wind").AddComponent<ParticleSystem>();
            wind.gameObject.AddComponent<Whirlwind>();
            Run(0.5f);
            Settings.CurrentEffectLevel = Settings.EffectLevel.Low;
            // Taken right after the switch: over the next 0.5 s at Low the position must not
            // change at all.
            var frozen = wind.transform.position;
            Run(0.5f);
            Assert.False(live.HighQualityPlanes.activeSelf || stars.isPlaying || wind.isPlaying);
            Assert.True(live.LowQualityPlanes.activeSelf);
            Assert.Equal(frozen, wind.transform.position);
            Settings.CurrentEffectLevel = Settings.EffectLevel.High;
            Run(0.5f);
            Assert.False(live.LowQualityPlanes.activeSelf);
            Assert.True(live.HighQualityPlanes.activeSelf && stars.isPlaying && wind.isPlaying);
            Assert.NotEqual(frozen, wind.transform.position);
            Object.Destroy(wind.gameObject);
            // Read after Destroy, so the check is that no later frame moves the destroyed
            // whirlwind.
            frozen = wind.transform.position;
            Run(0.5f);
            Assert.Equal(frozen, wind.transform.position);
        }

        // Parts of a 1 s clip, looped the given counts.
        private static Song MakeSong(params int[] loopCounts)
        {
            var song = new Song { Parts = new SongPart[loopCounts.Length] };
            for (int i = 0; i < loopCounts.Length; i++)
            {
                var go = Create("Part");
                // 1000 samples at 1000 Hz on one channel make a 1 s clip.
                go.AddComponent<AudioSource>().clip = AudioClip.Create("clip", 1000, 1, 1000, false);
                song.Parts[i] = go.AddComponent<SongPart>();
                song.Parts[i].LoopCount = loopCounts[i];
                song.Parts[i].PlayingSource = go.GetComponent<AudioSource>();
            }
            return song;
        }

        // Job 3 and rule: a 1 s part looped 3 times plays 3 s, then the next, played once; none after the last.
        [Fact]
        public void SongPlaysPartsInTurn()
        {
            var song = MakeSong(3, 1);
            var sources = song.Parts.Select(p => p.PlayingSource).ToArray();
            song.Play();
            Run(2.6f);
            Assert.True(sources[0].isPlaying);
            // Part 0 loops 3 times, so it should end near 3 s; stepping 0.02 s until it stops,
            // capped at 3.2 s, must land within 2.95..3.1, and part 1 must then start from its
            // beginning.
            while (sources[0].isPlaying && Time.time < 3.2f)
            {
                Run(0.02f);
            }
            Assert.InRange(Time.time, 2.95f, 3.1f);
            Assert.True(sources[1].isPlaying);
            Assert.InRange(sources[1].time, 0, 0.05f);
            Run(0.5f);
            Assert.InRange(sources[1].time, 0.45f, 0.56f);
            // By about 4.5 s the single 1 s play of part 1 has ended, and nothing follows the last
            // part.
            Run(1f);
            Assert.False(sources[0].isPlaying || sources[1].isPlaying);
            Assert.Empty(EngineHost.Exceptions);
        }

        // Rule: a part played again plays all its loops again: 1 s looped twice is 2 s each time.
        [Fact]
        public void ReplayedPartKeepsItsLoopCount()
        {
            var part = MakeSong(2).Parts[0];
            // The second pass shows the loop count starting over: 2 loops of 1 s mean still
            // playing at 1.9 s and stopped at 2.1 s.
            for (int pass = 0; pass < 2; pass++)
            {
                part.Play();
                Run(1.9f);
                Assert.True(part.PlayingSource.isPlaying);
                Run(0.2f);
                Assert.False(part.PlayingSource.isPlaying);
            }
        }

        // Job 3: the music component plays the song only while the music setting is on.
        [Fact]
        public void MusicFollowsTheMusicSetting()
        {
            Settings.MusicOn = false;
            var music = Create("Music").AddComponent<MusicPlayer>();
            music.Song = MakeSong(1);
            var source = music.Song.Parts[0].PlayingSource;
            Run(0.1f);
            Assert.False(source.isPlaying);
            Settings.MusicOn = true;
            Run(0.1f);
            Assert.True(source.isPlaying);
            Settings.MusicOn = false;
            // Checked with no Run in between: turning music off must stop the source at once, not
            // on a later frame.
            Assert.False(source.isPlaying);
        }
    }
}
