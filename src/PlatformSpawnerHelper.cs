/*
 * Spawns one enemy under this transform when it is enabled. A weighted roll over the current
 * wave's priorities picks an entry of that wave's enum list, and the entry's name is the prefab
 * path under Resources/Prefabs. Spawned objects are kept in a per-instance pool by name, so a
 * later spawn of the same type reactivates the pooled object instead of instantiating again.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformSpawnerHelper : MonoBehaviour
{


    [Space]
    [Header("Waves helpers")]
    public Waves[] waves;
    private int currentWave;
    private int currentEnemy;
    public static List<GameObject> prefabs = new List<GameObject>();
    private List<GameObject> pool = new List<GameObject>();
    private bool instantiated;
    public WavesSettings[] wavesSettings;
    private float currentTime;
    void OnEnable()
    {

        if (!instantiated)
        {
            currentTime = Time.time;
            instantiated = true;
            CreatePrefab();
        }
    }

    void OnDisable()
    {
        // The flag is cleared only if the component stayed enabled for more than one second. A
        // quick enable and disable cycle therefore does not spawn again on the next enable.
        if (Time.time > currentTime + 1)
        {
            instantiated = false;
        }
    }

    void CreatePrefab()
    {

        if (waves.Length > 0)
        {
            int randEnemy = UnityEngine.Random.Range(0, 100);
            int acum = 0;
            // Priorities act as ranges over the 0 to 99 roll. With [50, 30, 20], entry 0 covers 0
            // to 50, entry 1 covers 50 to 80 and entry 2 covers 80 to 100; bounds are inclusive,
            // so a roll of 50 takes entry 0. If no range matches, currentEnemy keeps its previous
            // value.
            for (int i = 0; i < wavesSettings[currentWave].priority.Length; i++)
            {
                if (i > 0)
                {
                    acum += wavesSettings[currentWave].priority[i - 1];
                }
                if (randEnemy >= acum && randEnemy <= wavesSettings[currentWave].priority[i] + acum)
                {
                    currentEnemy = i;
                    break;
                }
            }

            string type = string.Empty;
            if (wavesSettings[0].priority.Length > waves[0].wave.Length)
            {
                currentEnemy = 0;
            }
            type = waves[currentWave].wave[currentEnemy].ToString();




            if (pool.Count < 1)
            {
                GameObject currentPrefab = Resources.Load<GameObject>("Prefabs/" + type);
                GameObject enemy = Instantiate(currentPrefab, transform.position, transform.rotation, transform);

                // Unity names instances with a (Clone) suffix. Keeping the text before the bracket
                // makes the name equal to the type string that the pool lookup compares against.
                string[] data = enemy.name.Split('(');
                enemy.name = data[0];
                pool.Add(enemy);

            }

            else
            {
                for (int i = 0; i < pool.Count; i++)
                {
                    if (type == pool[i].name)
                    {
                        pool[i].SetActive(true);
                        break;
                    }
                    else
                    {
                        if (i == pool.Count - 1)
                        {
                            GameObject currentPrefab = Resources.Load<GameObject>("Prefabs/" + type);
                            GameObject enemy = Instantiate(currentPrefab, transform.position, transform.rotation, transform);

                            string[] data = enemy.name.Split('(');
                            enemy.name = data[0];
                            pool.Add(enemy);
                            break;
                        }
                    }
                }
            }
        }

    }

    [System.Serializable]
    public struct Waves
    {
        public PrefabsEnum[] wave;
    }

    [System.Serializable]
    public struct WavesSettings
    {
        public int[] priority;
    }
}
