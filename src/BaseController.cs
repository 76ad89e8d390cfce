/*
 * Keeps the base's health, scaled from the saved player level, and shows it in a bar that follows
 * the base on screen while the player is near. Enemies call TakeDmg, which updates the bar's
 * colour and text and plays a hurt sound; with the TotemMight upgrade it may also strike the
 * attacker with lightning on a cooldown. At zero health it sets lose, pans the camera to the base,
 * freezes all enemies through the game controller and opens the lose menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BaseController : MonoBehaviour {

	private AudioSource audio;

	public AudioClip lightingFx;
	public AudioClip[] baseFxTakeDmg;

	public float maxHealth;
	public float currHealth;
	public Text hpText;
	public Transform canvas;
	public Transform player;
	public RectTransform popup;
	public Image healthBar;
	public GameObject BarGround;
	public GameController gameTroller;
	public LineRenderer lighting;
	public PlayerMoveController playerTroller;

	public GameObject lightingParticle;

	private bool lightingActive;
	private bool coldown;
	private float dmg;
	private int playerLevel;

	public GameObject baseBody;
	public GameObject dieClouds;

	public bool lose;
	private bool firstHit;
	private bool vibrate;

	// Use this for initialization
	void Start () {

		audio = GetComponent<AudioSource> ();

		playerLevel = PlayerPrefs.GetInt ("Level", 1);

		// This is integer math, so level 3 gives 3*20 + 30/2 = 75 health.
		maxHealth = playerLevel*20 + (playerLevel*10/2);
		currHealth = maxHealth;
		hpText.text = currHealth.ToString ();

		// This is the lightning damage, not the incoming damage parameter of TakeDmg; level 3
		// gives 8.
		dmg = 2 + 2 * playerLevel;

		if (PlayerPrefs.GetInt ("TotemMight") > 0) {
			lightingActive = true;
		}

	}
	
	// Update is called once per frame
	void Update () {

		if (Vector3.Distance (transform.position, player.position) < 10f) {
			BarGround.SetActive(true);
			// Anchors use viewport space, which runs 0..1 across the screen, so setting both
			// anchors to this point pins the popup over the base.
			popup.anchorMax = new Vector2(Camera.main.WorldToViewportPoint (transform.position).x,Camera.main.WorldToViewportPoint (transform.position).y);
			popup.anchorMin = new Vector2(Camera.main.WorldToViewportPoint (transform.position).x,Camera.main.WorldToViewportPoint (transform.position).y);
		} else {
			BarGround.SetActive(false);
		}

		if(currHealth <= 0){

			baseBody.transform.Translate(Vector3.down*Time.deltaTime*2f);
		}
	}

	IEnumerator VibrateDmg(){
		yield return new WaitForSeconds(3f);
		vibrate = false;
	}

	public void TakeDmg(float dmg, EnemyAI fromEnemy){
	
		currHealth -= dmg;
		healthBar.fillAmount = currHealth / maxHealth;
		hpText.text = currHealth.ToString ();

		if (Vector3.Distance (transform.position, player.position) > 10f && !vibrate) {
			StartCoroutine(VibrateDmg());
			vibrate = true;
		}

		// With 25 max health, 10 left is 40% and turns the bar yellow, while 5 left is 20% and
		// turns it red.
		if ((currHealth / maxHealth) * 100 <= 60 && (currHealth / maxHealth) * 100 > 25) {
			healthBar.color = Color.yellow;
			hpText.color = healthBar.color;
		}
		if ((currHealth / maxHealth) * 100 <= 25) {
			healthBar.color = Color.red;
			hpText.color = healthBar.color;
		}

		if (currHealth <= 0) {
			GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraFollow>().FollowBaseTarget(gameObject.transform);
			lose = true;
			dieClouds.SetActive(true);
			gameTroller.DisableAllEnemies();
			// Later hits still rerun the lines above, but the cloud timer and the lose menu start
			// only once.
			if(!firstHit){
				StartCoroutine(CloudsDestroy());
			gameTroller.LoseMenuEnabled();
			firstHit = true;
			}
		} else {
			audio.PlayOneShot(baseFxTakeDmg[Random.Range(0,baseFxTakeDmg.Length)]);
		}

		if (lightingActive) {
			if(!coldown){
					// Integer Range(0,4) returns 0 to 3, so a strike fires on one hit in four
					// while off cooldown.
					if(Random.Range(0,4) < 1){
					StartCoroutine(LightingAttack(fromEnemy));
					coldown = true;
				}
			}
		}
	}

	IEnumerator CloudsDestroy(){
		yield return new WaitForSeconds(2f);
		dieClouds.SetActive (false);
	}

	IEnumerator LightingAttack(EnemyAI enemy){

		lighting.enabled = true;
		lighting.SetPosition (0, enemy.transform.position);
		enemy.TakeDmg (dmg);
		audio.PlayOneShot (lightingFx);
		// Destroy on the enemy takes effect at the end of the frame, so its position is still
		// usable here even after a killing blow.
		Instantiate (lightingParticle, enemy.transform.position, Quaternion.identity);

		yield return new WaitForSeconds (0.2f);
		lighting.enabled = false;
		yield return new WaitForSeconds (3f);
		coldown = false;
	}
}
