/*
 * Drives one enemy with a NavMeshAgent; its stats scale with the player level and enemyType picks
 * its plan. Type 0 walks to a random smith and arms itself on a WeaponUp trigger. Type 1 chases
 * the player, throws an axe when a forward ray finds them, then rearms at the nearer smith. Type 2
 * heads for the base with five times the health and double the damage. The Attack coroutine turns
 * the agent off while striking, and Update steers only while the agent is on. Each enemy joins the
 * game controller's rlyEnemies list and leaves it, adding to the kill and experience counts, when
 * TakeDmg brings it to zero.
 */
using UnityEngine;
using System.Collections;

public class EnemyAI : MonoBehaviour {

	AudioSource audio;
	public AudioClip[] enemyFx;

	public int enemyType; // 0- default, 1 - akhim, 2 - boss

	Transform canvas;
	BaseController baseTroller;
	NavMeshAgent agent;
	NavMeshObstacle obstacle;
	public Animator anim;
	GameController gameTroller;
	public Animator iceCubeAnim;

	int playerLevel;

	Transform baseTarget;
	Transform lUSmith;
	Transform RDSmith;
	Transform playerTarget;

	bool die;
	bool weaponUp;
	bool targetBase;
	bool targetPlayer;
	/// <summary>
	/// This is set during a melee attack on the player so Update starts only one Attack coroutine;
	/// it is cleared two seconds later.
	/// </summary>
	bool attack;
	bool freezing;
	bool tremoring;

	public float speed;
	public float currHealth;
	public float maxHealth;
	public float attackSpeed;
	public float dmg;

	public GameObject flyingAxePrefab;
	public GameObject weapon;
	public GameObject poof;
	public GameObject popup;
	public GameObject iceCube;


	// Use this for initialization
	void Start () {

		audio = GetComponent<AudioSource> ();

		agent = GetComponent<NavMeshAgent> ();
		anim = GetComponent<Animator> ();
		obstacle = GetComponent<NavMeshObstacle> ();

		playerTarget = GameObject.FindGameObjectWithTag ("myPlayer").transform;
		baseTarget = GameObject.FindGameObjectWithTag ("Base").GetComponent<Transform> ();
		lUSmith = GameObject.FindGameObjectWithTag ("LUSmith").GetComponent<Transform> ();
		RDSmith = GameObject.FindGameObjectWithTag ("RDSmith").GetComponent<Transform> ();
		canvas = GameObject.FindGameObjectWithTag ("Canvas").GetComponent<Transform> ();
		baseTroller = GameObject.FindGameObjectWithTag ("Base").GetComponent<BaseController> ();
		gameTroller = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();

		playerLevel = gameTroller.playerLevel;

		// At level 12 this gives 14 health and damage 3, or 70 health and damage 6 for a boss.
		maxHealth = playerLevel+2;

		// Damage tiers: levels up to 4 give 1, levels 5-9 give 2, 10-14 give 3, 15-19 give 4, and
		// 20 and above give 5.
		if (playerLevel > 4) {
			if(playerLevel > 9){
				if(playerLevel > 14){
					if(playerLevel > 19){
						dmg = 5;
					}else dmg = 4;
				}else dmg = 3;
			}else dmg = 2;
		} else
			dmg = 1;

		if (enemyType == 0) {

			if(Random.Range(0,2)>0){
			if(agent.SetDestination (lUSmith.position)){}
			}else{
			if(agent.SetDestination (RDSmith.position)){}
			}

		} else if(enemyType == 1)
		{
			weaponUp = true;
				weapon.SetActive(true);
			if (agent.SetDestination (playerTarget.position)) {
			}
		}else if(enemyType == 2)
		{
			weaponUp = true;
			targetBase = true;
				agent.SetDestination(baseTarget.position);
			maxHealth = maxHealth * 5;
			dmg = dmg * 2;
			if(PlayerPrefs.GetInt("TrueSight") > 0)
				GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraFollow>().FollowBossTarget(gameObject.transform);
				}

		currHealth = maxHealth;

		anim.SetBool ("Run", true);

		// This lets GameController freeze every live enemy when the base falls.
		gameTroller.rlyEnemies.Add (gameObject);

	}
	
	// Update is called once per frame
	void Update () {

		// The agent is off only while an Attack coroutine runs, and then the enemy just turns
		// toward the player below.
		if (agent.enabled) {
			if(weaponUp){
				if(enemyType == 1){
					if(!targetBase){
					agent.SetDestination (playerTarget.position);
					RaycastHit hit;
					// Type 1 throws only within 6.5 units of path distance, and only if a ray cast
					// from half height hits the player first.
					if(agent.remainingDistance <= 6.5){
					if(Physics.Raycast(transform.position + Vector3.up/2, transform.forward, out hit)){

						if(hit.collider.CompareTag("myPlayer")){
							StartCoroutine (Attack(attackSpeed));
						}
					}
					}
					}
				}
					else{

			// Once types 0 and 2 are armed, a player within 6 units draws them off while they are
			// more than 10 units from the base; closer to the base they ignore the player.
			if (Vector3.Distance (transform.position, baseTarget.position) > 10) {

					if(Vector3.Distance (transform.position, playerTarget.position) < 6){

			
						agent.SetDestination (playerTarget.position);

						targetBase = false;
						targetPlayer = true;

						if (Vector3.Distance (transform.position, playerTarget.position) < 2) {
							if (!attack) {
										// Bosses stop and strike at 2 units and others at 1; when
										// the player is beyond 2 units, the stopping distance
										// drops back to 0.5.
										if(enemyType > 1){
									
											agent.stoppingDistance = 2f;
											if(agent.remainingDistance <= 2f)
											{
									StartCoroutine (Attack (attackSpeed));
									attack = true;
											}
										}else{
											agent.stoppingDistance = 1f;
											if(agent.remainingDistance <= 1f)
											{
									StartCoroutine (Attack (attackSpeed));
									attack = true;
											}
										}

							}
						} else	agent.stoppingDistance = 0.5f;

				}else {
					agent.SetDestination (baseTarget.position);
					targetBase = true;
					targetPlayer = false;
				}

			} else {
					targetBase = true;
					targetPlayer = false;
					agent.SetDestination (baseTarget.position);
				}
				}
			}

		}else if(!freezing){
			if (targetPlayer) {
				Quaternion rotation = Quaternion.LookRotation (playerTarget.position - transform.position);
				transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * 20);
			}
		}
	}

	public void FreezDmg(){

		if (enemyType != 2) {
			freezing = true;
			// Zero animator and agent speed freeze the enemy in place until FreezDelay restores
			// them to 1 and to the speed field; bosses (type 2) are immune.
			anim.speed = 0;	
			agent.speed = 0;
			iceCube.SetActive(true);
			iceCubeAnim.SetTrigger("Freez");
				
		}
	}

	public void FreezDelay(){
		freezing = false;
		anim.speed = 1;	
		agent.speed = speed;
		iceCube.SetActive(false);
	}

	public void TakeDmg(float dmg){
		// A dead enemy stays until the frame ends; a second blow in that frame must not kill it again.
		if (die) return;
		currHealth -= dmg;

		if (currHealth <= 0) {
			die = true;
			currHealth = 0;
			Instantiate(poof, transform.position, transform.rotation);
			gameTroller.enemyDestroy++;
			// The cast applies before the multiply, so 14 max health yields 140 experience.
			gameTroller.expCollected += (int)maxHealth*10;
			gameTroller.rlyEnemies.Remove(gameObject);
			gameTroller.EnemyTextUpdate();
			Destroy (gameObject);
		} else {
			audio.PlayOneShot(enemyFx[Random.Range(0,enemyFx.Length)]);
		}

		GameObject popupClone = Instantiate (popup);
		popupClone.transform.SetParent (canvas);
		// The popup is built even on a killing blow, and then it shows the health clamped to 0.
		popupClone.transform.localPosition = Vector3.zero + Vector3.up*50;
		popupClone.GetComponent<Popup> ().target = transform.position;

		popupClone.transform.GetChild (0).GetComponent<UnityEngine.UI.Text> ().text = "-" + dmg + "(" + currHealth + ")";
	}
		
	void OnTriggerEnter(Collider other){
		if (other.gameObject.CompareTag ("WeaponUp")) {
			StartCoroutine (WeaponUp ());
		}
		if (other.gameObject.CompareTag ("Base")) {
			// Reaching the base while bound for it starts the repeating attack loop there.
			if(targetBase){
				
			anim.SetBool("Run",false);
			StartCoroutine(Attack (attackSpeed));
			}
		}
	}

	/// <summary>
	/// Applies one hit. Type 1 throws an axe at the player, or strikes the base directly when bound
	/// for it. Other types hit the player if a 2-unit ray from the body finds them, or strike the
	/// base when bound for it.
	/// </summary>
	void Attack(){
		if (enemyType == 1) {
			if(!targetBase){
			weapon.SetActive(false);	
			GameObject axe = Instantiate(flyingAxePrefab, transform.position + Vector3.up/2, transform.rotation);
			axe.GetComponent<Rigidbody>().AddForce(transform.forward*400);
			axe.GetComponent<FlyingAxe>().dmg = dmg;
			} else baseTroller.TakeDmg (dmg, this);
		} else {
			if(!targetBase){
				RaycastHit hit;
				if(Physics.Raycast(transform.position, transform.forward, out hit, 2f)){

					if(hit.collider.CompareTag("myPlayer")){
				hit.collider.GetComponent<PlayerController>().TakeDmg(dmg);
					}
				}
			} else baseTroller.TakeDmg (dmg, this);
		}
		anim.ResetTrigger ("Attack");
	}

	IEnumerator Attack(float speed){
		agent.enabled = false;

		if(targetBase){
			// The obstacle lets other agents path around an enemy that is parked at the base.
			obstacle.enabled = true;
		}

		anim.SetTrigger ("Attack");
		anim.SetBool ("Run", false);

		if (enemyType != 1) {
			// Against the base, the coroutine restarts itself every speed seconds until the base
			// reports lose, and the agent stays off for good.
			if (targetBase) {
				if (!baseTroller.lose) {
					yield return new WaitForSeconds (speed);
					StartCoroutine (Attack (attackSpeed));
				}
			} else {
				yield return new WaitForSeconds (2f);
				attack = false;
				if (Vector3.Distance (transform.position, playerTarget.position) > 2) {
					anim.SetBool ("Run", true);
				}
				agent.enabled = true;
			}
		} else {
					if (!targetBase) {
						weaponUp = false;
					
						yield return new WaitForSeconds (2f);

						anim.SetBool ("Run", true);
						agent.enabled = true;
					
					// After a throw, the type 1 enemy walks to whichever smith is nearer to rearm.
					if(Vector3.Distance(transform.position,lUSmith.position) < Vector3.Distance(transform.position,RDSmith.position)){
					agent.SetDestination(lUSmith.position);
					}else agent.SetDestination(RDSmith.position);

				} else {
						if (!baseTroller.lose) {
							yield return new WaitForSeconds (speed);

							StartCoroutine (Attack (attackSpeed));
						}
					}

		}
	}
	
	IEnumerator WeaponUp(){
		yield return new WaitForSeconds (0.5f);

		weapon.SetActive (true);
		// Once armed, with the player 6 or more units away, the enemy heads for the base; weaponUp
		// then turns on Update's steering.
		if(Vector3.Distance (transform.position, playerTarget.position) >= 6){
			if(agent.enabled){
				agent.SetDestination(baseTarget.position);
				targetBase = true;
				}
			}
		weaponUp = true;
	}


	
}
