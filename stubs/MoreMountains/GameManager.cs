// Working replacement of the runner engine's GameManager (see README).
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    /// <summary>
    /// Keeps the game's status, points and lives. While the game is in progress and the score
    /// auto-increments, points grow by PointsPerSecond each second; every change of the points
    /// refreshes the GUI's points text.
    /// </summary>
    public class GameManager : Singleton<GameManager>
    {
        public enum GameStatus { BeforeGameStart, GameInProgress, LifeLost, GameOver }

        /// the lives a game starts with
        public int TotalLives = 1;
        public bool isPause;

        public float Points { get; protected set; }
        public float PointsPerSecond { get; protected set; }
        public int CurrentLives { get; protected set; }
        public GameStatus Status { get; protected set; }

        bool autoIncrementScore;
        // the scene's GUI, found once (again only after it was destroyed), not on every frame's points
        GUIManager gui;

        protected virtual void Awake()
        {
            CurrentLives = TotalLives;
        }

        protected virtual void Update()
        {
            if (autoIncrementScore && Status == GameStatus.GameInProgress)
            {
                SetPoints(Points + PointsPerSecond * Time.deltaTime);
            }
        }

        public virtual void SetPoints(float points)
        {
            Points = points;
            if (gui == null)
            {
                gui = FindObjectOfType<GUIManager>();
            }
            if (gui != null)
            {
                gui.RefreshPoints();
            }
        }

        public virtual void SetPointsPerSecond(float newPointsPerSecond)
        {
            PointsPerSecond = newPointsPerSecond;
        }

        public virtual void AutoIncrementScore(bool state)
        {
            autoIncrementScore = state;
        }

        public virtual void SetStatus(GameStatus newStatus)
        {
            Status = newStatus;
        }

        public virtual void LoseLives(int lives)
        {
            CurrentLives -= lives;
        }

        /// <summary>Ends a pause: time runs at normal speed again and a "PauseOff" event is sent.</summary>
        public virtual void UnPause()
        {
            isPause = false;
            Time.timeScale = 1f;
            MMEventManager.TriggerEvent(new MMGameEvent("PauseOff"));
        }
    }
}
