/*
 * Keeps a fixed list of ten loading-screen hint texts and returns one of them, either chosen at
 * random or picked by its position in the list.
 */
using UnityEngine;

/// <summary>
/// Hints shown on the loading screen. getHint(-1) picks one at random; any other index returns
/// that hint.
/// </summary>
public class HintsList {
	private static string[] hints = new string[]{
		"Tap the Attack button to punch crates open and collect the notes inside.",
		"Jump on a crate to break it and bounce off it.",
		"Break a checkpoint crate: when you die, you start again from there.",
		"Dead crates are deadly: don't touch them!",
		"With a Pedal-Up, hold the Jump and Attack buttons together for 2 seconds to aim your dynamite.",
		"Punch a treasure chest while you stand on the ground to open it.",
		"In Vinyl mode you play a level against the clock: a Bronze time wins the Vinyl.",
		"Yellow, blue and red clocks are worth 1, 2 and 3 seconds in Vinyl mode.",
		"Spend your notes in the shop to unlock new moves and modes.",
		"Complete the other levels of a world before you fight its boss."
	};

	public static string getHint(int index){
		if(index == -1){
			// The int overload of Random.Range never returns its upper bound, so the pick runs
			// from 0 to hints.Length - 1, which is 0 to 9 for the ten hints.
			index = Random.Range(0, hints.Length);
		}
		// Any index other than -1 is used as given, so -2, or 10 and above, throws
		// IndexOutOfRangeException.
		return hints[index];
	}
}
