using UnityEngine;

/// <summary>
/// On the root of each "Levels/Level_n" prefab: hands LevelManager the level's timer and spawners.
/// </summary>
public class LevelPrefab : MonoBehaviour
{
    public TimerControl timerControl;
    public GameObject spawners;
}
