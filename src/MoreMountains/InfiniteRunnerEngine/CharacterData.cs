using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    /// <summary>
    /// A ScriptableObject used to store a playable animal's data
    /// </summary>
    [CreateAssetMenu(menuName = "2D Infinite Runner Kit/Character", fileName = "CharacterData")]
	public class CharacterData : ScriptableObject
	{
        /// <summary>
        /// Matched by exact string against the "player1".."player3" PlayerPrefs keys and used to
        /// build the "CharacterModels/Character_" resource path.
        /// </summary>
        public string animalName;
        public Sprite catchSprite;
	}
}
