/*
 * Holds an AudioSource reference; Start and Update do nothing.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioSource song;
    void Start()
    {

    }

    void Update()
    {

    }
}
