/*
 * Shows the main menu's level panel and counts newly earned experience into it. Awake reads the
 * saved level, and Start derives the next-level threshold from it and loads the saved "Exp" and
 * pending "ExpLvl". When pending experience exists, Start disables the start button and runs
 * ExpErn, which animates the count, applies level-ups and writes the results back to PlayerPrefs.
 * Escape swaps the menu canvas for an exit layer. The button handlers play a click sound, then
 * quit, request the game scene, or open store pages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MenuController : MonoBehaviour
{
    // переменные подсчета очков игрока
    public GameObject exitGameLayer;
    public string gamePackageName;
    public string gameAccountName;
    private Canvas can;
    private AudioSource audio;
    SpellDes spellDatabase;
    public Animator playerAnim;
    public Image levelBar;
    public Text currExpText, expForNextLevelText, playerLevelText;
    public Button startBtn;
    private int expForNextLevel;
    public float currExp, currExp2, expLvl;
    public int playerLevel;

    void Awake ()
    {
        playerLevel = PlayerPrefs.GetInt("Level", 1);
    }
	
	// Use this for initialization
	void Start ()
    {
        can = GetComponent<Canvas>();
        spellDatabase = GetComponent<SpellDes>();
        audio = GetComponent<AudioSource>();
        // The threshold is (level+1)² × 100, so level 1 needs 400 and level 2 needs 900.
        expForNextLevel = (playerLevel + 1) * (playerLevel + 1) * 100; 
        expForNextLevelText.text = expForNextLevel.ToString();
        currExp = PlayerPrefs.GetInt("Exp");
        // ExpLvl holds experience earned but not yet added; zero means there is nothing to count.
        expLvl = PlayerPrefs.GetInt("ExpLvl", 0);
        currExpText.text = currExp.ToString();
        playerAnim.SetTrigger("Idle");
        levelBar.fillAmount = currExp / expForNextLevel;
        playerLevelText.text = playerLevel.ToString();
        // если опыт есть - запускаем корутину начисления опыта
        if (expLvl > 0)
        {
            // The start button stays off until ExpErn re-enables it after saving.
            startBtn.interactable = false;
            StartCoroutine(ExpErn());
        }   
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            audio.PlayOneShot(spellDatabase.fxs[0]);
            can.enabled = false;
            exitGameLayer.SetActive(true);
        }
    }

    public void OnCloseExit()
    {
        audio.PlayOneShot(spellDatabase.fxs[0]);
        can.enabled = true;
        exitGameLayer.SetActive(false);
    }

    public void OnExitGame()
    {
        audio.PlayOneShot(spellDatabase.fxs[0]);
        Application.Quit();
    }

    public void OnStartButton()
    {
        audio.PlayOneShot(spellDatabase.fxs[0]);
        // Stores 2 under "Load", the key SceneController reads as the scene index to load
        // asynchronously.
        PlayerPrefs.SetInt("Load", 2);
        Application.LoadLevel(0);
    }

    private IEnumerator ExpErn()
    {
        while (currExp2 < currExp + expLvl) // начисляем опыт и франс,пока не дойдем до нужного значения
        {
            // The Lerp factor is seconds since the scene loaded, clamped at 1, so the count
            // reaches its target within about one second of loading.
            currExp2 = Mathf.Lerp(currExp, currExp + expLvl, Time.timeSinceLevelLoad); 
            currExpText.text = "" + (int)currExp2; // выводим опыт как целое число
            levelBar.fillAmount = currExp2 / expForNextLevel;
            if (currExp2 >= expForNextLevel) // если сумма франс больше или равна количеству очков, нужных для перехода на след. уровень
            {
                playerLevel++;
                audio.PlayOneShot(spellDatabase.fxs[1]);
                playerAnim.SetTrigger("Moo");
                playerLevelText.text = playerLevel.ToString();
                PlayerPrefs.SetInt("Level", playerLevel);
                levelBar.fillAmount = 0;
                // Carries over the pending experience left past the threshold: 350 held plus 100
                // pending at level 1 gives 450 − 400 = 50 into level 2.
                expLvl = (currExp + expLvl) - expForNextLevel;
                currExp = 0;
                currExp2 = 0;
                expForNextLevel = (playerLevel + 1) * (playerLevel + 1) * 100;
                expForNextLevelText.text = expForNextLevel.ToString();
                spellDatabase.EnbaleSpellButtons();
                spellDatabase.ChekActiveButton();
            }
            yield return null;
        }
        startBtn.interactable = true;
        // Saves the counted total as the stored experience and zeroes the pending amount, so Start
        // won't count it again.
        PlayerPrefs.SetInt("Exp", (int)currExp2); // сохраняем опыт
        PlayerPrefs.SetInt("ExpLvl", 0);
    }

    public void BtnReviewApp()
    {
        audio.PlayOneShot(spellDatabase.fxs[0]);
        Application.OpenURL("market://details?id=" + gamePackageName);
    }

    public void BtnMoreApps()
    {
        audio.PlayOneShot(spellDatabase.fxs[0]);
        Application.OpenURL("market://search?q=pub:" + gameAccountName);
    }
}
