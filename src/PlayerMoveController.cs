using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Movement, attacks, spell buttons and cooldowns for the player; reads purchases from PlayerPrefs
/// on start.
/// </summary>
public class PlayerMoveController : MonoBehaviour
{
    private AudioSource audio;
    public AudioClip[] playerFx;
    private static PlayerMoveController _inst;
    // переменные управления игроком
    public float speed;
    public bool attack;
    public float damage;
    private int level;
    /* переменные для спелов */
    public GameObject[] spellsButtons;
    public RectTransform[] spellsTransforms;
    public Image[] spellsCD;
    private bool frostyEnabled;
    public bool run, AOESpell, FreezSpell, tremoring;
    private float AoEDmg;
    public GameObject AOEEffect, FreezEffect, tremorTotem, runLineRender;
    private Vector3 movement;
    private Animator anim;
    private Rigidbody playerRigidbody;
    private PlayerController playerTroller;
    public GameObject bloodDrops;
    private bool vampiricTouch, critical, speedB, aoeB, freezB, totemB;
    
	public static PlayerMoveController Inst {get{ return _inst; }}
	
	void Awake () 
    {
		_inst = this;
        anim = GetComponent<Animator>();
        playerRigidbody = GetComponent<Rigidbody>();
        playerTroller = GetComponent<PlayerController>();
	}	
	
	void Start () 
    {
        audio = GetComponent<AudioSource>();
        anim.SetBool("Idle", true);
        level = playerTroller.playerLevel;
        // Area smash damage scales with level: level 3 gives 8.
        AoEDmg = 2 + level * 2;
        // если куплены вампирские когти - активируем
        if (PlayerPrefs.GetInt("VampireTouch") > 0)
        {
            vampiricTouch = true;
        }
        // если куплен длинный коготь - активируем
        if (PlayerPrefs.GetInt("LongClaw") > 0)
        {
            critical = true;
        }
        // купили pfrsty - активируем его, иначе деактивируем
        if (PlayerPrefs.GetInt("FrostyClub") > 0)
        {
            // Button 0 is the freeze spell; its presence decides which slot the other spell
            // buttons use.
            spellsButtons[0].SetActive(true);
            frostyEnabled = true;
        }
        else
        {
            spellsButtons[0].SetActive(false);
        }
        // купили totem - активируем его иначе деактивируем
        // иначе деактивируем
        if (PlayerPrefs.GetInt("TremorTotem") > 0)
        {
            // если есть frsty и totem , spell перемещаем кнопку на неактивную сторону
            if (frostyEnabled)  
            {
                // Totem and fast-run share slot 2 when freeze is owned, or slot 0 otherwise, so
                // owning both places them on the same spot.
                spellsButtons[1].GetComponent<RectTransform>().localPosition = spellsTransforms[2].localPosition;
                spellsCD[1].GetComponent<RectTransform>().localPosition = spellsTransforms[2].localPosition;
            }
            else                // иначе устанавлиаем его на фискированую
            {
                spellsButtons[1].GetComponent<RectTransform>().localPosition = spellsTransforms[0].localPosition;
                spellsCD[1].GetComponent<RectTransform>().localPosition = spellsTransforms[0].localPosition;
            }
            spellsButtons[1].SetActive(true);
        }
        else
        {
            spellsCD[1].enabled = false;
            spellsButtons[1].SetActive(false);
        }
        if (PlayerPrefs.GetInt("RapidHoof") > 0)
        {
            if (frostyEnabled)
            {
                spellsButtons[2].GetComponent<RectTransform>().localPosition = spellsTransforms[2].localPosition;
                spellsCD[2].GetComponent<RectTransform>().localPosition = spellsTransforms[2].localPosition;
            }
            else
            {
                spellsButtons[2].GetComponent<RectTransform>().localPosition = spellsTransforms[0].localPosition;
                spellsCD[2].GetComponent<RectTransform>().localPosition = spellsTransforms[0].localPosition;
            }
            spellsButtons[2].SetActive(true);
        }
        else
        {
            spellsCD[2].enabled = false;
            spellsButtons[2].SetActive(false);
        }
        if (PlayerPrefs.GetInt("Earthshake") > 0)
        {
            if (frostyEnabled)
            {
                // Earthshake only moves to slot 1 when freeze is owned; otherwise it keeps its
                // scene position.
                spellsButtons[3].GetComponent<RectTransform>().localPosition = spellsTransforms[1].localPosition;
                spellsCD[3].GetComponent<RectTransform>().localPosition = spellsTransforms[1].localPosition;
            }
            spellsButtons[3].SetActive(true);
        }
        else
        {
            spellsButtons[3].SetActive(false);
        }
	}

    void Update()
    {
        // проверяем был ли использован спел
        if (speedB)
        {
            spellsCD[2].enabled = true;
            // Each cooldown drains its overlay from 1 to 0; dividing by 12 makes this one last 12
            // seconds, and the others last 15, 6 and 20.
            spellsCD[2].fillAmount -= Time.deltaTime / 12;
            if (spellsCD[2].fillAmount <= 0)
            {
                spellsCD[2].enabled = false;
                // Reset to full here so the next cast starts a full cooldown.
                spellsCD[2].fillAmount = 1;
                speedB = false;
            }
        }
        if (aoeB)
        {
            spellsCD[3].enabled = true;
            spellsCD[3].fillAmount -= Time.deltaTime / 15;
            if (spellsCD[3].fillAmount <= 0)
            {
                spellsCD[3].enabled = false;
                spellsCD[3].fillAmount = 1;
                aoeB = false;
            }
        }
        if (freezB)
        {
            spellsCD[0].enabled = true;
            spellsCD[0].fillAmount -= Time.deltaTime / 6;
            if (spellsCD[0].fillAmount <= 0)
            {
                spellsCD[0].enabled = false;
                spellsCD[0].fillAmount = 1;
                freezB = false;
            }
        }
        if (totemB)
        {
            spellsCD[1].enabled = true;
            spellsCD[1].fillAmount -= Time.deltaTime / 20;
            if (spellsCD[1].fillAmount <= 0)
            {
                spellsCD[1].enabled = false;
                spellsCD[1].fillAmount = 1;
                totemB = false;
            }
        }
    }
    // ускорение PlayerMoveController
    public void FastSpeed()
    {
        audio.PlayOneShot(playerFx[3]);
        anim.SetTrigger("Moo");
        // Speed 6 lasts until dropFastSpeed restores 3 after ten seconds.
        speed = 6;
        runLineRender.SetActive(true);
        StartCoroutine(dropFastSpeed());
        speedB = true;
    }

    public void AOESmash()      // удар ближнего боя
    {
        // если не атакуем - создает эффекты и запускаем анимацию
        if (!attack)
        {
            // Spells share the attack flag, so none can start while another attack is playing.
            anim.SetInteger("AttackType", 0);
            anim.SetTrigger("Attack");
            attack = true;
            AOESpell = true;
            aoeB = true;
        }
    }

    public void FreezSmash()    // удар заморозки
    {
        // если не атакуем - создает эффекты и запускаем анимацию
        if (!attack)
        {
            anim.SetInteger("AttackType", 1);
            anim.SetTrigger("Attack");
            attack = true;
            FreezSpell = true;
            freezB = true;
        }
    }

    public void TotemBuild()    // тотем дрожания земли
    {
        // если не атакуем - создает эффекты и запускаем анимацию
        if (!attack)
        {
            anim.SetInteger("AttackType", 2);
            anim.SetTrigger("Attack");
            attack = true;
            tremoring = true;
            totemB = true;
        }       
	}

    void FixedUpdate()                                      // обновление движений игрока
    {
        float h = CrossPlatformInputManager.GetAxisRaw("Horizontal");
        float v = CrossPlatformInputManager.GetAxisRaw("Vertical");
        Move(h, v);
        AnimationUpdate();
    }

    void Move(float h, float v)                             // движение PlayerMoveController
    {
        if (!attack&&!playerTroller.die)                    // проверяем не атакуем ли мы и или мертвы
        {
            Vector3 mt = transform.forward;                 // если не то и не другое, записываем направление PlayerMoveController
            // Turn rate is the cross product of input and facing, scaled to 400 degrees per second
            // at full tilt.
            playerRigidbody.transform.Rotate(0,((h*mt.z-v*mt.x))*400*Time.deltaTime, 0); // изменяем вектор движения исходя из положения камеры
            if (h != 0 || v != 0)               // если управляемая ось не = 0 и игрок не получает урон, двигаем игрока
            {
                if (!playerTroller.damaged)
                {
                    // The player always moves along its facing, never straight along the stick
                    // direction.
                    movement.Set(transform.forward.x, transform.forward.y, transform.forward.z);
                    movement = movement.normalized*speed*Time.deltaTime;
                    playerRigidbody.MovePosition(transform.position+movement);
                    run = true;
                }
                else
                {
                    run = false;
                }
            }
            else
            {
                run = false;
            }
        }
    }

    void AnimationUpdate()                                  // обновление анимаций
    {
        // если двигаемся - запускаем анимацию бега, если нет - для бега false
        if (run)
        {
            anim.SetBool("Run", true);
        }
        else
        {
            anim.SetBool("Run", false);
        }
    }

    public void Attack()                                    // атака PlayerMoveController, звук и анимация
    {
        if (!attack)    // если не атакуем - проигрываем звук и запускаем анимацию
        {
            audio.PlayOneShot(playerFx[0]);
            // Range(1, 3) picks attack type 1 or 2 only.
            anim.SetInteger("AttackType", Random.Range(1, 3));
            anim.SetTrigger("Attack");
            attack = true;
        }
    }

    /// <summary>
    /// Applies the hit for the current attack, at most one spell flag per call, checked in order
    /// area, freeze, totem.
    /// </summary>
    public void GetDmg()                                    // контроль нанесения урона игроком
    {
        // Integer range: level 1 deals 2 or 3.
        damage = Random.Range(level + 1, level + 3);
        RaycastHit hit;
        // если спел был испольщован запускаем эффекты и урон каждого противника
        if (AOESpell)
        {
            GameObject effect = Instantiate(AOEEffect, transform.position+transform.forward*2, Quaternion.identity);
            effect.GetComponent<SpellDamage>().dmg = AoEDmg;
            audio.PlayOneShot(playerFx[1]);
            AOESpell = false;
        }
        else if (FreezSpell)
        {
            //если в направлении обзора при атаке находится противник - получает эффект заморозки перемещения
            if (Physics.Raycast(transform.position+Vector3.up/3, transform.forward, out hit, 2))
            {
                if (hit.collider.CompareTag("Enemy"))
                {
                    hit.collider.GetComponent<EnemyAI>().FreezDmg();
                    audio.PlayOneShot(playerFx[2]);
                    Instantiate(FreezEffect, hit.transform.position, Quaternion.identity);          
                }
            }
            FreezSpell = false;
        }
        else if (tremoring)             // если использован спел тотема
        {
            float radius = 3;
            Collider[] overlap = Physics.OverlapSphere(transform.position + transform.forward * 2, radius);
            List<GameObject> enemies = new List<GameObject>();
            foreach (Collider thisCollider in overlap) // проверяем кругом столько противников добавляем в массив
            {
                if (thisCollider.gameObject.CompareTag("Enemy"))
                {
                    enemies.Add(thisCollider.gameObject);
                }
            }
            if (enemies.Count == 0) // если противников нет - тотем устанавливается в конце атаки, эвент тотема наносит урон
            {
                // The totem spawns only when no enemy is within 3 units of the point 2 units
                // ahead.
                Instantiate(tremorTotem, transform.position + transform.forward*2, Quaternion.identity);
                audio.PlayOneShot(playerFx[4]);
            }
            else    // иначе игрок наносит урон противнику перед собой
            {
                if (Physics.Raycast(transform.position + Vector3.up / 3, transform.forward, out hit, 2))
                {
                    if (hit.collider.CompareTag("Enemy"))
                    {
                        if (critical)   // если активен длинный коготь, проверка на критический урон
                        {
                            // Range(0, 4) < 1 gives a one-in-four critical chance.
                            if (Random.Range(0, 4) < 1) // если сокращенные значения больше выпадения - наносим урон в x2
                            {
                                // Critical damage is 1 + 2*level, 3 at level 1.
                                hit.collider.GetComponent<EnemyAI>().TakeDmg((1 + level * 2));
                            }
                            else        // иначе - обычный урон
                            {
                                hit.collider.GetComponent<EnemyAI>().TakeDmg(damage);
                            }
                        }
                        else            // если критический урон не активен
                        {
                            hit.collider.GetComponent<EnemyAI>().TakeDmg(damage);
                        }
                        // если болезнь активна проверяем мертв ли враг
                        if (vampiricTouch && hit.collider.GetComponent<EnemyAI>().currHealth <= 0)
                        {
                            bloodDrops.SetActive(true); // активируем эффекты
                            // ирок получает очки здоровья, равные половине хп мертвого врага
                            playerTroller.currHealth += (int)(hit.collider.GetComponent<EnemyAI>().maxHealth / 2);
                            if (playerTroller.currHealth > playerTroller.maxHealth) // проверка если привышено макс хп игрока
                            {
                                playerTroller.currHealth = playerTroller.maxHealth;
                            }
                            // отрисовка хп игрока
                            playerTroller.hpBar.fillAmount = playerTroller.currHealth / playerTroller.maxHealth;
                            playerTroller.playerHpText.text = playerTroller.currHealth.ToString();
                        }
                    }
                }
            }
            tremoring = false;
        }
        else    // если спелы не активны - обычная атака
        {
            //если в направлении обзора при атаке находится противник - идет проверка на критический урон
            if (Physics.Raycast(transform.position + Vector3.up / 3, transform.forward, out hit, 2))
            {
                if (hit.collider.CompareTag("Enemy"))
                {
                    if (critical)   // если активен длинный коготь, проверка на критический урон
                    {
                        if (Random.Range(0, 4) < 1) // если сокращенные значения больше выпадения - наносим урон в x2
                        {
                            hit.collider.GetComponent<EnemyAI>().TakeDmg((1 + level * 2));
                        }
                        else        // иначе - обычный урон
                        {
                            hit.collider.GetComponent<EnemyAI>().TakeDmg(damage);
                        }
                    }
                    else            // если критический урон не активен
                    {
                        hit.collider.GetComponent<EnemyAI>().TakeDmg(damage);
                    }
                    // если болезнь активна проверяем мертв ли враг
                    if (vampiricTouch && hit.collider.GetComponent<EnemyAI>().currHealth <= 0)
                    {
                        bloodDrops.SetActive(true); // активируем эффекты
                        // ирок получает очки здоровья, равные половине хп мертвого врага
                        playerTroller.currHealth += (int)(hit.collider.GetComponent<EnemyAI>().maxHealth / 2);
                        if (playerTroller.currHealth > playerTroller.maxHealth) // проверка если привышено макс хп игрока
                        {
                            playerTroller.currHealth = playerTroller.maxHealth;
                        }
                        // отрисовка хп игрока
                        playerTroller.hpBar.fillAmount = playerTroller.currHealth / playerTroller.maxHealth;
                        playerTroller.playerHpText.text = playerTroller.currHealth.ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores speed to 3 after ten seconds, overwriting any earlier value.
    /// </summary>
    IEnumerator dropFastSpeed()                         // таймер на 10 секунд для ускорения PlayerMoveController
    {
        yield return new WaitForSeconds(10);
        speed = 3;
        runLineRender.SetActive(false);
    }

    /// <summary>
    /// Clears a pending Hit trigger so a queued hit animation does not replay.
    /// </summary>
    public void DropedAnim()                            // рефлешь на анимацию взятия урона
    {
        anim.ResetTrigger("Hit");
    }
}
