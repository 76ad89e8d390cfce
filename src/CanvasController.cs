/*
 * Holds the button handlers for the in-game UI. Pause swaps the main canvas for the menu canvas,
 * stops time and pauses the theme, and closing the pause reverses each step. The menu button
 * returns to scene 0.
 */
using UnityEngine;

public class CanvasController : MonoBehaviour {

	public AudioSource audioBtn;
	public AudioClip buttonFx;
	public GameController troller;
	public Canvas menuCanvas;
	public GameObject pauseLayer;

	private Canvas mainCanvas;

	// Use this for initialization
	void Start () {
		audioBtn = GetComponent<AudioSource> ();		
		mainCanvas = GetComponent<Canvas> ();
	}

	public void OnMenuButton(){
		audioBtn.PlayOneShot (buttonFx);
		PlayerPrefs.SetInt("Load",1);
		Application.LoadLevel (0);
		// Time.timeScale is global and survives scene loads, so without this line a paused game
		// would stay frozen.
		Time.timeScale = 1;
	}

	public void OnPauseButton(){
		audioBtn.PlayOneShot (buttonFx);
		Time.timeScale = 0;
		troller.audioTheme.Pause ();
		mainCanvas.enabled = false;
		menuCanvas.enabled = true;
		pauseLayer.SetActive (true);
	}

	public void OnClosePauseButton(){
		audioBtn.PlayOneShot (buttonFx);
		troller.audioTheme.Play ();
		menuCanvas.enabled = false;
		mainCanvas.enabled = true;
		pauseLayer.SetActive (false);
		Time.timeScale = 1;
	}
}
