using UnityEngine;
using DG.Tweening;

public class GUITweenManager : MonoBehaviour {

	/// <summary>
	/// Assigned in the Inspector; Start and Update leave these transforms untouched.
	/// </summary>
	[Header("Main menu")]
	public Transform playButton;
	public Transform playIcon;
	public Transform imageBlock1;
	public Transform imageBlock2;
	public Transform imageBlock3;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}	
}
