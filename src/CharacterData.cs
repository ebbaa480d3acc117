/*
 * Asset holding one character's name, cost, id, bundle flag and discount.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Character", menuName = "Character", order = 1)]
public class CharacterData : ScriptableObject
{
    public string animalName;
    public int cost;
    public int id;
    public bool isBundle;
    public int discount;
}
