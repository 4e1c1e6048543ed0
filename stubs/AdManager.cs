// Stand-in for the ad service (AdManager): it shows no ad, says so on the output, and quits when
// asked to show one before quitting.
using UnityEngine;

public class AdManager
{
	public static readonly AdManager Instance = new AdManager ();

	public void ShowVideoSkippableOrFull () => Host.Log ("no ad shown");

	public void ShowAdBeforeQuit ()
	{
		Host.Log ("no ad shown");
		Application.Quit ();
	}
}
