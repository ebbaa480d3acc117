// Working replacement of the runner engine's level parts: spawners, pooler, parallax, rigidbody interface, scene loader (see README).
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MoreMountains.InfiniteRunnerEngine
{
    /// <summary>A spawner of the level; the level's timer switches it on and off.</summary>
    public class Spawner : MonoBehaviour
    {
        public bool Spawning = true;
    }

    /// <summary>A spawner that lays objects one after the other; it remembers the last one laid, to continue from it.</summary>
    public class DistanceSpawner : Spawner
    {
        protected Transform _lastSpawnedTransform;

        public void setLastSpawnedTransform(Transform lastSpawned)
        {
            _lastSpawnedTransform = lastSpawned;
        }

        public Transform getLastSpawnedTransform()
        {
            return _lastSpawnedTransform;
        }
    }

    /// <summary>The objects a spawner draws from.</summary>
    public class SimpleObjectPooler : MonoBehaviour
    {
        public GameObject[] GameObjectsToPool;
    }

    /// <summary>A background layer that scrolls left at ParallaxSpeed units a second; 0 stops it.</summary>
    public class Parallax : MonoBehaviour
    {
        public float ParallaxSpeed;

        protected virtual void Update()
        {
            transform.position += Vector3.left * (ParallaxSpeed * Time.deltaTime);
        }
    }

    /// <summary>The velocity of the object's Rigidbody.</summary>
    public class RigidbodyInterface : MonoBehaviour
    {
        public Vector3 Velocity
        {
            get { return GetComponent<Rigidbody>().velocity; }
            set { GetComponent<Rigidbody>().velocity = value; }
        }
    }

    public static class LoadingSceneManager
    {
        public static void LoadScene(string sceneToLoad)
        {
            SceneManager.LoadScene(sceneToLoad);
        }
    }
}
