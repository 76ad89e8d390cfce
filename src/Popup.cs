using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating damage text anchored to a world position; drifts up and destroys itself.
/// </summary>
public class Popup : MonoBehaviour
{
    // переменные и компоненты для отрисовки урона на экране
    RectTransform hptext;
    public Vector3 target;
    public RectTransform text;
    Vector3 targetText;
    Text myText;

	// Use this for initialization
	void Start ()
    {
        // присваиваем компоненты анимации данного элемента
        myText = transform.GetChild(0).GetComponent<Text>();
        hptext = GetComponent<RectTransform>();
        targetText = new Vector3(0, 55, 0);
        // запускаем два корутина - перемещения текста, и его включения
        StartCoroutine(PopTranslate());
        StartCoroutine(EnableText());
	}

    void Update()
    {
        //отрисовываем и отображаем элемент перемещения хп на экране
        hptext.anchorMax = new Vector2(Camera.main.WorldToViewportPoint(target).x, Camera.main.WorldToViewportPoint(target).y);
        hptext.anchorMin = new Vector2(Camera.main.WorldToViewportPoint(target).x, Camera.main.WorldToViewportPoint(target).y);
    }

    IEnumerator PopTranslate()                  // корутин перемещения хп на экране
    {
        // The lerp only approaches the target, so stopping at 15 units ensures the loop ends and
        // the popup is destroyed.
        while (Vector3.Distance(text.localPosition, targetText)>15)
        {
            text.localPosition = Vector3.Lerp(text.localPosition, targetText, 1 * Time.deltaTime);
            yield return null;
        }
        Destroy(gameObject);
    }

    IEnumerator EnableText()                    // корутин задержки активации компонента
    {
        // The text stays hidden for 0.1 seconds, giving Update time to set the anchors first.
        yield return new WaitForSeconds(0.1f);
        myText.enabled = true;
    }
}
