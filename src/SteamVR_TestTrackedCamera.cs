/*
 * Shows the tracked-camera video on a material and sizes and places a target to match it. OnEnable
 * acquires the camera source and OnDisable releases it, each choosing the source by the
 * undistorted flag. Update applies each available frame texture, optionally crops it to the frame
 * bounds, and scales the target's height by the frame aspect ratio.
 */
using UnityEngine;

public class SteamVR_TestTrackedCamera : MonoBehaviour
{
    public Material material;

    public Transform target;

    public bool undistorted = true;

    public bool cropped = true;

    void OnEnable()
    {
        var source = SteamVR_TrackedCamera.Source(undistorted);
        source.Acquire();

        // Stop this component if there is no tracked camera
        if (!source.hasCamera)
        {
            enabled = false;
        }
    }

    void OnDisable()
    {
        material.mainTexture = null;
        var source = SteamVR_TrackedCamera.Source(undistorted);
        source.Release();
    }

    void Update()
    {
        var source = SteamVR_TrackedCamera.Source(undistorted);
        var texture = source.texture;
        if (texture == null)
        {
            return;
        }

        material.mainTexture = texture;

        // We need to know the texture width/height to compute the correct aspect ratio.
        var aspect = (float)texture.width / texture.height;
        if (cropped)
        {
            var frameTextureBounds = source.frameBounds;

            material.mainTextureOffset = new Vector2(frameTextureBounds.uMin, frameTextureBounds.vMin);
            // Size is the UV span of the frame bounds, so only that sub-rectangle of the texture
            // is shown.
            var size = new Vector2(frameTextureBounds.uMax - frameTextureBounds.uMin, frameTextureBounds.vMax - frameTextureBounds.vMin);
            material.mainTextureScale = size;

            // Compensate for cropping albeit at the cost of a non-square aspect ratio.
            aspect *= Mathf.Abs(size.x / size.y);
        }
        else
        {
            material.mainTextureOffset = Vector2.zero;
            material.mainTextureScale = new Vector2(1, -1);
        }

        // Width stays 1 and height is 1/aspect; for an uncropped 640x480 frame, aspect is 1.333
        // and the y scale is 0.75.
        target.localScale = new Vector3(1, 1.0f / aspect, 1);

        if (source.hasTracking)
        {
            var pose = source.transform;
            target.localPosition = pose.pos;
            target.localRotation = pose.rot;
        }
    }
}
