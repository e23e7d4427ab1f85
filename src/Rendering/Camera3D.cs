using UnityEngine;

/// <summary>
/// Allows a 3D camera to align with the cursor.
/// </summary>
[AddComponentMenu("Rendering/3D Camera")]
public class Camera3D : MonoBehaviour {
    /// <summary>
    /// The camera component attached to this GameObject.
    /// </summary>
    /// <remarks>
    /// We simply keep a reference to this component to speed up property access, since Component.camera internally
    /// calls GetComponent() and forces a deep lookup, even if you don't assign the result to a variable. Like here.
    /// Which is dumb, because this is a utility script that magically makes a camera change its aspect ratio when
    /// zoomed up into 4:3 space.
    /// </remarks>
    protected Camera camera3D;

    protected void Awake(){
        // Save a reference off to avoid GetComponent() slowdowns
        camera3D = camera;
    }

    // Update is called once per frame
    protected void LateUpdate () {
        // Ignore if zoomed down
        if (!Screenx.ScreenLetterboxed) {
            // Set our aspect based on the current extents of the zoomed up screen
            Rect screenRect = Screenx.NormalScreen;
			Rect c3drect = camera.rect;
			camera3D.aspect = (screenRect.width * c3drect.width) / (screenRect.height * c3drect.height);
        }
    }
}
