using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;

public class Zoom : MonoBehaviour
{
    /// <summary>
    /// The camera is looked up once in Start by tag.
    /// </summary>
    private Camera mainCamera;

    // Start is called before the first frame update
    void Start()
    {
        mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only objects tagged "Player" pass this check.
        if (other.gameObject.tag == "Player")
        {
        }
    }
}
