using UnityEngine;
//Magical GUIManager, contains static info about GUI state...

public static class GameGUIManager
{
	private static bool sInteractive = true;
	private static bool sVisible = true;
	
	public static bool Visible 
	{
		get { return sVisible; }
		set
		{
			sVisible = value;
			if (!value) { Interactive = false; }
		}
	}
	
	public static bool Interactive 
	{
		get
		{
			return sInteractive;
		}
		set 
		{ 
			sInteractive = value;
			if (value) { Visible = true; }
		}
	}
		
		
	public static void Reset()
	{
		// Called at the beginning of the game, resets to default values
		sInteractive = true;
		sVisible = true;
	}
}
