/*
 * Destroys its own GameObject 15 seconds after Start through a waiting coroutine.
 */
using UnityEngine;
using System.Collections;

public class TotemController : MonoBehaviour
{



    // Use this for initialization
    void Start()
    {
        StartCoroutine(Destr());
    }


    IEnumerator Destr()
    {
        yield return new WaitForSeconds(15);
        Destroy(this.gameObject);
    }

}
