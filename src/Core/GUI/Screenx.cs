using UnityEngine;

// The game is laid out on a 1024x768 design screen (ScreenxSettings). The screen is not letterboxed: cameras are
// forced to the design aspect and the GUI is stretched to the actual screen size.
public static class Screenx
{
	private static readonly ScreenxSettings s_settings = new ScreenxSettings();

	public static Rect NormalScreen
	{
		get { return s_settings.NormalScreen; }
	}

	public static Rect NormalWorld
	{
		get { return s_settings.NormalWorld; }
	}

	public static bool ScreenLetterboxed
	{
		get { return s_settings.ScreenLetterboxed; }
	}

	public static float NormalAspect
	{
		get { return NormalScreen.width / NormalScreen.height; }
	}

	public static Vector2 ResolutionRatio
	{
		get { return new Vector2(Screen.width / NormalScreen.width, Screen.height / NormalScreen.height); }
	}

	public static Matrix4x4 AdjustedMatrix
	{
		get
		{
			Vector2 ratio = ResolutionRatio;
			return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(ratio.x, ratio.y, 1.0f));
		}
	}

	// GUI laid out in design coordinates for the anchor at rest (at the world origin, unscaled) follows the
	// anchor's position and scale as the main camera shows it.
	public static Matrix4x4 LocalAdjustedMatrix(Transform anchor)
	{
		Vector2 origin, scale;
		AnchorFrame(anchor, out origin, out scale);
		return Matrix4x4.TRS(new Vector3(origin.x, origin.y, 0.0f), Quaternion.identity, new Vector3(scale.x, scale.y, 1.0f));
	}

	// The actual screen in the anchor's GUI coordinates, for a group that clips to the screen.
	public static Rect GroupRect(Transform anchor)
	{
		Vector2 origin, scale;
		AnchorFrame(anchor, out origin, out scale);
		return new Rect(-origin.x / scale.x, -origin.y / scale.y, Screen.width / scale.x, Screen.height / scale.y);
	}

	// A rect in the anchor's GUI coordinates, made relative to its GroupRect.
	public static Rect AdjustedRect(Transform anchor, Rect rect)
	{
		Rect group = GroupRect(anchor);
		return new Rect(rect.x - group.x, rect.y - group.y, rect.width, rect.height);
	}

	// Where the anchor's design screen lands on the actual screen, in GUI pixels: its top-left corner and size ratio.
	private static void AnchorFrame(Transform anchor, out Vector2 origin, out Vector2 scale)
	{
		origin = AnchoredPoint(anchor, 0.0f, 0.0f);
		Vector2 corner = AnchoredPoint(anchor, NormalScreen.width, NormalScreen.height);
		scale = new Vector2((corner.x - origin.x) / NormalScreen.width, (corner.y - origin.y) / NormalScreen.height);
	}

	private static Vector2 AnchoredPoint(Transform anchor, float x, float y)
	{
		Rect world = NormalWorld;
		Vector3 local = new Vector3(world.x + x, world.yMax - y, 0.0f);
		Vector3 point = anchor.position + Vector3.Scale(anchor.lossyScale, local);
		Camera camera = Camera.main;
		if (camera == null)
		{
			return new Vector2((point.x - world.x) * ResolutionRatio.x, (world.yMax - point.y) * ResolutionRatio.y);
		}
		Vector3 screenPoint = camera.WorldToScreenPoint(point);
		return new Vector2(screenPoint.x, Screen.height - screenPoint.y);
	}
}
