/*
 * Colors a table plane per vertex. While idle, it fades toward IdleColor; during play, it fades to
 * BaseColor and lights the quad under the washer. Each lit quad fades from FillStart to FillEnd
 * over ChangeLifeTime seconds and then returns to BaseColor. One shared targetColors array, sized
 * from the first child mesh, is written by every step and pushed to each child AnimatedPlaneMesh.
 * Work runs on ThirtyFPSTween ticks, subscribed in Start and removed in OnDestroy, while
 * OnGameStart and OnGameEnd switch between the idle and play modes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ru.Mirefen.AirhockeyVR
{
    public class AnimatedPlane : MonoBehaviour
    {
        /// <summary>
        /// Rate of idleLevel change per second; at the default of 1/3, a full fade between
        /// IdleColor and BaseColor takes 3 seconds.
        /// </summary>
        public float FadeSpeed = 1.0f / 3;
        public float ChangeLifeTime;

        public Color BaseColor;
        public Color FillStart;
        public Color FillEnd;
        public Color IdleColor;

        /// <summary>
        /// Triangle index mapped to the Time.time at which the washer last passed over it; its age
        /// drives the fill color.
        /// </summary>
        private Dictionary<int, float> renderedTriangles = new Dictionary<int, float>();

        private Washer washer;
        private LayerMask tablePlaneMask;

        /// <summary>
        /// One color per vertex of the first child mesh; the same array is applied to every child
        /// mesh.
        /// </summary>
        private Color[] targetColors;
        private int[] triangles;
        private List<AnimatedPlaneMesh> animatedMeshes;

        private bool isIdle = true;
        private bool isLowQuality = false;
        /// <summary>
        /// 1 means the plane shows IdleColor, 0 means BaseColor; values between blend the two.
        /// </summary>
        private float idleLevel = 1.0f;

        public void OnGameStart()
        {
            isIdle = false;
        }

        public void OnGameEnd()
        {
            isIdle = true;
        }

        void SetColorToTargetColors(Color color)
        {
            for (int i = 0; i < targetColors.Length; i++)
            {
                targetColors[i] = color;
            }
        }

        void Start()
        {
            this.washer = FindObjectOfType<Washer>();
            animatedMeshes = GetComponentsInChildren<AnimatedPlaneMesh>().ToList();
            tablePlaneMask = 1 << LayerMask.NameToLayer("TablePlane");
            // Index list of the first mesh, used to find the three vertices of a triangle.
            triangles = animatedMeshes[0].CurrentMesh.triangles;

            targetColors = new Color[animatedMeshes[0].CurrentMesh.vertexCount];
            SetColorToTargetColors(IdleColor);
            ApplyTargetColors();

            CheckQuality();
            Settings.OnEffectLevelChange.AddListener(CheckQuality);

            ThirtyFPSTween.Instance.OnTick += Handle;
        }

        void OnDestroy()
        {
            Settings.OnEffectLevelChange.RemoveListener(CheckQuality);
            ThirtyFPSTween.Instance.OnTick -= Handle;
        }

        void CheckQuality()
        {
            isLowQuality = Settings.CurrentEffectLevel == Settings.EffectLevel.Low;
        }

        void SetColor(IEnumerable<int> triangleIndexes, Color targetColor)
        {
            foreach (var index in triangleIndexes)
            {
                SetColor(index, targetColor);
            }
        }

        void SetColor(int triangleIndex, Color targetColor)
        {
            // Triangle t uses index-list entries 3t to 3t+2; for example, triangle 5 uses entries
            // 15, 16 and 17. A vertex shared with a neighbour takes whichever color was written
            // last.
            var vertexIndex = triangleIndex * 3;
            targetColors[triangles[vertexIndex + 0]] = targetColor;
            targetColors[triangles[vertexIndex + 1]] = targetColor;
            targetColors[triangles[vertexIndex + 2]] = targetColor;
        }

        void Handle(float time, float deltaTime)
        {
            if (!isIdle)
            {
                if (idleLevel > 0)
                {
                    // With FadeSpeed 1/3 and deltaTime 0.1, idleLevel drops by about 0.033 per
                    // tick.
                    idleLevel -= deltaTime * FadeSpeed;
                    idleLevel = Mathf.Clamp(idleLevel, 0.0f, 1.0f);
                    SetColorToTargetColors(Color.Lerp(BaseColor, IdleColor, idleLevel));
                    ApplyTargetColors();
                }

                if (!isLowQuality)
                {
                    RaycastHit hit;
                    var washerPosition = washer.transform.position;
                    // Casts 0.2 units along the washer's backward axis and hits only the
                    // TablePlane layer.
                    if (Physics.Raycast(new Ray(washerPosition, -washer.transform.forward), out hit, 0.2f, tablePlaneMask))
                    {
                        var index = hit.triangleIndex;
                        // For example, a hit on triangle 6 or 7 both give index 6, so triangles 6
                        // and 7 are lit together.
                        index -= index % 2; // quads to 2 triangles
                        AddToTriangles(index);
                        AddToTriangles(index + 1);
                    }
                }

                // Runs even in low quality, so triangles lit earlier still finish fading and get
                // reset.
                RenderTriangles();
            }
            else if (idleLevel < 1.0f)
            {
                idleLevel += deltaTime * FadeSpeed;
                idleLevel = Mathf.Clamp(idleLevel, 0.0f, 1.0f);
                SetColorToTargetColors(Color.Lerp(BaseColor, IdleColor, idleLevel));
                ApplyTargetColors();
            }
        }

        void AddToTriangles(int triangle)
        {
            // Dictionary.Add throws on an existing key, so an old entry is removed first; this
            // also restarts that triangle's timer.
            if (renderedTriangles.ContainsKey(triangle))
            {
                renderedTriangles.Remove(triangle);
            }
            renderedTriangles.Add(triangle, Time.time);
        }

        void RenderTriangles()
        {
            // The snapshot lets expired entries be removed from the dictionary inside the loop
            // below.
            var triangleAges = renderedTriangles.Select(x => new { Key = x, Value = Time.time - x.Value }).ToArray();

            foreach (var row in triangleAges)
            {
                if (row.Value > ChangeLifeTime)
                {
                    SetColor(row.Key.Key, BaseColor);
                    renderedTriangles.Remove(row.Key.Key);
                }
                else
                {
                    // For example, with ChangeLifeTime 2 and an age of 0.5 seconds, the color is a
                    // quarter of the way from FillStart to FillEnd.
                    SetColor(row.Key.Key, Color.Lerp(FillStart, FillEnd, row.Value / ChangeLifeTime));
                }
            }
            ApplyTargetColors();
        }

        void ApplyTargetColors()
        {
            foreach (var mesh in animatedMeshes)
            {
                mesh.SetColors(targetColors);
            }
        }
    }
}
