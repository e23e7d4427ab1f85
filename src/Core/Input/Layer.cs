using UnityEngine;

// Layer scheme (see Zoomup): the main scene uses Default (clickable) and IgnoreRaycast; objects under a zoom-up
// root use ZoomupOpen/ZoomupClosed while it is open and ZoomupDormant/ZoomupDormantClosed while it is not.
// HybridInput only picks objects on Default (main camera) and ZoomupOpen (open zoom-up camera).
public static class Layer
{
	public const int Default = 0;
	public const int IgnoreRaycast = 2;
	public const int ZoomupOpen = 8;
	public const int ZoomupClosed = 9;
	public const int ZoomupDormant = 10;
	public const int ZoomupDormantClosed = 11;

	public static void SetLayerRecursive(GameObject root, int layer)
	{
		root.layer = layer;
		foreach (Transform child in root.transform)
		{
			SetLayerRecursive(child.gameObject, layer);
		}
	}

	// Clickable layer for the object's context.
	public static int GetDefault(GameObject obj)
	{
		switch (obj.layer)
		{
		case ZoomupOpen:
		case ZoomupClosed:
			return ZoomupOpen;
		case ZoomupDormant:
		case ZoomupDormantClosed:
			return ZoomupDormant;
		default:
			return Default;
		}
	}

	// Non-clickable layer for the object's context.
	public static int GetIgnore(GameObject obj)
	{
		switch (obj.layer)
		{
		case ZoomupOpen:
		case ZoomupClosed:
			return ZoomupClosed;
		case ZoomupDormant:
		case ZoomupDormantClosed:
			return ZoomupDormantClosed;
		default:
			return IgnoreRaycast;
		}
	}

	// True when the object belongs to the context the player is interacting with: a zoom-up that is opening or
	// open (its objects are on ZoomupOpen/ZoomupClosed before Zoomup.Current is set), or the main scene when no
	// zoom-up is open.
	public static bool IsActiveLayer(GameObject obj)
	{
		int layer = obj.layer;
		if (layer == ZoomupOpen || layer == ZoomupClosed)
		{
			return true;
		}
		return Zoomup.Current == null && (layer < ZoomupOpen || layer > ZoomupDormantClosed);
	}

	public static bool IsInputLayer(GameObject obj)
	{
		return IsInputLayer(obj.layer);
	}

	public static bool IsInputLayer(int layer)
	{
		return layer == Default || layer == ZoomupOpen;
	}
}
