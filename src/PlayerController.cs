/*
 * Tracks the player's health during a fight and reacts to hits. Awake publishes the instance
 * through Inst and derives max health from the saved level, and Start fills health to that
 * maximum. TakeDmg lowers health, refreshes the bar and text, and floats a red damage number. It
 * then either plays a hit reaction or marks the player dead and asks the game controller for the
 * lose menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour 
{
    // переменные контроля игрок
    private AudioSource audio;
    public AudioClip[] playerFx;
    private static PlayerController _inst;
    public int playerLevel;
    public int currExp;
    public float maxHealth, currHealth;
    public Image hpBar;
    public bool die, damaged;
    public Text playerHpText;
    public GameController gameTroller;
    public Transform canvas;
    public GameObject popup;
    public Animator anim;

	public static PlayerController Inst {get {return _inst;}}
	
	void Awake () 
    {
		_inst = this;
        playerLevel = PlayerPrefs.GetInt("Level", 1);
        // Four health per level plus 20: level 1 gives 24 and level 5 gives 40.
        maxHealth = 4 * playerLevel + 20;
	}
	
	void Start () 
    {
        audio = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        currHealth = maxHealth;
        playerHpText.text = currHealth.ToString();
	}

    // получение урона игроком
    public void TakeDmg(float dmg)
    {
        // изменяем хп и его отрисовку, на тексте урона обновляем хп игрока
        currHealth -= dmg;
        hpBar.fillAmount = currHealth / maxHealth;
        playerHpText.text = currHealth.ToString();
        GameObject newText = Instantiate(popup);
        newText.transform.SetParent(canvas);
        newText.transform.localPosition = Vector3.zero + Vector3.up * 50;
        // Popup keeps the number anchored over this world position on screen each frame.
        newText.GetComponent<Popup>().target = transform.position;
        newText.transform.GetChild(0).GetComponent<Text>().text = "-" + dmg;
        newText.transform.GetChild(0).GetComponent<Text>().color = Color.red;
        // если хп меньше 0, активируем экран поражения и запускаем анимацию смерти
        if (currHealth <= 0)
        {
            // PlayerMoveController reads die to stop movement.
            die = true;
            anim.SetTrigger("Die");
            gameTroller.LoseMenuEnabled();
        }
        else // иначе проигрываем звуки получения урона и анимацию
        {
            anim.SetTrigger("Hit");
            // Integer Random.Range excludes the upper bound, so each of the two hit sounds plays
            // about half the time.
            if (Random.Range(0, 2) > 0)
            {
                audio.PlayOneShot(playerFx[0]);
            }
            else
            {
                audio.PlayOneShot(playerFx[1]);
            }
        }
    }
}
