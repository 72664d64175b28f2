/*
 * Wraps one Unity camera and the configuration of the screen it renders. SetupCamera applies clip
 * planes, aspect, viewport, yaw and FOV, optionally replaces the projection with an off-axis one,
 * then applies the screen's overrides, whose frustum override edits whichever projection is
 * current. GetOffAxisProjection and PerspectiveOffCenter build that skewed frustum, and
 * UpdateFovAndRotation places the camera as one slice of a wider fan.
 */
using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    public class SimulationCamera
    {
        public Camera Cam { get; }

        public ScreenConfiguration ScreenConfiguration {get; }

        public SimulationCamera(Camera cam, ScreenConfiguration screenConfiguration)
        {
            Cam = cam;
            ScreenConfiguration = screenConfiguration;
            // Appends the screen position to the GameObject's name, so wrapping the same camera
            // again appends it a second time.
            cam.gameObject.name = $"{cam.gameObject.name}_{screenConfiguration.ScreenPos}";
        }
        
        public void SetupCamera(float yRotation, float horizontalFOV, bool useOffAxis, float offsetDegrees, Rect viewportRect, float near, float far, float aspect)
        {
            Cam.nearClipPlane = near;
            Cam.farClipPlane = far;
            Cam.aspect = aspect;
            Cam.rect = viewportRect;
            Cam.transform.localRotation = Quaternion.Euler(0, yRotation, 0);
            Cam.fieldOfView = Camera.HorizontalToVerticalFieldOfView(horizontalFOV, Cam.aspect);
            // Reset so the FOV and aspect just set drive the projection, discarding any custom
            // matrix from an earlier call.
            Cam.ResetProjectionMatrix();

            if (useOffAxis)
            {
                // A custom matrix freezes projection. Later changes to fieldOfView or aspect do
                // not affect it until the next reset, so it is built with the screen's FOV
                // override when there is one.
                var overrideConfig = ScreenConfiguration.OverrideConfig;
                Cam.projectionMatrix = GetOffAxisProjection(Cam, offsetDegrees, overrideConfig.FovOverride ? overrideConfig.HFov : horizontalFOV);
            }

            // Overrides run last so position, rotation and FOV overrides replace the values
            // computed above.
            OverrideCameraConfiguration();
        }

        private void OverrideCameraConfiguration()
        {
            if (ScreenConfiguration.OverrideConfig.FovOverride)
            {
                UpdateHFOV(ScreenConfiguration.OverrideConfig.HFov);
            }
            
            if (ScreenConfiguration.OverrideConfig.PositionOverride)
            {
                Cam.transform.localPosition = ScreenConfiguration.OverrideConfig.Position;
            }
            
            if (ScreenConfiguration.OverrideConfig.RotationOverride)
            {
                Cam.transform.localRotation = Quaternion.Euler(ScreenConfiguration.OverrideConfig.Rotation);
            }
            
            if (ScreenConfiguration.OverrideConfig.FrustumOverride)
            {
                // Both values zero means no skew, so the standard projection is restored, which
                // also discards an off-axis matrix.
                if (ScreenConfiguration.OverrideConfig.HorizontalFrustum == 0 && ScreenConfiguration.OverrideConfig.VerticalFrustum == 0)
                {
                    Cam.ResetProjectionMatrix();
                    return;
                }

                // Edits the current projection, so with off-axis on these values replace its
                // computed skew term a rather than adding to it.
                var projectionMatrix = Cam.projectionMatrix;
                projectionMatrix[0, 2] = ScreenConfiguration.OverrideConfig.HorizontalFrustum;
                projectionMatrix[1, 2] = ScreenConfiguration.OverrideConfig.VerticalFrustum;
                Cam.projectionMatrix = projectionMatrix;
            }
            
        }
        
        Matrix4x4 GetOffAxisProjection(Camera cam, float horizontalOffsetDegrees, float horizontalFOV)
        {
            // Calculate half the height of the near plane based on the horizontal FOV and aspect ratio
            float aspectRatio = cam.aspect;
            float near = cam.nearClipPlane;
            float far = cam.farClipPlane;

            float vFov = Camera.HorizontalToVerticalFieldOfView(horizontalFOV, aspectRatio);
            
            // Half the near-plane height; e.g. near 0.1 and 60 degrees vertical give 0.1 × tan 30°
            // ≈ 0.0577.
            float top = near * Mathf.Tan(vFov * Mathf.Deg2Rad / 2f);
            float bottom = -top;

            // Calculate left and right frustum borders based on horizontal FOV
            float halfWidth = near * Mathf.Tan(horizontalFOV * Mathf.Deg2Rad / 2f);
            float left = -halfWidth;
            float right = halfWidth;

            // Calculate horizontal offset distance in world units
            float horizontalOffset = Mathf.Tan(horizontalOffsetDegrees * Mathf.Deg2Rad) * near;

            // Apply horizontal offset
            left += horizontalOffset;
            right += horizontalOffset;

            // With near 0.1, 90 degrees horizontal and a 10 degree offset: halfWidth is 0.1 and
            // the shift is tan 10° × 0.1 ≈ 0.0176, so left ≈ -0.0824 and right ≈ 0.1176, keeping
            // the width but moving the center right.
            return PerspectiveOffCenter(left, right, bottom, top, near, far);
        }

        Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
        {
            // Off-center perspective in the OpenGL convention that Unity's projectionMatrix uses;
            // a and b carry the skew and are zero for a symmetric frustum, and e copies -z into w
            // for the perspective divide.
            float x = 2.0f * near / (right - left);
            float y = 2.0f * near / (top - bottom);
            // For the example above, a = (0.1176 - 0.0824) / 0.2 ≈ 0.176, the tangent of the 10
            // degree offset.
            float a = (right + left) / (right - left);
            float b = (top + bottom) / (top - bottom);
            float c = -(far + near) / (far - near);
            float d = -(2.0f * far * near) / (far - near);
            float e = -1.0f;

            return new Matrix4x4
            {
                [0, 0] = x,
                [0, 1] = 0,
                [0, 2] = a,
                [0, 3] = 0,
                [1, 0] = 0,
                [1, 1] = y,
                [1, 2] = b,
                [1, 3] = 0,
                [2, 0] = 0,
                [2, 1] = 0,
                [2, 2] = c,
                [2, 3] = d,
                [3, 0] = 0,
                [3, 1] = 0,
                [3, 2] = e,
                [3, 3] = 0,
            };
        }
        
        private void UpdateHFOV(float hFov)
        {
            Cam.fieldOfView = Camera.HorizontalToVerticalFieldOfView(hFov, Cam.aspect);
        }
        
        private void UpdateRotation(int index, float totalHFov, float deltaAngle)
        {
            // Centers slice index within a fan spanning totalHFov; e.g. total 180 and slice 60
            // give yaws -60, 0 and 60 for indices 0, 1 and 2.
            var rotation = -totalHFov / 2 + deltaAngle * index + deltaAngle / 2;
            Cam.transform.localRotation = Quaternion.Euler(0, rotation, 0);
        }
        
        public void UpdateFovAndRotation(int index, float totalHFov, float hFov)
        {
            UpdateHFOV(hFov);
            // The slice FOV doubles as the angle step, so slices meet edge to edge only when
            // totalHFov equals hFov times the number of slices.
            UpdateRotation(index, totalHFov, hFov);
        }
    }
}
