// Stand-in for Control Freak's CFInput (touch controls), which can't be had here: it answers from the state
// that the example and the tests set. A press counts for one frame of the engine stand-in's loop.
using System.Collections.Generic;

public static class CFInput {
	public static Dictionary<string, float> axes = new Dictionary<string, float>();
	internal static HashSet<string> pressed = new HashSet<string>();

	public static void Press(string buttonName) { pressed.Add(buttonName); }
	public static bool GetButtonDown(string buttonName) { return pressed.Contains(buttonName); }
	public static float GetAxis(string axisName) { return axes.ContainsKey(axisName) ? axes[axisName] : 0; }
}
