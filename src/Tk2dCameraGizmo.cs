/*
 * Draws a green wire box in the editor that outlines the tk2d camera's native resolution and its
 * clip depth.
 */
using UnityEngine;

[RequireComponent(typeof (tk2dCamera))]
public class Tk2dCameraGizmo : MonoBehaviour {
    private void OnDrawGizmos() {
        tk2dCamera cam = tk2dCamera.Instance;

        Vector3 origin = Vector3.zero;
        // Centers the box in depth midway between the near and far clip planes.
        origin.z = (camera.farClipPlane + camera.nearClipPlane) * 0.5f;
        // With a bottom-left origin the view's center sits half a resolution up and to the right.
        if (cam.CameraSettings.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.BottomLeft) {
            origin.x = cam.nativeResolutionWidth / 2f;
            origin.y = cam.nativeResolutionHeight / 2f;
        }
        origin += transform.position;

        Vector3 scale = new Vector3(cam.nativeResolutionWidth, cam.nativeResolutionHeight,
            camera.farClipPlane - camera.nearClipPlane);

        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(origin, scale);
    }
}
