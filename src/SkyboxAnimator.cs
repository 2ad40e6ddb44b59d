/*
 * Drives a skybox material every frame, in the editor as well as in play. It writes Value to the
 * float property named FloatName. For each of four rotation entries, it advances the yaw by its
 * Speed and pushes the resulting rotation matrix to the shader property named MatrixName.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class SkyboxAnimator : MonoBehaviour 
{
    [Serializable]
    public struct SkyboxMatrixRotationData
    {
        public string MatrixName;
        public Vector3 MatrixRotation;
        public float Speed;

        public void Update()
        {
            // Rotates about y at Speed degrees per second; for example, Speed 3 at 60 frames per
            // second adds 0.05 degrees per frame. The angle keeps growing without wrapping.
            MatrixRotation += (Vector3.up * Time.deltaTime * Speed);
        }
    }

    public Material TargetMaterial;
    public float Value;
    public Vector3 EulerRot;


    public string FloatName = "_FlashIntencity";

    public SkyboxMatrixRotationData BackMatrix = new SkyboxMatrixRotationData() 
    {
        MatrixName = "Back",
        Speed = 1
    };

    public SkyboxMatrixRotationData MiddleMatrix = new SkyboxMatrixRotationData() 
    {
        MatrixName = "Middle",
        Speed = 2
    };
    public SkyboxMatrixRotationData FrontMatrix = new SkyboxMatrixRotationData() 
    {
        MatrixName = "Front",
        Speed = 3

    };
    public SkyboxMatrixRotationData BackgroundMatrix = new SkyboxMatrixRotationData() 
    {
        MatrixName = "Background",
        Speed = 4

    };

    // Update is called once per frame
    void Update () 
    {
        TargetMaterial.SetFloat(FloatName, Value);
        SetMatrix(ref BackMatrix);
        SetMatrix(ref MiddleMatrix);
        SetMatrix(ref FrontMatrix);
        SetMatrix(ref BackgroundMatrix);
    }

    /// <summary>
    /// Passing by ref lets the struct's Update change the field itself. A copy would lose the added
    /// angle, and the rotation would never accumulate.
    /// </summary>
    void SetMatrix(ref SkyboxMatrixRotationData matrix)
    {
        matrix.Update();
        TargetMaterial.SetMatrix(matrix.MatrixName, Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(matrix.MatrixRotation), Vector3.one));
    }
}
