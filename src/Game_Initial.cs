/*
 * Global holds shared static references and flags. On startup, GameInitial sets the player window
 * to 1024 by 768, not full screen.
 */
using UnityEngine;

public class Global{
	public static GameObject touch=null;
	public static GameObject camera=null;
	public static GameObject es=null;
	public static bool		rome=true;
	public static int		within_line=0;
}

public class GameInitial{
	
	[RuntimeInitializeOnLoadMethod]
		static void OnRuntimeMethodLoad() {
		Screen.SetResolution( 1024, 768, false );
	}
}
