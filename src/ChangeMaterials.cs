using UnityEngine;

/// <summary>
/// Holds four layer references. Start and Update do nothing.
/// </summary>
public class ChangeMaterials : MonoBehaviour
{
    public GameObject front;
    public GameObject mid;
    public GameObject back;
    public GameObject foreground;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
