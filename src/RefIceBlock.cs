using UnityEngine;

/// <summary>
/// Relays an animation call to the EnemyAI on a parent object.
/// </summary>
public class RefIceBlock : MonoBehaviour
{
    EnemyAI aiTroller; //референс на логику скрипта EnemyAI

    void Start()
    {
        aiTroller = GetComponentInParent<EnemyAI>();
    }

    public void Stop()         //остановка врага
    {
        aiTroller.FreezDelay();
    }
}
