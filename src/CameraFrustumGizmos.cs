/*
 * Draws the frustum of each camera as wire gizmos in the Scene view, giving each camera its own
 * palette color. OnDrawGizmos first collects the colors held by cameras still present. It then
 * gives new cameras a color from GetUniqueColor and draws each one through DrawFrustum, which
 * turns the near and far clip corners into world points for DrawFrustumLines.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraFrustumGizmos : MonoBehaviour
{
    /// <summary>
    /// Keeps a camera's color across draws, so a camera keeps its color while it stays present.
    /// </summary>
    private Dictionary<Camera, Color> _cameraColors = new();
    private HashSet<Color> _usedColors = new();

    /// <summary>
    /// Ten colors, scanned in order by GetUniqueColor, so the first one not in use is taken.
    /// </summary>
    private Color[] _palette = new Color[]
    {
        Color.red,
        Color.green,
        Color.blue,
        Color.yellow,
        Color.cyan,
        Color.magenta,
        new Color(1f, 0.5f, 0f),    // naranja
        new Color(0.5f, 0f, 1f),    // violeta
        new Color(0f, 1f, 0.5f),    // verde claro
        new Color(1f, 0f, 0.5f)     // rosa
    };

    private void OnDrawGizmos()
    {
        Camera[] cameras = Camera.allCameras;
        // Rebuilt on every draw from cameras currently present, so colors of removed cameras
        // become available again; those of present cameras are claimed before any new camera
        // picks one.
        _usedColors.Clear();
        foreach (Camera cam in cameras)
        {
            if (cam != null && _cameraColors.TryGetValue(cam, out Color owned)) _usedColors.Add(owned);
        }

        foreach (Camera cam in cameras)
        {
            if (cam == null) continue;

            // Asigna color único si aún no tiene uno
            if (!_cameraColors.ContainsKey(cam))
            {
                _cameraColors[cam] = GetUniqueColor();
            }

            // Marks the color as taken at once, so a second new camera in this same pass gets the
            // next palette color instead of the same one.
            _usedColors.Add(_cameraColors[cam]);
            Gizmos.color = _cameraColors[cam];

            DrawFrustum(cam);
        }
    }

    private Color GetUniqueColor()
    {
        foreach (Color color in _palette)
        {
            if (!_usedColors.Contains(color))
                return color;
        }

        // Si se acaban, devolver blanco
        return Color.white;
    }

    private void DrawFrustum(Camera cam)
    {
        Transform t = cam.transform;

        Vector3[] nearCorners = new Vector3[4];
        Vector3[] farCorners = new Vector3[4];

        // Corners come back in the camera's local space, for the full viewport at the given clip
        // distance.
        cam.CalculateFrustumCorners(new Rect(0, 0, 1, 1), cam.nearClipPlane, Camera.MonoOrStereoscopicEye.Mono, nearCorners);
        cam.CalculateFrustumCorners(new Rect(0, 0, 1, 1), cam.farClipPlane, Camera.MonoOrStereoscopicEye.Mono, farCorners);

        // Converts all eight corners to world space, since Gizmos.matrix is left unchanged here.
        for (int i = 0; i < 4; i++)
        {
            nearCorners[i] = t.TransformPoint(nearCorners[i]);
            farCorners[i] = t.TransformPoint(farCorners[i]);
        }

        DrawFrustumLines(nearCorners, farCorners);
    }

    /// <summary>
    /// Twelve lines: the near rectangle, the far rectangle, and four edges joining matching
    /// corners.
    /// </summary>
    private void DrawFrustumLines(Vector3[] nearCorners, Vector3[] farCorners)
    {
        Gizmos.DrawLine(nearCorners[0], nearCorners[1]);
        Gizmos.DrawLine(nearCorners[1], nearCorners[2]);
        Gizmos.DrawLine(nearCorners[2], nearCorners[3]);
        Gizmos.DrawLine(nearCorners[3], nearCorners[0]);

        Gizmos.DrawLine(farCorners[0], farCorners[1]);
        Gizmos.DrawLine(farCorners[1], farCorners[2]);
        Gizmos.DrawLine(farCorners[2], farCorners[3]);
        Gizmos.DrawLine(farCorners[3], farCorners[0]);

        for (int i = 0; i < 4; i++)
        {
            Gizmos.DrawLine(nearCorners[i], farCorners[i]);
        }
    }
}
