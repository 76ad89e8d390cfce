/*
 * Drives a spell screen of paired spell buttons, a name and description panel, a learn button and
 * a reset menu, with each spell's learned state stored in PlayerPrefs under its prefsNames key.
 * Spells pair by index (0 with 1, 2 with 3), and UpdateLernSkill rebuilds the lernSpell flags so
 * that learning one spell locks its partner. ChekActiveButton reads the level from the
 * MenuController on the same GameObject and runs after every selection or flag change. Resetting
 * all spells takes a connectivity probe and a fully watched rewarded ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Net;
using System.IO;

public class SpellDes : MonoBehaviour
{

    public AudioClip[] fxs;
    private AudioSource audio;
    private MenuController menuTroller;

    public Text internetText;
    public GameObject dropMenu;
    public GameObject descMenu;

    public Text spellDescription;
    public Text spellNamesText;

    /// <summary>
    /// These arrays are parallel and indexed by spell id; the pairing logic expects an even count.
    /// </summary>
    public string[] spellNames;
    public string[] desriptions;
    public string[] prefsNames;
    public bool[] lernSpell;
    public GameObject[] spellButtons;
    public Button lernButton;

    /// <summary>
    /// Index of the selected spell, whose button is tinted gold and which gates the learn button.
    /// </summary>
    private int enableId;
    private int playerLevel;

    private void Start()
    {
        audio = GetComponent<AudioSource>();
        menuTroller = GetComponent<MenuController>();

        playerLevel = menuTroller.playerLevel;

        UpdateLernSkill();
        EnbaleSpellButtons();

        // enableId is still 0 here, so spell 0 is reset to the unselected look before being
        // selected below.
        spellButtons[enableId].GetComponent<Image>().color = Color.black;

        if (PlayerPrefs.GetInt(prefsNames[enableId]) < 1)
        {
            spellButtons[enableId].transform.GetChild(0).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
        }
        spellNamesText.text = "" + spellNames[0];
        spellDescription.text = "" + desriptions[0];
        enableId = 0;

        spellButtons[0].GetComponent<Image>().color = new Color(1f, 0.8f, 0f);
        ChekActiveButton();
    }

    public void OnSpellButton(int id)
    {
        audio.PlayOneShot(fxs[0]);

        // Restore the previous selection's black background, and grey its icon when its key reads
        // below 1 (PlayerPrefs returns 0 for a missing key).
        spellButtons[enableId].GetComponent<Image>().color = Color.black;

        if (PlayerPrefs.GetInt(prefsNames[enableId]) < 1)
        {
            spellButtons[enableId].transform.GetChild(0).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f) ;
        }
        spellNamesText.text = "" + spellNames[id];
        spellDescription.text = "" + desriptions[id];
        enableId = id;

        spellButtons[id].GetComponent<Image>().color = new Color(1f, 0.8f, 0f);
        ChekActiveButton();
    }

    public void OnLernButton()
    {
        audio.PlayOneShot(fxs[0]);
        // Only the selected key is set; UpdateLernSkill then flags both spells of the pair, so the
        // partner can no longer be learned. Example: learning 4 greys icon 5 and whitens icon 4.
        PlayerPrefs.SetInt(prefsNames[enableId], 1);
        if (enableId % 2 == 0)
        {
            spellButtons[enableId + 1].transform.GetChild(0).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
        }
        else
        {
            spellButtons[enableId - 1].transform.GetChild(0).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
        }
        
        spellButtons[enableId].transform.GetChild(0).GetComponent<Image>().color = Color.white;

        UpdateLernSkill();
        ChekActiveButton();
    }

    public void EnbaleSpellButtons()
    {
        // Learned icons are white and others grey; backgrounds are left alone.
        for(int i = 0; i < spellButtons.Length; i++)
        {
            if(PlayerPrefs.GetInt(prefsNames[i]) > 0)
            {
                spellButtons[i].transform.GetChild(0).GetComponent<Image>().color = Color.white;
            }
            else
            {
                spellButtons[i].transform.GetChild(0).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
            }
        }
    }

    /// <summary>
    /// Only sets flags to true; HandleShowResult clears them. Example: a positive key for spell 3
    /// gives odd i, so flags 3 and 2 become true.
    /// </summary>
    private void UpdateLernSkill()
    {
        for (int i = 0; i < prefsNames.Length; i++)
        {
            if (PlayerPrefs.GetInt(prefsNames[i]) > 0)
            {
                if(i % 2 == 0)
                {
                    lernSpell[i] = true;
                    lernSpell[i + 1] = true;
                }
                else
                {
                    lernSpell[i] = true;
                    lernSpell[i - 1] = true;
                }
            }
        }
    }

    /// <summary>
    /// Levels unlock spells by pairs: above 4 the first 2, above 9 the first 4, above 14 the first
    /// 6, above 19 all; inside that range the button is enabled only for an unlearned pair.
    /// Example: level 12 with spell 5 selected takes the above-9 branch, and 5 is not below 4, so
    /// the button is disabled.
    /// </summary>
    public void ChekActiveButton()
    {
        playerLevel = menuTroller.playerLevel;

        if (playerLevel > 19)
        {
            if (lernSpell[enableId])
            {
                lernButton.interactable = false;
            }
            else
            {
                lernButton.interactable = true;
            }
        }
        else if (playerLevel > 14)
        {
            if(enableId < 6)
            {
                if (lernSpell[enableId])
                {
                    lernButton.interactable = false;
                }
                else
                {
                    lernButton.interactable = true;
                }
            }
            else
            {
                lernButton.interactable = false;
            }
        }
        else if (playerLevel > 9)
        {
            if (enableId < 4)
            {
                if (lernSpell[enableId])
                {
                    lernButton.interactable = false;
                }
                else
                {
                    lernButton.interactable = true;
                }
            }
            else
            {
                lernButton.interactable = false;
            }
        }
        else if (playerLevel > 4)
        {
            if (enableId < 2)
            {
                if (lernSpell[enableId])
                {
                    lernButton.interactable = false;
                }
                else
                {
                    lernButton.interactable = true;
                }
            }
            else
            {
                lernButton.interactable = false;
            }
        }
        else
        {
            lernButton.interactable = false;
        }
    }

    public void OnDropMenu()
    {
        audio.PlayOneShot(fxs[0]);
        dropMenu.SetActive(true);
        descMenu.SetActive(false);
    }

    public void OnExitDropMenu()
    {
        audio.PlayOneShot(fxs[0]);
        dropMenu.SetActive(false);
        descMenu.SetActive(true);
    }

    /// <summary>
    /// The probe is synchronous, and only a reply whose first 80 characters contain the
    /// schema.org/WebPage marker counts as online; if the rewardedVideo placement is not ready,
    /// nothing more happens.
    /// </summary>
    public void OnDropAllSpells()
    {
        audio.PlayOneShot(fxs[0]);

        internetText.text = "drop all skills?";

        string internetHtml = GetHtmlFromUri("http://google.com");

        if (internetHtml == string.Empty)
        {
            internetText.text = "enable internet!";
            Debug.Log("No connection");
        }
        else if (!internetHtml.Contains("schema.org/WebPage"))
        {
            internetText.text = "enable internet!";
         
            Debug.Log("?");
        }
        else
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show("rewardedVideo", options);
            }
        }

    }

    /// <summary>
    /// Only a finished ad resets every key to 0 and every flag to false, then refreshes icons, the
    /// learn button and the menus; skipped or failed ads just log.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                for (int i = 0; i < prefsNames.Length; i++)
                {
                    PlayerPrefs.SetInt(prefsNames[i], 0);
                    lernSpell[i] = false;
                }
                EnbaleSpellButtons();
                ChekActiveButton();
                dropMenu.SetActive(false);
                descMenu.SetActive(true);
                internetText.text = "drop all skills?";
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// Returns up to the first 80 characters of the body for a status from 200 to 298, and an empty
    /// string for other statuses or any exception; GetResponse blocks the caller until the server
    /// answers or fails.
    /// </summary>
    public string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        char[] cs = new char[80];
                        reader.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            return string.Empty;
        }
        return html;
    }


}
