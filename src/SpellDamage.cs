using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Area damage hitting every Enemy within 2 units once on spawn, then destroyed after 3 seconds.
/// </summary>
public class SpellDamage : MonoBehaviour
{
    public float dmg;
    float radius = 2.0f;

    void Start()
    {
        // берем всех противников с тегом и наносим урон по расстоянию
        GameObject[] mutant = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject mut in mutant)
        {
            //если дистанция переаданного урона больше расстояния до объекта - наносим урон
            if (Vector3.Distance(transform.position, mut.transform.position) < radius)
            {
                mut.GetComponent<EnemyAI>().TakeDmg(dmg);
            }
        }
        StartCoroutine(Timer());
    }

    IEnumerator Timer()
    {
        yield return new WaitForSeconds(3);
        Destroy(gameObject);
    }
}
