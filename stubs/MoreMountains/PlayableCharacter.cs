// Working replacement of the runner engine's characters: PlayableCharacter and Jumper (see README).
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    /// <summary>
    /// A runner of the herd. Its place in the formation is set by SetInitialPosition; while its
    /// position reset is on, it walks back along x to that place. It dies out of the death bounds.
    /// </summary>
    public class PlayableCharacter : MonoBehaviour
    {
        /// units per second at which the character walks back to its place in the formation
        const float ResetSpeed = 5f;

        protected Vector3 _initialPosition;
        protected bool _resetPosition = true;

        public virtual void SetInitialPosition(Vector3 initialPosition)
        {
            _initialPosition = initialPosition;
        }

        protected virtual void Update()
        {
            if (_resetPosition)
            {
                Vector3 position = transform.position;
                position.x = Mathf.MoveTowards(position.x, _initialPosition.x, ResetSpeed * Time.deltaTime);
                transform.position = position;
            }
            // Wholly out of the level's death bounds: it bursts at the canvas edge and dies.
            if (LevelManager.Instance.CheckDeathCondition(GetComponent<Collider>().bounds))
            {
                GameControll.instance._vfxControll.PlayExplosionDeathZone(transform);
                LevelManager.Instance.KillCharacter(this, true);
            }
        }

        public virtual void Die()
        {
            Destroy(gameObject);
        }
    }

    /// <summary>The herd's runner with its model's pivots; its return to its place can be held (e.g. on a conveyor).</summary>
    public class Jumper : PlayableCharacter
    {
        /// the pivot the animal's model is put under
        public GameObject pivotStrechCharacter;
        /// where the animal's model is placed
        public GameObject pivotLookCharacter;

        public void stopResetPosition()
        {
            _resetPosition = false;
        }

        public void restartResetPosition()
        {
            _resetPosition = true;
        }
    }
}
