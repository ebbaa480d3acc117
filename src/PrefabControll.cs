/*
 * Holds matcher prefabs, character materials and a neutral material assigned in the inspector.
 */
using UnityEngine;

public class PrefabControll : MonoBehaviour
{
	
	public GameObject[] matchersObjects;

	public Material[] materialsCharacter;
	public Material neutralCharacter;

}
