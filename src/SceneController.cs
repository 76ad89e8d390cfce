using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading screen: loads the scene stored under Load and shows tips for the game scene.
/// </summary>
public class SceneController : MonoBehaviour 
{
    private AudioSource audio;
    public AudioClip[] fx;
    private int sceneLoad;
    private AsyncOperation asyncLoad;
    public Image loadBar, loadScreen;
    public GameObject bar, tapButton;
    public Sprite[] sprites;
    public Text help;
    public string[] helpText;

	// Use this for initialization
	void Start () 
    {
        audio = GetComponent<AudioSource>();
        sceneLoad = PlayerPrefs.GetInt("Load", 1);      // загружаем сцену по ключу сохранения
        asyncLoad = Application.LoadLevelAsync(sceneLoad);  //объявляем фоновую загрузку сцены
        if (sceneLoad == 2)                             // если загружаемая сцена - игровая - отображаем переходные экраны     
        {
            audio.PlayOneShot(fx[1]);
            // The game scene waits for a tap before activating; the menu scene activates on its
            // own.
            asyncLoad.allowSceneActivation = false;
            // One index picks both the picture and the tip, so sprites and helpText must match in
            // length.
            int randPick = Random.Range(0, sprites.Length);
            loadScreen.sprite = sprites[randPick];
            help.enabled = true;
            help.text = helpText[randPick];
        }        
        StartCoroutine(LoadingScene()); 
        // Reset to 1 so a later start goes back to the menu scene unless set again.
        PlayerPrefs.SetInt("Load", 1);  // по умолчанию загрузка сцены с номером 1; даем сброс на случай, если игрок запусти в середен игры
	}

    IEnumerator LoadingScene()          //корутин отображения загрузки
    {
        while (loadBar.fillAmount < 1)
        {
            // Progress stops at 0.9 while activation is held, so adding 0.1 lets the bar reach
            // full.
            loadBar.fillAmount = asyncLoad.progress + 0.1f;
            if (asyncLoad.progress > 0.89 && sceneLoad == 2) // если загружена сцена и не меню - отображаем кнопку продолжения, отключаем прогресс бар
            {
                bar.SetActive(false);
                tapButton.SetActive(true);
            }
            yield return null;
        }
        yield return asyncLoad;
    }

    public void OnStartScene()          // при запуске сцены игры
    {
        audio.PlayOneShot(fx[0]);
        asyncLoad.allowSceneActivation = true;
    }
}
