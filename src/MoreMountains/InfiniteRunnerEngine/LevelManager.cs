using JoostenProductions;
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.SceneManagement;
using System.Collections;
using MoreMountains.CorgiEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;

namespace MoreMountains.InfiniteRunnerEngine
{	
	/// <summary>
	/// This singleton handles the game flow and the swarm of playable characters.
	/// </summary>
	public class LevelManager : Singleton<LevelManager>
	{
		/// the possible control schemes
		public enum Controls 
		{ 
			SingleButton, 
			LeftRight, 
			Swipe
		}		
        
            [Header("Test Level")]
    public int currentLevel;

		[Header("Prefabs")]

		
		public GameObject StartingPosition;

		public List<global::CharacterData> StampedeBase;
		public int PlayersToInstantiate;

		[SerializeField]
		private int totalCharacters;
		
		[MultilineAttribute]
		public string InstructionsText;

		[Space(10)]
		[Header("Level Bounds")]
		/// the bounds within which the objects will be recycled or spawned
		public Bounds RecycleBounds;
		[Space(10)]
		/// the bounds to check to decide whether the player has died or not
		public Bounds DeathBounds;

		[Space(10)]
		[Header("Start")]
		/// the length of the countdown preceding the level start
		public int StartCountdown;
		/// the delay before the countdown (in seconds)
		public int delayCountdown;
		/// the text to display at the end of the countdown ("GO !")
		public string StartText;

		[Space(10)]
		[Header("Mobile Controls")]
		/// the level's control scheme (single button, left/right buttons, swipe)
		public Controls ControlScheme;

		[Space(10)]
		[Header("Life Lost")]
		public GameObject LifeLostExplosion;
		
		
		protected DateTime _started;
        protected float _savedPoints;
		protected float _recycleX;
		protected Bounds _tmpRecycleBounds;
		protected bool _temporarySpeedFactorActive = false;
		protected float _temporarySpeedFactor;
		protected float _temporarySpeedFactorRemainingTime;
		protected float _temporarySavedSpeed;

		/// <summary>
        /// The level's speed, in Unity units per second
        /// </summary>
        public float Speed { get; protected set; }
        /// <summary>
        /// The total distance the character has traveled this game
        /// </summary>
        public float DistanceTraveled { get; protected set; }
        /// <summary>
        /// Returns a list of the playable characters, in their current order
        /// </summary>
        /// <value>The playable characters list.</value>
		public List<PlayableCharacter> CurrentPlayableCharacters { get; set; }
		/// <summary>
		/// Counts the total running time for this level
		/// </summary>
		public float RunningTime { get; protected set; }

		[SerializeField]
		private GameObject HSMarker;

		/// <summary>
		/// the distance between two neighboring characters
		/// </summary> 
		public float DistanceBetweenCharacters=1;
		public float DistanceBetweenSwarmRows=1;
		public float maxNoiseBetweenSwarmRows=1.5f;
		public float maxNoiseBetweenSwarmCols=1.5f;
		public int swarmRows=5;
		[HideInInspector]
		public int MaxSwarm=3;
		/// points per second the character earns
		public float PointsPerSecond=20;
		public float deathZoneOffset = 5;

		public bool comeFromExtraJump;

		public float timeStart;
		public int highScore;
		public int currentCoins;

		
		[Space(10)]
		[Header("Speed")]
		/// the initial speed the level starts with
		public float InitialSpeed = 10f;
		/// the maximum speed the characters should reach
		public float MaximumSpeed = 50f;
		/// the speed added to the character per second (acceleration)
		public float SpeedAcceleration = 1f;

		[Space(10)]
		[Header("Intro and Outro durations")]
		/// the duration of the initial fade (in seconds)
		public float IntroFadeDuration=1;
		/// the duration of the outro fade, once the character's life reaches zero (in seconds)
		public float OutroFadeDuration=1;

		public GameObject platformsSpawners;

		public List<GameObject> activePlatforms;

		public GameObject saveZone;
		public GameObject edgePlatform;

		public float coolDownDieTime = 2;

		[HideInInspector]
		public bool coolDownDie;

		private bool firstTime;

		public Color greenGlowCh;
		public Color yellowGlowCh;
		public Color blueGlowCh;
		public Color orangeGlowCh;

		public bool StartGame;

		public TimerControl timerControl;

		public GameObject platformSpawnerIntro;

		[HideInInspector]
		public int costContinue;

		#region Level 1 configureLevel
		public bool isTutorial;
		#endregion

		private global::CharacterData[] SOcharacters;

		[SerializeField]
		private List<global::CharacterData> stampedeSelection;
		private bool changedStampede;
       

		[SerializeField]
		private Parallax[] parallaxes;

		private int playerNum;
        
        private void Awake()
        {
			if (!isTutorial) {
				Init ();
			}
        }

        public void Init()
        {
            string levelString = string.Empty;

			currentLevel = PlayerPrefs.GetInt("Level", 1);
			levelString = "Levels/" + "Level_" + currentLevel.ToString();

            // The prefab path is "Levels/Level_<n>", with n saved under "Level" and defaulting to
            // 1; a missing prefab makes the instantiation fail.
            GameObject level = Instantiate(Resources.Load(levelString) as GameObject);
            LevelPrefab levelPrefab = level.GetComponent<LevelPrefab>();
			timerControl = levelPrefab.timerControl;
            platformsSpawners = levelPrefab.spawners;

			// Deferred by one second, which leaves time for GameControll and its GUI manager to be
			// ready before the pooler count is read.
			Invoke ("SetLevelProgress", 1);
        }

		private void SetLevelProgress(){
			GameControll.instance._guiManager.progressLevel.clustersCount = timerControl.platformSpawners[0].GetComponent<SimpleObjectPooler>().GameObjectsToPool.Length;
		}

		protected virtual void Start()
		{
			MaxSwarm = 3;
			SOcharacters = Resources.LoadAll<global::CharacterData> ("CharacterSO");
			changedStampede = false;

			GameControll.instance._sfxControll.SetSavedValues ();
			// we make sure the timescale is the right one
			Time.timeScale = 1f;
			// we set the character's speed
			Speed=InitialSpeed;
			// we reset the distance traveled
			DistanceTraveled=0;
			// we create our characters
			InstantiateCharacters();
			// we prepare the controls
			ManageControlScheme();
            // we save the starting points			
            _savedPoints = GameManager.Instance.Points;
            // Overwritten every frame in Update, so it only holds the start time until the first
            // frame.
            _started = System.DateTime.UtcNow;
			// we set the level's status to ready
			GameManager.Instance.SetStatus(GameManager.GameStatus.BeforeGameStart);

			GameManager.Instance.SetPointsPerSecond(PointsPerSecond);
			// we set the level name and fade in
			if (GUIManager.Instance!=null)
			{
				GUIManager.Instance.SetLevelName(SceneManager.GetActiveScene().name);
				GUIManager.Instance.Initialize();
				GUIManager.Instance.FaderOn(false,IntroFadeDuration);
			}

			highScore = PlayerPrefs.GetInt ("bestScore");
		}

		/// <summary>
		/// Prepares the start of the level, waits for the countdown and triggers the start event.
		/// </summary>
		protected virtual void PrepareStart()
		{			
			if (StartCountdown > 0)
			{
				GameManager.Instance.SetStatus(GameManager.GameStatus.BeforeGameStart);
				StartCoroutine(PrepareStartCountdown());
			}
			else
			{
				LevelStart();
			}
		}

		public void DeleteIntroClustersHazards(){
		}

		public void PauseParallax(){
			for (int i = 0; i < parallaxes.Length; i++) {
				parallaxes [i].ParallaxSpeed = 0;
			}
		}

		public void SaveStampede(){
			if (stampedeSelection.Count > 0) {
				for (int i = 0; i < stampedeSelection.Count; i++) {
					PlayerPrefs.SetString ("player" + (i + 1), stampedeSelection [i].animalName);
				}
			}
		}

		public void StartLevel(){

			if (changedStampede) {
				for (int i = 0; i < stampedeSelection.Count; i++) {
					GameControll.instance.GA_charSelected (GameControll.instance.currentLevel, GameControll.instance.maxLevel, stampedeSelection [i].animalName);
				}
			}

			DeleteIntroClustersHazards();

			SaveStampede ();

			GameControll.instance._sfxControll.StartMatch ();

			GameControll.instance.GA_startLevel(GameControll.instance.currentLevel, GameControll.instance.maxLevel, GameControll.instance._levelManager.isTutorial);

				// Each saved animal name adds its data three times, which weights later random
				// picks in addCharacter toward the chosen animals.
				SOcharacters = Resources.LoadAll<global::CharacterData> ("CharacterSO");
				for (int i = 0; i < SOcharacters.Length; i++) {
					for (int j = 1; j <= 3; j++) {
						if (SOcharacters[i].animalName == PlayerPrefs.GetString ("player" + j)) {
							for (int k = 0; k < 3; k++) {
								StampedeBase.Add (SOcharacters [i]);
							}
						}
					}
				}

			StartGame = true;

			timerControl.InitTimer ();

			PrepareStart();

			platformSpawnerIntro.SetActive (false);

			// Assumes the last active platform carries an OpeningCluster.
			activePlatforms[activePlatforms.Count-1].GetComponent<OpeningCluster>().ShowStartSign();

			GameControll.instance._guiManager.UpdateStampedeCounter(CurrentPlayableCharacters.Count);
		}

		/// <summary>
		/// Waits for the specified delay in seconds and performs the countdown
		/// </summary>
		/// <returns>The start countdown.</returns>
		protected virtual IEnumerator PrepareStartCountdown()
		{
			yield return new WaitForSeconds (delayCountdown);
			int countdown = StartCountdown;
			GUIManager.Instance.SetCountdownActive(true);
			GUIManager cornerMsg = GameControll.instance._guiManager;
			UIHashtableLang uitextDB = GameControll.instance.HashTableLang;

			while (countdown>0)
			{
				if (countdown == 2) {
					cornerMsg.SetCornerMessage (uitextDB.GetUITextTutorial ("MSG_StartReady"), 0);
				}
				countdown--;
				// we wait for a second
				yield return new WaitForSeconds(1f);
			}
			// countdown is always 0 when the loop ends, so only StartText decides whether "GO" is
			// shown.
			if ((countdown==0) && (StartText!=string.Empty))
			{
				GUIManager.Instance.SetCountdownText(StartText);
				cornerMsg.SetCornerMessage (uitextDB.GetUITextTutorial ("MSG_StartGo"), 0);
				// we wait for a second
				yield return new WaitForSeconds(1f);
			}
			
			GUIManager.Instance.SetCountdownActive(false);
			LevelStart();
			if (isTutorial) {
				TutorialManager.Instance.InitTutorial ();
			}
		}

		/// <summary>
		/// Triggers the start event and turns the Status of the game to GameInProgress
		/// </summary>
		public virtual void LevelStart()
		{
			timeStart = Time.time;
			GameManager.Instance.SetStatus(GameManager.GameStatus.GameInProgress);
			GameManager.Instance.AutoIncrementScore(true);
			MMEventManager.TriggerEvent(new MMGameEvent("GameStart"));

		}

		public void ResetCameraPos(){
			Camera.main.transform.position = new Vector3 (Camera.main.transform.position.x, StartingPosition.transform.position.y, Camera.main.transform.position.z);
		}

		public void ContinueGame(bool newCharacters)
        {
			saveZone.SetActive(true);
			// The save zone is put at a fixed world position for every continue.
			saveZone.transform.position = new Vector3 (8, -3, 0);

			float edgeWidth = edgePlatform.GetComponent<BoxCollider> ().bounds.size.x;

			float currentPos = activePlatforms [0].transform.position.x;

			// The first platform moves to five units past the edge platform's right side, and the
			// rest shift by the same amount so the gaps between them stay the same.
			activePlatforms [0].transform.position = new Vector3 (edgePlatform.transform.position.x + edgeWidth/2 + 5, edgePlatform.transform.position.y, saveZone.transform.position.z);

			float comparePos = activePlatforms [0].transform.position.x - currentPos;

			for (int i = 1; i < activePlatforms.Count; i++) {
				activePlatforms [i].transform.position = new Vector3 (activePlatforms [i].transform.position.x + comparePos, edgePlatform.transform.position.y, saveZone.transform.position.z);
			}

			GameManager.Instance.SetStatus(GameManager.GameStatus.GameInProgress);
			GameManager.Instance.AutoIncrementScore(true);
			MMEventManager.TriggerEvent(new MMGameEvent("GameStart"));

			GameControll.instance._sfxControll.MuteSong (0.8f);

			if (newCharacters) {
				InstantiateCharacters();
			} else {
				// Slow motion starts at 0.1 and RePosCamera raises it back to normal over about
				// one sixth of a second of unscaled time.
				Time.timeScale = 0.1f;
				StartCoroutine (RePosCamera());
				for (int i = 0; i < CurrentPlayableCharacters.Count; i++) {
					CurrentPlayableCharacters [i].transform.position = StartingPosition.transform.position;
				}
			}
		}

		IEnumerator RePosCamera ()
		{
			float timeScale = 0;
			while (timeScale <= 1) {
				if (GameManager.Instance.isPause) {
					Time.timeScale = 0;
				} else {
					// Time.deltaTime is itself scaled, so the ramp speeds up as timeScale rises;
					// while paused it stays at 0.
					timeScale += Time.deltaTime*6;
					Time.timeScale = timeScale;
				}
				yield return null;
			}
			// The last step passes 1, so normal speed is set exactly.
			Time.timeScale = 1;
		}

		public void AddAnimalBought(global::CharacterData ch){
			for (int i = 0; i < SOcharacters.Length; i++) {
				if (ch.animalName == SOcharacters [i].animalName) {
					StampedeBase.Add (ch);
					SelectCharacter (1, ch);
				}
			}
		}

        public void AddAnimalBundle(string animalName)
        {
            for (int i = 0; i < SOcharacters.Length; i++)
            {
                if (animalName == SOcharacters[i].animalName)
                {
                    StampedeBase.Add(SOcharacters[i]);
                    SelectCharacter(1, SOcharacters[i]);
                }
            }
        }

		/// <summary>
		/// Instantiates the characters in the scene and inits the swarm
		/// </summary>
		protected virtual void InstantiateCharacters()
		{
			//instantiate the character in the scene
			CurrentPlayableCharacters=new List<PlayableCharacter>();
				
			// The first call tops StampedeBase up to ten entries with random animals. Outside the
			// tutorial only animals whose "<name>Item" preference equals 1 are added, so if none
			// is owned this loop never ends.
			if (!firstTime) {
				while (StampedeBase.Count < 10) {
					int i = UnityEngine.Random.Range (0, SOcharacters.Length);
					global::CharacterData animalSelected = SOcharacters [i];
					if (!isTutorial) {
						if (PlayerPrefs.GetInt (animalSelected.animalName + "Item", 0) == 1) {
							StampedeBase.Add (animalSelected);
						}
					}
					else {
						StampedeBase.Add(animalSelected);
					}
				}
				firstTime = true;
			}
			if (StampedeBase == null) {
				return;
			}
			if (StampedeBase.Count == 0) {
				return;
			}

			stampedeSelection = new List<global::CharacterData> ();

			// playerNum shadows the field of the same name; this is the loop index.
			for (int playerNum = 0; playerNum < PlayersToInstantiate; playerNum++) {
				int calc = playerNum + 1;

				PlayableCharacter tmp = new PlayableCharacter ();

				if (!isTutorial) {
					for (int i = 0; i < SOcharacters.Length; i++) {
						// If a saved name matches no CharacterData, tmp remains the object made by
						// new PlayableCharacter and its transform is read below.
						if (PlayerPrefs.GetString ("player" + (playerNum+1), "Rhino") == SOcharacters [i].animalName) {
							tmp = Instantiate (Resources.Load ("PlayerZooCharacter")as GameObject).GetComponent<PlayableCharacter>();
							InstantiateAnimalMesh (tmp, SOcharacters [i].animalName);

							stampedeSelection.Add (SOcharacters [i]);
						}
					}
				} else {
						int i = UnityEngine.Random.Range (0, StampedeBase.Count);
						tmp = Instantiate (Resources.Load ("PlayerZooCharacter")as GameObject).GetComponent<PlayableCharacter>();
						InstantiateAnimalMesh (tmp, StampedeBase [i].animalName);
				}

				if (playerNum > 0) {
					Vector3 leaderPosition = CurrentPlayableCharacters [0].transform.position;
					// The follower index is the current list count, which equals playerNum because
					// each pass adds exactly one.
					Vector3 newPosition = minionXZC_Displacement (CurrentPlayableCharacters.Count);
					tmp.transform.position = new Vector3 (leaderPosition.x - newPosition.x, leaderPosition.y, StartingPosition.transform.position.z + newPosition.y);
				} else {
					tmp.transform.position = new Vector3 (StartingPosition.transform.position.x, StartingPosition.transform.position.y, StartingPosition.transform.position.z);
				}

				tmp.SetInitialPosition(tmp.transform.position);

				// The leader gets id -1. Followers get a random pool index when match spawners
				// exist and their own index otherwise.
				if (playerNum > 0) {
					if (GameControll.instance._actualMatchSpawners != null) {
						tmp.GetComponent<PlayerMinion> ().id = UnityEngine.Random.Range (0, (GameControll.instance._actualMatchSpawners [0] as GameObject).GetComponent <SimpleObjectPooler>().GameObjectsToPool.Length);
					} else {
						tmp.GetComponent<PlayerMinion> ().id = playerNum;
					}
				} else {
					tmp.GetComponent<PlayerMinion> ().id = -1;
				}

				if (CurrentPlayableCharacters.Count >= 1) {
					tmp.transform.localScale = new Vector3(tmp.transform.localScale.x - 0.25f, tmp.transform.localScale.y - 0.25f, tmp.transform.localScale.z - 0.25f);
				}

				CurrentPlayableCharacters.Add (tmp);
			}
			// The leader is always set to 1.5 scale, overriding the 0.25 shrink applied to later
			// entries.
			CurrentPlayableCharacters [0].transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);

			// we trigger an event to let other objects know that the characters have been instantiated and initialized
			MMEventManager.TriggerEvent(new MMGameEvent("PlayableCharactersInstantiated"));
		}

		public void CakePow(int amount, float delay)
		{
			StartCoroutine (CakePowDelay(amount, delay));
		}

		/// <summary>
		/// The gap halves before every wait, so with delay 1 the waits are 0.5, 0.25, 0.125
		/// seconds.
		/// </summary>
		IEnumerator CakePowDelay(int amount, float delay){
			yield return new WaitForSeconds (0.3f);
			for (int i = 0; i < amount; i++) 
			{
				addCharacter(4, null);
				delay = delay /2;
				yield return new WaitForSeconds (delay);
			}
		}

		public void CoolDownDie(){
			coolDownDie = true;
			StartCoroutine (ResetCoolDownDie ());
		}

		IEnumerator ResetCoolDownDie(){
			yield return new WaitForSeconds (coolDownDieTime);
			coolDownDie = false;
		}

		public void MaxSwarmAlive(){
			if (MaxSwarm < CurrentPlayableCharacters.Count) {
				MaxSwarm = CurrentPlayableCharacters.Count;
			}
		}

		/// <summary>
		/// Puts the bought animal in front and shifts the others back. At least three characters
		/// must exist, since indices 0, 1 and 2 are read, and character 2 is destroyed to keep the
		/// count unchanged.
		/// </summary>
		public void SelectCharacter(int id, global::CharacterData SOCh){

			changedStampede = true;

			Vector3 leaderPosition = CurrentPlayableCharacters [0].transform.position;
			PlayableCharacter tmp = null;

			// The selection is kept at a fixed length: the new animal is added at the front and
			// the last entry dropped.
			stampedeSelection.Insert (0, SOCh);
			stampedeSelection.RemoveAt (stampedeSelection.Count - 1);
			tmp = Instantiate (Resources.Load<PlayableCharacter> ("PlayerZooCharacter"));
			InstantiateAnimalMesh (tmp, SOCh.animalName);

			Vector3 newPosition = minionXZC_Displacement (CurrentPlayableCharacters.Count);
			tmp.transform.position = CurrentPlayableCharacters[0].transform.position;
			tmp.GetComponent<PlayerMinion>().id = id;
			
			if (CurrentPlayableCharacters.Count >= 1) {
				tmp.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			}

			// The tweens start from positions read before the list is reordered, so the moves must
			// come before the Insert and RemoveAt calls below.
			CurrentPlayableCharacters [1].transform.DOMove (CurrentPlayableCharacters [2].transform.position, 0.3f);
			Destroy (CurrentPlayableCharacters [2].gameObject);
			CurrentPlayableCharacters.RemoveAt (2);

			CurrentPlayableCharacters [0].transform.DOMove (CurrentPlayableCharacters [1].transform.position, 0.3f);
			// Together with the next lines this rotates the list from [old0, old1, old2] to [new,
			// old0, old1] after old2 has been removed.
			CurrentPlayableCharacters.Insert (2, CurrentPlayableCharacters [1]);
			CurrentPlayableCharacters.RemoveAt (1);

			CurrentPlayableCharacters.Insert (1, CurrentPlayableCharacters[0]);

			CurrentPlayableCharacters [0].transform.localScale = new Vector3 (0.75f, 0.75f, 0.75f);
			CurrentPlayableCharacters.RemoveAt (0);
			CurrentPlayableCharacters.Insert (0, tmp);

			PlayableCharacter tmp2;

			// Only initial positions are reset here; the actual transforms are left to the tweens
			// and to the movement that follows SetInitialPosition.
			for (int k = 0; k < Singleton<LevelManager>.Instance.CurrentPlayableCharacters.Count; k++) {

				tmp2 = Singleton<LevelManager>.Instance.CurrentPlayableCharacters [k];

				if (k <= 0) {
					leaderPosition = new Vector3 (StartingPosition.transform.position.x, tmp2.transform.position.y, StartingPosition.transform.position.z);
					tmp.transform.position = new Vector3 (tmp.transform.position.x, tmp2.transform.position.y, StartingPosition.transform.position.z);
					Singleton<LevelManager>.Instance.CurrentPlayableCharacters [k].GetComponent<PlayableCharacter> ().SetInitialPosition (leaderPosition);
				} else {
					Vector3 newPosinSwarm = minionXZC_Displacement (k);
					Singleton<LevelManager>.Instance.CurrentPlayableCharacters [k].GetComponent<PlayableCharacter> ().SetInitialPosition(new Vector3 (leaderPosition.x - newPosinSwarm.x, tmp.transform.position.y, StartingPosition.transform.position.z + newPosinSwarm.y));
				}
			}

			Instantiate (GameControll.instance._vfxControll.characterSpawnedAppear, tmp.transform.position, Quaternion.identity);

			AudioClip characterSpawnSFXAudioClip = GameControll.instance._sfxControll.GetCharacterSpawns ();
			if (characterSpawnSFXAudioClip != null)
				AudioSource.PlayClipAtPoint (characterSpawnSFXAudioClip, Camera.main.transform.position);
			characterSpawnSFXAudioClip = GameControll.instance._sfxControll.GetInterfaceSpawns ();
			if (characterSpawnSFXAudioClip != null)
				AudioSource.PlayClipAtPoint (characterSpawnSFXAudioClip, Camera.main.transform.position);
		}

		public void InstantiateAnimalMesh(PlayableCharacter _instance, string animalName)
		{
			GameObject Mesh3d = Instantiate(Resources.Load("CharacterModels/Character_" + animalName), _instance.GetComponent<Jumper>().pivotStrechCharacter.transform) as GameObject;
			_instance.GetComponent<PlayerMinion>().mesh3d = Mesh3d;
			Mesh3d.transform.position = _instance.GetComponent<Jumper>().pivotLookCharacter.transform.position;
			Mesh3d.AddComponent<BlinkEyes>();
			Mesh3d.layer = LayerMask.NameToLayer("Character");

		}

        public void addCharacter(int id, string type)
        {
            Vector3 leaderPosition = CurrentPlayableCharacters[0].transform.position;
			PlayableCharacter tmp = null;
			// Only the null-type branch creates a character; a non-null type leaves tmp null and
			// the transform access below fails.
			int i = UnityEngine.Random.Range (0, StampedeBase.Count);
			if (type != null) {
			} else {
				tmp = Instantiate (Resources.Load<PlayableCharacter> ("PlayerZooCharacter"));
				InstantiateAnimalMesh (tmp, StampedeBase[i].animalName);
			}

			Vector3 newPosinSwarm = minionXZC_Displacement(CurrentPlayableCharacters.Count);
			// New followers appear one unit above the leader height so they drop into place.
			tmp.transform.position = new Vector3 (leaderPosition.x - newPosinSwarm.x, leaderPosition.y + 1, StartingPosition.transform.position.z + newPosinSwarm.y);
			tmp.SetInitialPosition(tmp.transform.position);
			tmp.GetComponent<PlayerMinion>().id = id;

			if (CurrentPlayableCharacters.Count >= 1) {
				tmp.transform.localScale = new Vector3(tmp.transform.localScale.x - 0.25f, tmp.transform.localScale.y - 0.25f, tmp.transform.localScale.z - 0.25f);
			}

			CurrentPlayableCharacters.Add (tmp);

			Instantiate (GameControll.instance._vfxControll.characterSpawnedAppear, tmp.transform.position, Quaternion.identity, tmp.transform);

			AudioClip characterSpawnSFXAudioClip = GameControll.instance._sfxControll.GetCharacterSpawns ();
			if (characterSpawnSFXAudioClip != null)
				AudioSource.PlayClipAtPoint (characterSpawnSFXAudioClip, Camera.main.transform.position);
			characterSpawnSFXAudioClip = GameControll.instance._sfxControll.GetInterfaceSpawns ();
			if (characterSpawnSFXAudioClip != null)
				AudioSource.PlayClipAtPoint (characterSpawnSFXAudioClip, Camera.main.transform.position);

			GameControll.instance.matchCounter += GameControll.instance.doMatcValue;
			if (GameControll.instance._guiManager.matchScore != null) {
				GameControll.instance._guiManager.matchScore.text = GameControll.instance.matchCounter.ToString() + " Matches";
			}

			// A new follower copies the leader's invulnerability tag and colour.
			if (CurrentPlayableCharacters [0].CompareTag ("Invulnerability")) {
				tmp.tag = "Invulnerability";
				tmp.GetComponent<PlayerMinion> ().meshMaterial.material.color = Color.red;
			}

			// Copying the leader's velocity stops the newcomer from starting at rest and falling
			// behind.
			tmp.GetComponent<RigidbodyInterface> ().Velocity = CurrentPlayableCharacters [0].GetComponent<RigidbodyInterface> ().Velocity;

			MaxSwarmAlive ();

			GameControll.instance._guiManager.UpdateStampedeCounter(CurrentPlayableCharacters.Count);
        }

		/// <summary>
		/// Resets the level when all characters were lost
		/// </summary>
		public virtual void ResetLevel()
		{
            InstantiateCharacters();
            PrepareStart();
		}

		/// <summary>
		/// Activates the control zone matching the control scheme
		/// </summary>
		protected virtual void ManageControlScheme()
		{
			// we check the character's control mode and activate relevant control zones
			string buttonName = string.Empty;
			switch (ControlScheme)
			{						
				case Controls.SingleButton:
					buttonName = "Canvas/MainActionButton";
					break;
				case Controls.LeftRight:
					buttonName = "Canvas/LeftRight";
					break;
				case Controls.Swipe:
					buttonName = "Canvas/SwipeZone";
					break;
			}
			if (GUIManager.Instance == null)
			{
				return;
			}
			if (GUIManager.Instance.transform.Find(buttonName) == null)
			{
				return;
			}
			GUIManager.Instance.transform.Find(buttonName).gameObject.SetActive(true);		
		}

		/// <summary>
		/// Every frame, checks if the character should be accelerating and accelerate it if needed
		/// </summary>
		public virtual void Update()
		{
            _savedPoints = GameManager.Instance.Points;
            _started = System.DateTime.UtcNow;

			// the level only runs once the game is in progress
			if (GameManager.Instance.Status == GameManager.GameStatus.GameInProgress)
			{
				// we add the distance traveled between the previous and this frame
				DistanceTraveled = DistanceTraveled + (Speed * Time.deltaTime);
				// we accelerate our character
				if (Speed < MaximumSpeed)
				{
					// Speed can pass MaximumSpeed by up to one frame's increase, and AddSpeed or
					// SetSpeed are not capped.
					Speed += SpeedAcceleration * Time.deltaTime;
				}
							
				// if enough time has passed on a speed factor, we reset it
				HandleSpeedFactor();

				RunningTime += Time.deltaTime;
			}
		}

		/// <summary>
		/// Changes the level's speed to the new one in parameters
		/// </summary>
		/// <param name="newSpeed">New speed.</param>
		public virtual void SetSpeed(float newSpeed)
		{
			Speed = newSpeed;
		}

		/// <summary>
		/// Adds the specified speed the to current level speed
		/// </summary>
		/// <param name="speedAdded">Speed added.</param>
		public virtual void AddSpeed(float speedAdded)
		{
			Speed += speedAdded;
		}

		/// <summary>
		/// If someone calls this, the speed factor will be applied to the current speed until a duration of time has passed
		/// </summary>
		/// <param name="factor">Factor.</param>
		/// <param name="duration">Duration.</param>
		public virtual void TemporarilyMultiplySpeed(float factor, float duration)
		{
			// Calling again while a factor is active keeps the first saved speed, so stacked
			// boosts multiply that base rather than the boosted speed.
			_temporarySpeedFactor = factor;
			_temporarySpeedFactorRemainingTime = duration;	
			if (!_temporarySpeedFactorActive)
			{
				_temporarySavedSpeed = Speed;
			}
			Speed = _temporarySavedSpeed * _temporarySpeedFactor;
			_temporarySpeedFactorActive = true;
		}

		/// <summary>
		/// Handles temporary speed factors
		/// </summary>
		protected virtual void HandleSpeedFactor()
		{
			if (_temporarySpeedFactorActive)
			{
				if (_temporarySpeedFactorRemainingTime <= 0)
				{
					_temporarySpeedFactorActive = false;
					// Restoring the saved speed drops any acceleration that built up during the
					// boost.
					Speed = _temporarySavedSpeed;
				}
				else
				{
					_temporarySpeedFactorRemainingTime -= Time.deltaTime;
				}
			}
		}

		/// <summary>
		/// Checks if an object's bounds are within the level's recyle bounds
		/// </summary>
		/// <returns><c>true</c>, if recycle condition was checked, <c>false</c> otherwise.</returns>
		/// <param name="objectBounds">Object bounds.</param>
		/// <param name="destroyDistance">Destroy threshold.</param>
		public virtual bool CheckRecycleCondition(Bounds objectBounds, float destroyDistance)
		{
			_tmpRecycleBounds = RecycleBounds;
			// The recycle box grows by destroyDistance on every axis; true means the object lies
			// wholly outside it.
			_tmpRecycleBounds.extents += Vector3.one * destroyDistance;
			if (objectBounds.Intersects(_tmpRecycleBounds) )
			{
				return false;
			}
			else
			{
				return true;
			}			
		}

		/// <summary>
		/// Checks if an object's bounds are within the level's death bounds
		/// </summary>
		/// <returns><c>true</c>, if death condition was checked, <c>false</c> otherwise.</returns>
		/// <param name="objectBounds">Object bounds.</param>
		public virtual bool CheckDeathCondition(Bounds objectBounds)
		{
			// True means the object lies wholly outside the death bounds.
			if (objectBounds.Intersects(DeathBounds) )
			{
				return false;
			}
			else
			{
				return true;
			}			
		}

		/// <summary>
		/// Represents what should be done when Player wants to go to the specified level
		/// </summary>
		public virtual void GotoLevel(string levelName)
		{
			GUIManager.Instance.FaderOn(true,OutroFadeDuration);	
			StartCoroutine(GotoLevelCo(levelName));	
		}

		/// <summary>
		/// Represents the transition to the next level after a short time
		/// </summary>
		protected virtual IEnumerator GotoLevelCo(string levelName)
		{
			if (Time.timeScale > 0.0f)
			{
				yield return new WaitForSeconds(OutroFadeDuration);	
			}	
			GameManager.Instance.UnPause();
			// we trigger a loading screen with the name of the target level
			if (levelName == null || levelName == "")
			{
				LoadingSceneManager.LoadScene("StartScreen");
			}
			else
			{
				LoadingSceneManager.LoadScene(levelName);	
			}			
		}

		/// <summary>
		/// Represents the actions to perform when the Game Over happens
		/// </summary>
		public virtual void GameOverAction()
		{
                GameManager.Instance.UnPause();
				GotoLevel(SceneManager.GetActiveScene().name);
		}

		/// <summary>
		/// Represents the actions to perform when the character lost a life but there are lives left
		/// </summary>
		public virtual void LifeLostAction()
		{
			ResetLevel();
		}

		/// <summary>
		/// Kills the characters, kills it if it's the leader and that no other characters are left to take the lead
		/// </summary>
		public virtual void KillCharacter(PlayableCharacter player, bool deathZone)
        {
			// When coolDownDie is set, a second hit inside the cooldown does not kill and instead
			// puts the character back in formation; the leader goes back to the exact start.
			GameControll.instance._guiManager.DesactivatePowTime ();

			// A hit from anything but the death zone also starts a short blinking invulnerability
			// for the herd.
			if (!deathZone && CurrentPlayableCharacters.Count > 0) {
				Invulnerability ();
			}
			if (!coolDownDie) {
				StartCoroutine (KillCharacterCo (player));
				CoolDownDie ();
			} else {
				if (player != CurrentPlayableCharacters [0]) {
					player.transform.position = new Vector3 (StartingPosition.transform.position.x, CurrentPlayableCharacters [0].transform.position.y + 2, StartingPosition.transform.position.z);
				} else {
					player.transform.position = StartingPosition.transform.position;
				}
			}
			// Runs before KillCharacterCo removes the character, so the formation is rebuilt again
			// there if the leader died.
			reshapeSwarm ();

			GUIManager.Instance.ResetCorner ();

			GameControll.instance._guiManager.UpdateStampedeCounter(CurrentPlayableCharacters.Count);

			GameControll.instance._guiManager.SetCornerMessage(GameControll.instance.HashTableLang.GetUITextTutorial("MSG_LoseMinion"), 2);

		}

		[SerializeField]
		private float timeInvulnerability = 3;

		void Invulnerability(){

			invulnerability = true;

			(GameControll.instance._levelManager.CurrentPlayableCharacters [0]).transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);

			for (int i = 0; i < GameControll.instance._levelManager.CurrentPlayableCharacters.Count; i++) {
				PlayerMinion tmp2 = (GameControll.instance._levelManager.CurrentPlayableCharacters [i]).gameObject.GetComponent<PlayerMinion> ();
				tmp2.mesh3d.GetComponent<Renderer> ().material.SetFloat ("_GlowFade", 0);
				tmp2.tag = "Invulnerability";
			}

			for (int i = 0; i < Singleton<LevelManager>.Instance.CurrentPlayableCharacters.Count; i++) {
				PlayerMinion tmp2 = (GameControll.instance._levelManager.CurrentPlayableCharacters [i]).gameObject.GetComponent<PlayerMinion> ();
				tmp2.mesh3d.GetComponent<Renderer> ().material.SetFloat ("_BlinkingFrequency", 15);
			}
			StartCoroutine (DesactivateInvulnerability ());
		}

		IEnumerator DesactivateInvulnerability(){
			
				yield return new WaitForSeconds (timeInvulnerability);
				// A power-up's invulnerability still running is left to end on its own.
				invulnerability = invulnerabilityCo != null;

			for (int i = 0; i < Singleton<LevelManager>.Instance.CurrentPlayableCharacters.Count; i++) {
				PlayerMinion tmp2 = (GameControll.instance._levelManager.CurrentPlayableCharacters [i]).gameObject.GetComponent<PlayerMinion> ();
				if (tmp2.mesh3d != null) {
					tmp2.mesh3d.GetComponent<Renderer> ().material.SetFloat ("_BlinkingFrequency", 0);
				}
				Singleton<LevelManager>.Instance.CurrentPlayableCharacters [i].tag = "Player";
			}
		}
		

		

		/// <summary>
		/// Kills and remove the character from the scene and checks if more characters are available in the swarm
		/// </summary>
		protected virtual IEnumerator KillCharacterCo(PlayableCharacter player)
		{
			bool wasTheLeader = false;
			Instantiate (GameControll.instance._vfxControll.characterShrinks, player.transform.position, Quaternion.identity,player.transform);

			AudioClip characterDieSFXAudioClip = GameControll.instance._sfxControll.GetCharacterDies ();
			if (characterDieSFXAudioClip != null)
				AudioSource.PlayClipAtPoint (characterDieSFXAudioClip, Camera.main.transform.position);

            // The leader is checked before removal, because afterwards index 0 already holds the
            // next character.
            if (CurrentPlayableCharacters.Count > 0 && player == Singleton<LevelManager>.Instance.CurrentPlayableCharacters[0])
            {
                wasTheLeader = true;			
			} 

			Singleton<LevelManager>.Instance.CurrentPlayableCharacters.Remove (player);
			player.Die ();

			// A zero wait defers the rest to the next frame, after Die has run.
			yield return new WaitForSeconds (0f);

			if (Singleton<LevelManager>.Instance.CurrentPlayableCharacters.Count == 0) {
				AllCharactersAreDead ();
			} else if (wasTheLeader) {
				reshapeSwarm ();
				CurrentPlayableCharacters [0].transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
			}

			for (int i = 0; i < CurrentPlayableCharacters.Count; i++) {
				CurrentPlayableCharacters [i].GetComponent<PlayerMinion> ().DesactivateCharactersGlow ();
			}
		}

		/// <summary>
		/// Triggers the LifeLost event, and triggers the game over event if no lives are left.
		/// </summary>
		protected virtual void AllCharactersAreDead()
		{
			// we instantiate the explosion effect at the camera's position so it's properly oriented and visible
			if (GameControll.instance._vfxControll.allCharactersDie != null) {
				GameObject vFX = Instantiate (GameControll.instance._vfxControll.allCharactersDie);
				vFX.transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
			}                

			// we trigger a LifeLost game event
			GameManager.Instance.SetStatus(GameManager.GameStatus.LifeLost);
			MMEventManager.TriggerEvent(new MMGameEvent("LifeLost"));

            _started = System.DateTime.UtcNow;
            // Restores the points saved in Update, which is the value from the last frame before
            // this loss.
            GameManager.Instance.SetPoints(_savedPoints);
			// we remove one life from the character
			GameManager.Instance.LoseLives(1);

			// if we have 0 lives left or less, we trigger a GameOver
			if (GameManager.Instance.CurrentLives<=0)
			{
				GUIManager.Instance.SetGameOverScreen(true);
				GameManager.Instance.SetStatus(GameManager.GameStatus.GameOver);
				MMEventManager.TriggerEvent(new MMGameEvent("GameOver"));
			}
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{

		}

		/// <summary>
		/// Maps a swarm index to an offset: x is how far behind the leader, y is the sideways z
		/// offset, z is a column value. Example with swarmRows 5, DistanceBetweenCharacters 1,
		/// DistanceBetweenSwarmRows 1: index 2 gives xVal 2, zVal 1, mulXFac 1, so y = -1 and x = 1
		/// before noise; index 3 gives y = +1.
		/// </summary>
		public Vector3 minionXZC_Displacement(int minionID){
			Vector3 newDisplacement = new Vector3(0f,0f,0f);

			// A remainder of zero is mapped to swarmRows, so xVal runs 1..swarmRows rather than
			// 0..swarmRows-1.
			int xVal = (minionID) % swarmRows;
			if (xVal == 0) { xVal = swarmRows; }
			// Index 0 yields zVal 0, so callers pass indices from 1 upward for followers and place
			// the leader separately.
			int zVal = (int)Math.Ceiling((float)minionID / swarmRows);
			float X = 0;
			int mulXFac = (int)Math.Floor((float)xVal / 2);

			if (xVal == 1) {
				newDisplacement.z = 0.5f;
				X = DistanceBetweenCharacters / 2;
			} else if (mulXFac % 2 == 0) {
				newDisplacement.z = 0.5f;
				X = DistanceBetweenCharacters / 2;
			} else {
				newDisplacement.z = 0.25f;
				X = 0;
			}

			if (xVal == 1) {
				newDisplacement.y = 0;
				newDisplacement.x = (zVal * DistanceBetweenCharacters) + X;
			} else if (xVal % 2 == 0) {
				// Even slots go to one side (negative) and odd slots above 1 to the other, so the
				// herd fans out from the centre line.
				mulXFac = mulXFac * -1;
				newDisplacement.y = DistanceBetweenSwarmRows * mulXFac;
				newDisplacement.x = (zVal * DistanceBetweenCharacters) + X;
			} else {
				newDisplacement.y = DistanceBetweenSwarmRows * mulXFac;
				newDisplacement.x = (zVal * DistanceBetweenCharacters) + X;
			}

			// minionID/swarmRows is integer division, so Mathf.Ceil has no effect here; the random
			// noise makes each call give a slightly different result for the same index.
			newDisplacement.z = Mathf.Ceil(minionID/swarmRows) + newDisplacement.z + UnityEngine.Random.Range (0f, maxNoiseBetweenSwarmCols);
			newDisplacement.x = newDisplacement.x + UnityEngine.Random.Range (0f, maxNoiseBetweenSwarmRows);

			return newDisplacement;
		}

		/// <summary>
		/// Same slot arithmetic as minionXZC_Displacement without distances or noise; index 6 with
		/// swarmRows 5 gives 1 + 0.5 = 1.5.
		/// </summary>
		public float minionColumn(int minionID){
			int xVal = (minionID) % swarmRows;
			if (xVal == 0) { xVal = swarmRows; }
			float X = 0;
			int mulXFac = (int)Math.Floor((float)xVal / 2);

			if (xVal == 1) {
				X = 0.5f;
			} else if (mulXFac % 2 == 0) {
				X = 0.5f;
			} else {
				X = 0;
			}

			return Mathf.Ceil(minionID/swarmRows) +  X;
		}

		/// <summary>
		/// Re-anchors the leader on the starting x and z and sets each follower's target behind it.
		/// Followers snap only in z here; their x is left to SetInitialPosition to reach.
		/// </summary>
		public void reshapeSwarm(){
			PlayableCharacter tmp;
			Vector3 auxPos = new Vector3(0f,0f,0f);

			for (int i = 0; i < Singleton<LevelManager>.Instance.CurrentPlayableCharacters.Count; i++) {

				tmp = Singleton<LevelManager>.Instance.CurrentPlayableCharacters [i];

				if (i <= 0) {
					auxPos = new Vector3 (StartingPosition.transform.position.x, tmp.transform.position.y, StartingPosition.transform.position.z);
					tmp.transform.position = new Vector3 (tmp.transform.position.x, tmp.transform.position.y, StartingPosition.transform.position.z);
					Singleton<LevelManager>.Instance.CurrentPlayableCharacters [i].GetComponent<PlayableCharacter> ().SetInitialPosition (auxPos);
				} else {
					Vector3 newPosinSwarm = minionXZC_Displacement (i);
					tmp.transform.position = new Vector3 (tmp.transform.position.x, tmp.transform.position.y, StartingPosition.transform.position.z + newPosinSwarm.y);
					Singleton<LevelManager>.Instance.CurrentPlayableCharacters [i].GetComponent<PlayableCharacter> ().SetInitialPosition(new Vector3 (auxPos.x - newPosinSwarm.x, tmp.transform.position.y, StartingPosition.transform.position.z + newPosinSwarm.y));
				}
			}
		}

		public void onPowerUpMultiJump(int extraJumpNumber, float durationSeconds)
		{
			StartCoroutine (onPowerUpMultiJumpCoroutine(extraJumpNumber, durationSeconds));
			GameControll.instance._guiManager.PowTimeLeft (durationSeconds, "ExtraJump");
			GameControll.instance._vfxControll.PowerUpTrail(CurrentPlayableCharacters[0].GetComponentInChildren<ShadowControl>().transform, durationSeconds, "Jump");
			GameControll.instance._guiManager.SetCornerMessage(GameControll.instance.HashTableLang.GetUITextTutorial("MSG_PowJump"), 1);

		}

		public int extraJumps;
		public bool jumpPOW;

		private IEnumerator onPowerUpMultiJumpCoroutine(int extraJumpNumber, float durationSeconds)
		{
			jumpPOW = true;

			yield return new WaitForSeconds(durationSeconds);

			jumpPOW = false;
			// Expiry clears any unused extra jumps as well as the power-up flag.
			extraJumps = 0;
		}

		private IEnumerator invulnerabilityCo;
		[HideInInspector]
		public bool invulnerability;

		public void onPowerUpInvulnerability(float durationSeconds)
		{
			// Stopping the previous coroutine keeps an earlier, shorter pickup from ending
			// invulnerability early.
			if (invulnerabilityCo != null) {
				StopCoroutine (invulnerabilityCo);
			}
			invulnerabilityCo = onPowerUpInvulnerabilityCoroutine (durationSeconds);
			StartCoroutine (invulnerabilityCo);
			GameControll.instance._guiManager.PowTimeLeft (durationSeconds, "Invulnerability");
			GameControll.instance._vfxControll.PowerUpTrail(CurrentPlayableCharacters[0].GetComponentInChildren<ShadowControl>().transform, durationSeconds, "invulnerability");
			GameControll.instance._guiManager.SetCornerMessage(GameControll.instance.HashTableLang.GetUITextTutorial("MSG_PowInvulnerability"), 1);
		}

		private IEnumerator onPowerUpInvulnerabilityCoroutine(float durationSeconds)
		{
			invulnerability = true;

			yield return new WaitForSeconds(durationSeconds);

			invulnerability = false;
			invulnerabilityCo = null;
		}

		[HideInInspector]
		public float swarmShapeModifier = 1;

		public void onPowerUpReshapeSwarm(float swarmShapeModifierVal, float durationSeconds)
		{
			StartCoroutine (onPowerUpReshapeSwarmCoroutine(swarmShapeModifierVal,durationSeconds));
		}

		private IEnumerator onPowerUpReshapeSwarmCoroutine(float swarmShapeModifierVal, float durationSeconds)
		{
			swarmShapeModifier = swarmShapeModifierVal;
			// The spacing is multiplied and later divided by this pickup's own modifier; a modifier
			// of 0 divides by zero.
			DistanceBetweenCharacters = DistanceBetweenCharacters * swarmShapeModifier;
			DistanceBetweenSwarmRows = DistanceBetweenSwarmRows * swarmShapeModifier;
			reshapeSwarm ();

			yield return new WaitForSeconds(durationSeconds);

			DistanceBetweenCharacters = DistanceBetweenCharacters / swarmShapeModifierVal;
			DistanceBetweenSwarmRows = DistanceBetweenSwarmRows / swarmShapeModifierVal;
			swarmShapeModifier = 1;
			reshapeSwarm ();
		}
    }
}
