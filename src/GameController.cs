/*
 * Runs a round: two spawn points release regular enemies on separate random timers until the
 * level's quota is spent, while bosses come on a slower timer. Enemies report kills through
 * EnemyTextUpdate, which counts down the remaining total and opens the win menu at zero. The base
 * calls LoseMenuEnabled and DisableAllEnemies on defeat. The win button saves the collected
 * experience, and a rewarded video can double it after a connectivity check.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using System;
using System.Net;
using System.IO;

public class GameController : MonoBehaviour {

	public CanvasController canvasTroller;

	public AudioSource audioTheme;
	public AudioClip[] audiofxs;

	public GameObject internetText;
	public GameObject rewBtn;
	public GameObject[] enemies;

	public Transform RUSpawn;
	public Transform LDSpawn;

	public PlayerController playerTroller;

	/// <summary>
	/// Counts the regular enemies still to spawn, while maxEnemyCount counts the regular enemies
	/// still to kill.
	/// </summary>
	public int currEnemyCount;
	public int maxEnemyCount;
	public float ruSpawnDelay;
	public float ldSpawnDelay;
	public float bossSpawnDelay;

	public float bossCountPerLevel;
	private float currBoss;

	public Text maxEnemyText;
	public Text currEnemyText;

	public List<GameObject> rlyEnemies;

	public Animator menuAnim;
	public Canvas mainCanvas;
	public Canvas menuCanvas;
	public int enemyDestroy;
	public int expCollected;
	public Text enemyDestroyText;
	public Text expCollectedText;
	public int playerLevel;

	// Use this for initialization
	void Start () {

		audioTheme = GetComponent<AudioSource> ();
		if(UnityEngine.Random.Range(0,2) > 0)
			audioTheme.clip = audiofxs[0];
		else audioTheme.clip = audiofxs[1];
		audioTheme.Play ();

		playerLevel = playerTroller.playerLevel;
		
		// The int overload of Random.Range excludes its max, so these delays are whole seconds
		// from 1 to 9.
		ruSpawnDelay = UnityEngine.Random.Range (1, 10);
		ldSpawnDelay = UnityEngine.Random.Range (1, 10);
		bossSpawnDelay = UnityEngine.Random.Range (15, 25);

		maxEnemyCount = playerTroller.playerLevel + 5;

		// Bosses per round: none below level 5, then one more per five levels, up to 4 from level
		// 20. Level 12 gives 17 regular enemies plus 2 bosses, shown as 19.
		if(playerLevel < 20){
			if(playerLevel < 15){
				if(playerLevel < 10){
					if(playerLevel < 5){
					bossCountPerLevel = 0;
					}else bossCountPerLevel = 1;
				} else bossCountPerLevel = 2;
			} else bossCountPerLevel = 3;
		} else bossCountPerLevel = 4;

		currBoss = bossCountPerLevel;

		currEnemyCount = maxEnemyCount;

		maxEnemyText.text = string.Empty + (maxEnemyCount + bossCountPerLevel);
		currEnemyText.text = string.Empty + (maxEnemyCount + bossCountPerLevel);
	}
	
	// Update is called once per frame
	void Update () {

		if (currEnemyCount > 0) {
				ruSpawnDelay -= Time.deltaTime;
				if (ruSpawnDelay < 0) {
					// With Length-1 as the exclusive max, indices run 0 to Length-2; with three
					// prefabs that is 0 or 1, and index 2 spawns only through the boss timer.
					Instantiate (enemies [UnityEngine.Random.Range(0,enemies.Length-1)], RUSpawn.position, RUSpawn.rotation);
						ruSpawnDelay = UnityEngine.Random.Range (1, 7);
			
					currEnemyCount--;
				}
			ldSpawnDelay -= Time.deltaTime;
			if (ldSpawnDelay < 0) {
				Instantiate(enemies[UnityEngine.Random.Range(0,enemies.Length-1)], LDSpawn.position, LDSpawn.rotation);
				
				ldSpawnDelay = UnityEngine.Random.Range (1, 7);

				currEnemyCount--;
			}
		}

		if (currBoss > 0) {
			bossSpawnDelay -= Time.deltaTime;
			if (bossSpawnDelay < 0) {
				if (UnityEngine.Random.Range (0, 2) > 0) {
					Instantiate (enemies[2], RUSpawn.position, RUSpawn.rotation);
					currBoss--;
				} else {
					Instantiate (enemies[2], LDSpawn.position, LDSpawn.rotation);
					currBoss--;
				}
				

				bossSpawnDelay = UnityEngine.Random.Range (15, 25);
			}
		}
	}

	public void DisableAllEnemies(){
		
		// Only enemies still alive are in the list, since each one removes itself on death.
		for (int i = 0; i<rlyEnemies.Count; i++) {
			rlyEnemies[i].GetComponent<EnemyAI>().anim.SetBool("Run",false);
			rlyEnemies[i].GetComponent<EnemyAI>().enabled = false;
			rlyEnemies[i].GetComponent<NavMeshAgent>().enabled = false;
		}
	}

	public void EnemyTextUpdate(){
		enemyDestroyText.text = enemyDestroy.ToString ();
		expCollectedText.text = expCollected.ToString ();

		maxEnemyCount--;
		currEnemyText.text = "" + (maxEnemyCount + bossCountPerLevel);

		// Each kill lowers this by one, so the menu opens on the final kill of the round, bosses
		// included.
		if (maxEnemyCount + bossCountPerLevel <= 0) {

			audioTheme.Stop();
			audioTheme.PlayOneShot(audiofxs[2]);

			playerTroller.anim.SetBool("Moo",true);

			mainCanvas.enabled = false;
			menuCanvas.enabled = true;
			menuAnim.SetTrigger ("Win");
		}
	}

	public void LoseMenuEnabled(){

		audioTheme.Stop();
		audioTheme.PlayOneShot(audiofxs[3]);

		mainCanvas.enabled = false;
		menuCanvas.enabled = true;
		menuAnim.SetTrigger ("Lose");
	}

	public void OnWinButton(){

		canvasTroller.audioBtn.PlayOneShot (canvasTroller.buttonFx);

		PlayerPrefs.SetInt ("ExpLvl", expCollected);
		Application.LoadLevel (0);
	}

	public void OnRewarded(){
				canvasTroller.audioBtn.PlayOneShot (canvasTroller.buttonFx);
				string html = GetHtmlFromUri ("http://google.com");
				// An empty reply means the request threw or returned a non-2xx status; a reply
				// without the marker string is also treated as no connection.
				if (html == string.Empty) {
						internetText.SetActive (true);
				Debug.Log("No connection");
				} else if (!html.Contains ("schema.org/WebPage")) {
						internetText.SetActive (true);
				Debug.Log ("?");
				} else {
						// The ad shows only if it is ready; otherwise nothing happens and no
						// message appears.
						if (Advertisement.IsReady ("rewardedVideo")) {
								var options = new ShowOptions { resultCallback = HandleShowResult };
								Advertisement.Show ("rewardedVideo", options);
						}
				}
	}

	private void HandleShowResult (ShowResult result){
		switch (result) {
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");
			// Only a finished video pays out: 340 experience, for example, doubles to 680 and the
			// button is hidden.
			expCollected = expCollected * 2;
			rewBtn.SetActive (false);
			internetText.SetActive (false);
			expCollectedText.text = expCollected.ToString ();
			break;
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}

	public string GetHtmlFromUri(string resource){
				string html = string.Empty;
				// GetResponse blocks, so the frame waits until the reply arrives or the request
				// throws; any exception yields an empty string.
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create (resource);
				try {
						using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse ()) {
								bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
								if (isSuccess) {
										using (StreamReader reader = new StreamReader (resp.GetResponseStream ())) {
												//We are limiting the array to 80 so we don't have
												//to parse the entire html document feel free to 
												//adjust (probably stay under 300)
												char[] cs = new char[80];
												// Read may return fewer than 80 characters; unfilled
												// slots stay '\0' and are still appended, so a
												// successful result is always 80 characters long.
												reader.Read (cs, 0, cs.Length);
												foreach (char ch in cs) {
														html += ch;
												}
										}
								}
						}
				} catch {
						return "";
				}
				return html;
		}
}
