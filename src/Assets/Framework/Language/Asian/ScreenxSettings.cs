using UnityEngine;

/// <summary>
/// Define screenx configuration values. Some logic may be specific to a particular instantiation of screenx, 
/// so this class provides the meeting point for settings that may differ depending on the project. The settings 
/// stored in this class need to be set up properly for things like ChineseText and similar libraries to work.
/// </summary>
public class ScreenxSettings 
{
	/// <summary>
	/// Returns the rectangle that defines normal screen coordinates.
	/// -In screen space, x and y are normally 0 at bottom-left corner to 1024 at the top-right corner
	///   (if 1024 is the width and height of the sceen)
	/// -If you change this definition, you may need to make changes to functions such as Screenx::Screen...,
	///   or code that relies on a particular definition of screen space (import and import the code, and stub
	///   methods as needed to avoid immediate problems).
	/// -Can be overridden to reflect screenx coordinates being represented differently. 
	///    e.g. x = [-1 to 1] for an orthographic camera with size = 1
	/// </summary>
	virtual public Rect NormalScreen {
		get { return new Rect( 0.0f, 0.0f, 1024.0f, 768.0f ); }
	}
	
	/// <summary>
	/// Returns the rectangle that defines what the normal screen coordinates are in world space.
	/// -In world space, x and y are normally -512 at bottom-left corner to 512 at the top-right corner
	///   (if 1024 is the width and height of the sceen)
	/// -If you change this definition, you may need to make changes to functions such as Screenx::Screen...,
	///   or code that relies on a particular definition of screen space (import and import the code, and stub
	///   methods as needed to avoid immediate problems).
	/// -Can be overriden to reflect screenx coordinates being represented differently. 
	///    e.g. x = [-1 to 1] for an orthographic camera with size = 1
	/// </summary>
	virtual public Rect NormalWorld {
		get { return new Rect( -512.0f, -384.0f, 1024.0f, 768.0f ); }
	}
	
	/// <summary>
	/// Specify how to tell if the program has entered letterboxed screen mode.
	/// Can be overridden ot reflect how a project records letterboxed vs. non-letterbox mode.
	/// </summary>
	virtual public bool ScreenLetterboxed {
		get { return false; }	
	}
}
