using UnityEngine;

/// <summary>
/// On the opening platform: shows its start sign when the level starts.
/// </summary>
public class OpeningCluster : MonoBehaviour
{
    public GameObject startSign;

    public void ShowStartSign()
    {
        startSign.SetActive(true);
    }
}
