/*
 * Runs the UI for one runner level and its menus: points, distance left to the best score, hearts,
 * fruit-match icons, a power-up timer, and the pause, settings, store and buy windows. When the
 * level ends, CalculateFinalScore opens the score window and CalculateScoreDelay counts up the
 * coin total; ClaimCoins stores it and fades to the loading scene. On death the continue window
 * freezes time until the player pays coins or watches a rewarded video, whose result returns
 * through RewardType. Coins, best score and unlocked characters are kept in PlayerPrefs, and
 * windows switch Time.timeScale and canSelectCharacter, so open and close calls come in pairs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    /// <summary>
    /// A singleton class used to handle the GUI in the scene (pause, lives, icons, speedometer, etc)
    /// </summary>
    public class GUIManager : Singleton<GUIManager>, MMEventListener<MMGameEvent>
    {
        /// the pause screen object
        public GameObject PauseScreen;
        /// the screen that appears when the player dies
        public GameObject GameOverScreen;
        /// the container for the hearts (if any)
        public GameObject HeartsContainer;
        /// the pointsText object
        public Text PointsText;
        /// the level name text object
        public Text LevelText;
        /// the game countdown text object
        public Text CountdownText;

        public Text loading;
        /// the texture we use to fade when the player dies
        public Image Fader;

        /// <summary>
        /// Shows the stored "coins" value; UpdateCoins copies the same text into coinStore so both
        /// counters match.
        /// </summary>
        public Text coinCounter;
        [SerializeField]
        private Text coinStore;
        public Text stampedCounterText;
        public Text finalStampedeCounterText;
        public Text finalCoinsText;
        public Text matchScore;

        /// <summary>
        /// Frame around the best-score display; Initialize switches it to the second sprite when no
        /// best score has been stored yet.
        /// </summary>
        [SerializeField]
        private Image hs_Frame;
        [SerializeField]
        private Sprite[] HS_frameOptions;

        public Text highScoreText;
        private bool highScoeCompleted;
        /// <summary>
        /// Best score read once from "bestScore" in Initialize; Update compares the live points
        /// against it every frame.
        /// </summary>
        private int highscore;

        private float timeToReactivate;
        /// <summary>
        /// Time.time when StartGame ran; CalculateFinalScore subtracts it to report how long the
        /// level took.
        /// </summary>
        private float startTimePlay;

        /// <summary>
        /// Three icon slots for a fruit-match sequence, filled in order; on a triple, AfterMatch
        /// slides slots 0 and 2 onto slot 1.
        /// </summary>
        [SerializeField]
        private Image[] matches;
        /// <summary>
        /// Indexed 0, 1 and 2 for Watermelon, Blueberry and Orange in UpdateMatches.
        /// </summary>
        [SerializeField]
        private Sprite[] matchesTypes;
        [SerializeField]
        private Sprite lockMatch;

        /// <summary>
        /// Start positions of slots 0 and 2, saved in Initialize and restored by ResetMatches after
        /// AfterMatch has moved them.
        /// </summary>
        private Vector2 match1IniPos;
        private Vector2 match2IniPos;

        /// <summary>
        /// Index 0 is the ExtraJump icon and index 1 the Invulnerability icon, as chosen in
        /// PowTimeLeft.
        /// </summary>
        [SerializeField]
        private Sprite[] powImages;
        [SerializeField]
        private Image currentPow;

        [SerializeField]
        private GameObject mainScreenCanvas;        
        [SerializeField]
        private GameObject gameplayCanvas;

        public Text timeText;
        public Text currentCluster;
        public string lastCluster;

        //SHADOW IMAGE 
        [SerializeField]
        private Image shadowWinMain;
        [SerializeField]
        private Image shadowWinGameplay;
        //CONFIRMATION BUY 
        [SerializeField]
        private GameObject buyCharacterConfirmation;
        [SerializeField]
        private Text animalCostText;
		//WINDOWS
		[SerializeField]
		private GameObject  windowSettings;
		[SerializeField]
		private GameObject  windowPause;
		[SerializeField]
		private GameObject  windowScore;
		[SerializeField]
		private GameObject  windowStore;
		//BUTTONS
		[SerializeField]
		private GameObject buttonDouble;
		[SerializeField]
		private GameObject buttonWatchVideo;
		//UI CONTINUE ELEMENTS
		[SerializeField]
		private GameObject stampedeCounter;
		[SerializeField]
		private GameObject finalScoreOptions;
		[SerializeField]
		private GameObject continueOptions;
		[SerializeField]
		private GameObject claimButton;
		[SerializeField]
		private GameObject continueWithCoinsButton;

		[SerializeField]
		private GameObject cheatWindow;

        [SerializeField]
        private GameObject confirmationContinueWin;

		[SerializeField]
		private CornerFruit cornerFruit;
		[SerializeField]
		private Shake cornerStampede;
		[SerializeField]
		private MoveCorner cornerMessage;

        [SerializeField]
        private Text currentLevelTxt;

		[SerializeField]
		private GameObject gameplayElements;

        
        public ProgressLevel progressLevel;

        /// <summary>
        /// Set once a rewarded video has been shown, so later continue windows in this level offer
        /// only the coin option.
        /// </summary>
        private bool watchedContinue;
        /// <summary>
        /// Coin total shown on the score window and added to the stored coins by ClaimCoins; the
        /// double reward adds it to itself.
        /// </summary>
        private int finalCoins;

        public GameObject continueWindow;
        /// <summary>
        /// Set by ShowContinue and not cleared in this class; while set, opening the store stops
        /// the continue countdown and closing it restarts the countdown.
        /// </summary>
        private bool continueWindowShowed;

        /// <summary>
        /// Set when the double-coins animation starts, so DoubleCoinsCallback starts it at most
        /// once.
        /// </summary>
        private bool doubleCoinsDone;

        //ADS
        public bool openedStore;
        /// <summary>
        /// Cleared while a window covers the menu and set again when it closes, so character
        /// selection stays blocked behind windows.
        /// </summary>
        public bool canSelectCharacter = true;

        /// <summary>
        /// Rewarded video requested in Start; it stays null when offline, and ShowAd then falls
        /// back to hideVideoOption.
        /// </summary>
        private GoogleMobileAds.Api.RewardBasedVideoAd videoAd;
        /// <summary>
        /// Tells RewardType whether the video that just ended was for doubling coins or for
        /// continuing.
        /// </summary>
        private bool doubleRewardVideo;
        private GameObject[] AnzuAds;


        private int cheatCont;

        /// <summary>
        /// Base total for the double-coins count-up; it holds the last total shown by
        /// CalculateScoreDelay.
        /// </summary>
        private int temporalCoins;

        private float powEndTime;
        
        /// <summary>
        /// Preview instance of the character being offered; its parent is the preview stage, which
        /// is destroyed along with it.
        /// </summary>
        GameObject animalToBuy;
        int animalCost;
        string animalName;

        private global::CharacterData tempCharacter;
        private string lastMatch;
        private int matchCount;

        /// <summary>
        /// Kept so ResetMatches can stop a pending AfterMatch before it resets a newer sequence.
        /// </summary>
        private IEnumerator afterMatchCo;
        private IEnumerator powCo;

        public GameObject ScoreText;

        /// <summary>
        /// Number of paid continues in this level, sent with the finish analytics.
        /// </summary>
        private int continueTimes;
        // Use this for initialization
        void Start()
        {



            // Tutorial levels leave the level label alone.
            if (!GameControll.instance._levelManager.isTutorial)
            {
                // Level 31 and above shows the localized "Endless" label; lower levels show the
                // localized "Level" text followed by the number, for example level 7 gives that
                // text then "7".
                if (GameControll.instance._levelManager.currentLevel >= 31)
                {
                    currentLevelTxt.text = GameControll.instance.HashTableLang.GetUITextTutorial("Endless")  ;
                }
                else
                {
                    currentLevelTxt.text = GameControll.instance.HashTableLang.GetUITextTutorial("Level") + GameControll.instance._levelManager.currentLevel;

                }
            }

            // The ad is requested only when online; with no request, videoAd stays null and every
            // video offer falls back to the non-video buttons.
            if(Application.internetReachability!=NetworkReachability.NotReachable && InternetClass.hasConnection())
            {
                videoAd = GoogleMobileAdsController.Current.RequestRewardBasedVideo();
                Debug.Log(videoAd);
            }


        }

        /// <summary>
        /// Initializes the match positions, points, lives, coins and high score.
        /// </summary>
        public virtual void Initialize()
        {

            // Must run before any ResetMatches call, because those saved positions are written
            // back there.
            match1IniPos = matches[0].rectTransform.localPosition;
            match2IniPos = matches[2].rectTransform.localPosition;


            RefreshPoints();
            InitializeLives();
            showScoreWorld();

            // Hides the countdown only when its text is null.
            if ((CountdownText != null) && (CountdownText.text == null))
            {
                CountdownText.enabled = false;
            }
            if(GameControll.instance._guiManager.coinCounter!=null)
            {
                coinCounter.text=PlayerPrefs.GetInt("coins").ToString();

            }

            // A stored best of 0 means none recorded, which picks the second frame sprite.
            highscore = PlayerPrefs.GetInt("bestScore", 0);
            if (highscore == 0)
            {
                hs_Frame.sprite = HS_frameOptions[1];
            }
            
            highScoreText.text=highscore.ToString();
        }

        public void StartGame()
        {
            // Start time for the duration passed to the finish analytics.
            startTimePlay = Time.time;
            mainScreenCanvas.SetActive(false);
            gameplayCanvas.SetActive(true);
            // Hides the selected UI object, which is the button that started the game.
            EventSystem.current.currentSelectedGameObject.SetActive(false);
            GameControll.instance._levelManager.StartLevel();
        }
        public void showScoreWorld()
        {
            // Missing key reads as 0.
            int world = PlayerPrefs.GetInt("WorldScore");
            ScoreText.GetComponent<Text>().text = "" + world;
        }

        public void WaitOpenCheatWindow()
        {


            // Counts taps; every 20th tap opens the cheat window and starts the count again from
            // zero.
            cheatCont++;
            if (cheatCont >= 20)
            {
                OpenCheatWindow();
                cheatCont = 0;
            }
        }
        public void EnableNotification()
        {
            // A missing key counts as enabled (default 1), so the first tap turns notifications
            // off and shows the "Mute" child on the tapped button.
            if (PlayerPrefs.GetInt("notificationEnabled", 1) == 0)
            {
                PlayerPrefs.SetInt("notificationEnabled", 1);
                EventSystem.current.currentSelectedGameObject.transform.Find("Mute").gameObject.SetActive(false);
            }
            else
            {
                PlayerPrefs.SetInt("notificationEnabled", 0);
                EventSystem.current.currentSelectedGameObject.transform.Find("Mute").gameObject.SetActive(true);
            }

        }

        public void OpenCheatWindow()
        {
            shadowWinMain.gameObject.SetActive(true);
            cheatWindow.SetActive(true);


        }

        
        public void CalculateFinalScore(bool finalLevel)
        {

            HideGamePlayElements();
            // The punch runs on independent update so it animates even if timeScale was 0 when the
            // level ended; timeScale is then set back to 1.
            windowScore.SetActive(true);
            windowScore.transform.DOPunchScale(windowScore.transform.localScale * .2f, .2f, 2, .5f).SetUpdate(/*isIndependentUpdate:*/ true);
            Time.timeScale = 1;

            

            // Each character still in the stampede is worth 10 coins, e.g. 4 characters give 40
            // extra coins.
            int stampedCounter =GameControll.instance._levelManager.CurrentPlayableCharacters.Count;

            finalStampedeCounterText.text = "" + stampedCounter;
            finalCoinsText.text = "" + GameControll.instance._levelManager.currentCoins;

            int coinsBeAdded =stampedCounter*10;
            StartCoroutine(CalculateScoreDelay(coinsBeAdded, false));

            var timeToFinish = Time.time - startTimePlay;

            bool isBestScore = false;


            // Points are truncated to int before the compare and the save; only a strictly higher
            // value replaces the stored best.
            if (PlayerPrefs.GetInt("bestScore",0) < (int)Singleton<GameManager>.Instance.Points)
            {
                PlayerPrefs.SetInt("bestScore", (int)Singleton<GameManager>.Instance.Points);
                isBestScore = true;
            }


            // Analytics are sent only for a real finish; RewardType passes false when a continue
            // video was skipped. The coin figure is extra plus level coins, e.g. 40 + 25 = 65.
            if (finalLevel)
            {
                GameControll.instance.GA_finishLevel(GameControll.instance.currentLevel, GameControll.instance.maxLevel, stampedCounter, (int)Singleton<GameManager>.Instance.Points, (int)timeToFinish, false,isBestScore, lastCluster, GameControll.instance._levelManager.MaxSwarm,continueTimes, coinsBeAdded+GameControll.instance._levelManager.currentCoins);
            }


        }


        //Display the amount of coins in the GUI during level
        IEnumerator CalculateScoreDelay(int extraCoins, bool isDouble)
        {
            Debug.Log("Calculate Score CALLBACK");


            // First run: shows the claim or double options and sets the total, e.g. 25 level coins
            // + 40 extra = 65.
            if (!isDouble)
            {
                EndScore();
                
                finalCoins = GameControll.instance._levelManager.currentCoins + extraCoins; //The final coins win Text to show are the current plus the coineds gained
            }
            else
            {
                // Double run: extraCoins equals finalCoins, so with 65 the total becomes 130 and
                // the count-up runs from 66 to 130, starting from temporalCoins left by the first
                // run.
                doubleCoinsDone = true;

                // temporalCoins is still 0 only when the first run added nothing, so the double
                // run then starts from the level coins.
                if (temporalCoins == 0)
                {
                    temporalCoins = GameControll.instance._levelManager.currentCoins; //starts with the coins of the level 
                }

                finalCoins += extraCoins; //The final coins win Text to show are the current plus the coineds gained

            }

            
            // With no extra coins the loop below never runs and the total is just the level coins.
            if (extraCoins == 0)
                finalCoins = GameControll.instance._levelManager.currentCoins;

            
            
            // Scaled wait; both callers set timeScale to 1 first so it ends.
            yield return new WaitForSeconds(1f);
            GameControll.instance._sfxControll.AddCoins(GameControll.instance._levelManager.CurrentPlayableCharacters.Count); //coins audio

            float t = 0;            
            int scoreCoin = 0;

            int tempCounter = 10;
            int _tempFinalCoins = 0;

            int stampedeCounter =GameControll.instance._levelManager.CurrentPlayableCharacters.Count;


            while (scoreCoin < extraCoins)
            {
                // The step of 300 per second crosses 1 on nearly every frame, so the count rises
                // about one coin per frame; 40 coins take about 40 frames.
                t = t + Time.deltaTime * 300;
                if (t >= 1)
                {

                    scoreCoin++;
                    if (!isDouble)
                    {
                        // Every 10 coins the shown stampede count drops by one, so 4 characters
                        // tick down to 0 as 40 coins count up.
                        if (scoreCoin >= tempCounter)
                        {
                            tempCounter = tempCounter + 10;
                            stampedeCounter = stampedeCounter - 1;
                        }

                        finalStampedeCounterText.text = "" + stampedeCounter;
                        _tempFinalCoins = scoreCoin + GameControll.instance._levelManager.currentCoins;
                        
                        

                    }
                    else
                    {
                        _tempFinalCoins = scoreCoin + temporalCoins;
                    }
                        finalCoinsText.text = "" + _tempFinalCoins;

                    t = 0;

                }

                yield return null;

            }

            // Stores the last total shown as the base for a later double run.
            temporalCoins = _tempFinalCoins;
            


        }

        public void EndScore()
        {
            // Online, the options with the double-coins video are shown and the plain claim button
            // is hidden; offline only the claim button shows.
            if(Application.internetReachability!=NetworkReachability.NotReachable && InternetClass.hasConnection())
            {
                finalScoreOptions.SetActive(true);
                claimButton.SetActive(false);
            }
            else
            {
                finalScoreOptions.SetActive(false);
                claimButton.SetActive(true);
            }
            
        }

        public void DoubleCoins()
        {

			// RewardType reads this flag to send the video result to the double-coins flow.
			doubleRewardVideo = true;
            

            ShowAd("double");

			
            
        }


        public void DoubleCoinsCallback()
        {
            Time.timeScale = 1;

            finalScoreOptions.SetActive(false);
            claimButton.SetActive(true);



            // Doubles by counting up an extra amount equal to the current total, guarded so it
            // happens once.
            int coinsBeAdded = finalCoins;
            if (!doubleCoinsDone)
            {
                StartCoroutine(CalculateScoreDelay(coinsBeAdded, true));
            }

        }

        public void HideGamePlayElements()
        {
          gameplayElements.SetActive(false);
          cornerFruit.ResetMatch();
         }

        public void ClaimCoins()
        {
            

            Debug.Log("Cargar las monedas finales  " + finalCoins);
            Debug.Log("Guardadas "+PlayerPrefs.GetInt("coins",0));

            // Adds the final total to the stored coins, counts one more claim, then fades out and
            // loads the loading scene.
            PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins", 0) + finalCoins);

            int _claims = PlayerPrefs.GetInt("claims", 0) + 1;

            PlayerPrefs.SetInt("claims", _claims);
            LoadNextLevel();
        }

        public void PowTimeLeft(float duration, string type)
        {

            currentPow.gameObject.SetActive(true);

            // An unlisted type keeps the previous sprite but still starts the timer.
            switch (type)
            {
                case "ExtraJump":
                    currentPow.sprite = powImages[0];
                    break;
                case "Invulnerability":
                    currentPow.sprite = powImages[1];
                    break;
            }


            // End time uses scaled Time.time, so the countdown stops while timeScale is 0.
            powEndTime = Time.time + duration;


            // A power that is still counting down hands the icon over to the new one.
            if (powCo != null)
                StopCoroutine(powCo);
            powCo = DecreasePowDuration();
            StartCoroutine(powCo);

        }


        IEnumerator DecreasePowDuration()
        {
            // Works out the full length once, so the fill goes from 1 down to 0. A new power stops
            // this coroutine and starts its own with its own total.
            float totalDuration = powEndTime - Time.time;
            // A duration of 0 or less skips the loop and hides the icon at once; a 5 s power shows
            // a fill of 0.6 after 2 s.
            while (powEndTime > Time.time)
            {
                float leftTime = powEndTime - Time.time;

                currentPow.fillAmount = leftTime / totalDuration;
                yield return new WaitForEndOfFrame();

            }
            currentPow.gameObject.SetActive(false);

        }

        public void DesactivatePowTime()
        {

            currentPow.gameObject.SetActive(false);
            // Fill goes back to full for the next power.
            currentPow.fillAmount = 1;
        }

        public void UpdateStampedeCounter(int amount)
        {
            cornerStampede.ShakeElements(amount);
        }

        public void Update()
        {
            // Writes the raw game time each frame.
            timeText.text = Time.time.ToString();
            int currentscore = (int)Singleton<GameManager>.Instance.Points;
            // Below the best it shows the gap, e.g. best 500 and current 320 show "180"; at or
            // above it shows the points text with its unit.
            if (currentscore < highscore)
            {
                highScoreText.text = "" + (highscore - currentscore);
            }
            else
            {
                highScoreText.text = PointsText.text;
            }
        }

        public void OpenWindowSeetings()
        {

			// The same window sound plays on open and close.
			GameControll.instance._sfxControll.OpenWindow();

			shadowWinMain.gameObject.SetActive(true);
			windowSettings.SetActive(true);
			windowSettings.transform.DOPunchScale (windowSettings.transform.localScale*.2f , .2f , 2, .5f);

            canSelectCharacter = false;
		}

		public void CloseWindowSettings()
        {
			GameControll.instance._sfxControll.OpenWindow();

            
			shadowWinMain.gameObject.SetActive(false);
            windowSettings.SetActive(false);


			canSelectCharacter = true;

        }

		public void OpenPauseWindow()
        {
            
			GameControll.instance._sfxControll.PauseSong();

			GameControll.instance._sfxControll.OpenWindow();

            shadowWinGameplay.gameObject.SetActive(true);
			windowPause.SetActive(true);
			// Independent update so the punch still plays after timeScale is set to 0 below.
			windowPause.transform.DOPunchScale (windowPause.transform.localScale * .2f , .2f , 2, .5f).SetUpdate(/*isIndependentUpdate:*/true);


            
        
            Singleton<GameManager>.Instance.isPause = true;
            Time.timeScale = 0f;
        }

        public void ResumeGame()
        {
			GameControll.instance._sfxControll.OpenWindow();

            // Undoes the pause set by OpenPauseWindow: game manager flag, music, window and
            // timeScale.
            Singleton<GameManager>.Instance.UnPause();

            

            GameControll.instance._sfxControll.UnPause();

            shadowWinGameplay.gameObject.SetActive(false);
            windowPause.SetActive(false);

            Singleton<GameManager>.Instance.isPause=false;
            
            Time.timeScale=1f;

        }

        public void BackToMenu()
        {
            
            // Leaves the same way as a finished level, with the fade and the loading scene.
            LoadNextLevel();
        }
        
        public void ConfirmationCharacter(int cost,  string _animalName,global::CharacterData _character)
        {

            // Only one preview stage is kept. A previous one is destroyed with its animal before the
            // new one is loaded.
            if (animalToBuy != null)
            {
                Destroy(animalToBuy.transform.parent.gameObject);
            }


			tempCharacter = _character;


            canSelectCharacter = false;


            animalCostText.text = cost.ToString();
            animalCost = cost;
            animalName = _animalName;
            shadowWinMain.gameObject.SetActive(true);

            buyCharacterConfirmation.SetActive(true);
			buyCharacterConfirmation.transform.DOPunchScale(buyCharacterConfirmation.transform.localScale*.2f , .2f , 2, .5f);

			// Loads the stage prefab and then "CharacterModels/Character_" plus the name under it,
			// e.g. name X loads "CharacterModels/Character_X".
			GameObject previewStage=Instantiate(Resources.Load("MainSceenCharacter") as GameObject, buyCharacterConfirmation.transform);

            animalToBuy = Instantiate(Resources.Load("CharacterModels/Character_" + animalName) as GameObject, previewStage.transform);

            animalToBuy.layer=LayerMask.NameToLayer("UI");
            animalToBuy.AddComponent<BlinkEyes>();
			// Stage placed from the animal's position, 100 up and 600 back, and scaled 400 times
			// to fill the window.
			previewStage.transform.localPosition  =  new Vector3(0,animalToBuy.transform.position.y+100,animalToBuy.transform.position.z-600);
			previewStage.transform.localScale  =  new Vector3(400,400,400);

            

            
        }

        public void CloseConfirmation()
        {
			GameControll.instance._sfxControll.OpenWindow();
            canSelectCharacter = true;

            shadowWinMain.gameObject.SetActive(false);

            buyCharacterConfirmation.SetActive(false);
            // Destroys the preview stage with its animal, so it expects ConfirmationCharacter to
            // have run first.
            Destroy(animalToBuy.transform.parent.gameObject);
        }

        public void OpenStore()
        {
			GameControll.instance._sfxControll.OpenWindow();
            // Pauses the continue countdown while the store is open; CloseStore restarts it with
            // 6.
            if (continueWindowShowed)
            {
                continueWindow.GetComponent<ContinueController>().StopCounter();
            }
            openedStore = true;
			canSelectCharacter = false;
			windowStore.SetActive(true);

		}

		public void CloseStore()
        {
			GameControll.instance._sfxControll.OpenWindow();

            if (continueWindowShowed)
            {
                continueWindow.GetComponent<ContinueController>().RestartCounter(6);
            }
            // Refreshes characters and coin counters after possible purchases in the store.
            GetComponent<SelectCharacter>().UpdateCharacters(animalName);
            openedStore = false;
            UpdateCoins();
			windowStore.SetActive(false);

            // Selection stays blocked for another half second of scaled time after closing.
            StartCoroutine(CloseStoreWait());
        }

        IEnumerator CloseStoreWait()
        {

            yield return new WaitForSeconds(.5f);
            canSelectCharacter = true;
        }


        public void BuyCharacter()
        {

            GameControll.instance._sfxControll.OpenWindow();
            // Compares the price with stored coins; if they are too few, the store opens instead.
            if (PlayerPrefs.GetInt("coins") >= animalCost)
            {

                GameControll.instance._sfxControll.SpendCoins();
                GameControll.instance.GA_extraCharOpen(GameControll.instance.currentLevel, GameControll.instance.maxLevel, tempCharacter.cost, tempCharacter.animalName); //GA_CharacterAcquired

                // Unlock flag key is the animal name followed by "Item", set to 1.
                PlayerPrefs.SetInt(animalName + "Item", 1);
                GetComponent<SelectCharacter>().UpdateCharacters(animalName);
                int _coins = PlayerPrefs.GetInt("coins", 0) - animalCost;
                PlayerPrefs.SetInt("coins", _coins);

                UpdateCoins();

                CloseConfirmation();

				GameControll.instance._levelManager.AddAnimalBought(tempCharacter);


            }
            else
            {
                OpenStore();
            }


        }

        public void UpdateCoins()
        {
            coinCounter.text = "" + PlayerPrefs.GetInt("coins",0).ToString();
            coinStore.text = coinCounter.text;
        }

        /// <summary>
        /// Inits the hearts based on the game manager's total and current lives
        /// </summary>
        public virtual void InitializeLives()
        {
            // Without a container no hearts are drawn.
            if (HeartsContainer == null)
            {
                return;
            }

            // we empty our hearts container
            foreach (Transform child in HeartsContainer.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            // we draw as many hearts as we have lives left
            int missingHearts = Singleton<GameManager>.Instance.TotalLives - Singleton<GameManager>.Instance.CurrentLives;
            
            for (int i = 0; i < Singleton<GameManager>.Instance.TotalLives; i++)
            {
                // we instantiate the heart object
                string heartToLoad = string.Empty;
                if (missingHearts > 0)
                {
                    heartToLoad = "GUI/GUIHeartEmpty";
                }
                else
                {
                     heartToLoad = "GUI/GUIHeartFull";
                }

                GameObject newHeart = (GameObject)Instantiate(Resources.Load(heartToLoad));
                // we set it inside the container's panel
                newHeart.transform.SetParent(HeartsContainer.transform, false);
                // we offset it on the x axis for each heart
                newHeart.GetComponent<RectTransform>().localPosition = 
                    new Vector3((HeartsContainer.GetComponent<RectTransform>().sizeDelta.x / 2) - (i * (newHeart.GetComponent<RectTransform>().sizeDelta.x * 75)),
                    0, 
                    0);
                missingHearts--;
            }
        }

        public void SetCornerMessage(string message,int color)
        {
			cornerMessage.Display(message , color);
        }
        

        

        public void ResetMatches()
        {

            // Stops a pending AfterMatch so it can't clear a newer sequence later.
            if(afterMatchCo!= null)
                StopCoroutine(afterMatchCo);
            for (int i = 0; i < matches.Length; i++ )
            {
                // Kills tweens without completing them, then forces the slot scale to 0.5 so a
                // stopped punch leaves no leftover size.
                matches[i].transform.DOKill(false);
                matches[i].gameObject.SetActive(false);

                matches[i].transform.localScale = new Vector3(.5f, .5f, .5f);
            }

            matchCount = 0;
            lastMatch = null;
            // Restores the slots moved by AfterMatch.
            matches[0].rectTransform.localPosition = match1IniPos;
            matches[2].rectTransform.localPosition = match2IniPos;

        }

        public void ResetCorner()
        {
            // Corner display is reset only if a sequence is in progress.
            if (matchCount > 0)
            {
                matchCount = 0;
                cornerFruit.ResetMatch();
            }
        }


        public void UpdateMatches(string type)
        {
            // The first fruit of a sequence clears any leftover icons.
            if (matchCount == 0)
            {
                ResetMatches();
            }
             
            matchCount++;

            Sprite currentFruit = null;



            GameControll.instance._sfxControll.PlayMatcher(matchCount);

            

            // An unknown type leaves the sprite null.
            switch (type)
            {
                case "Watermelon":
                    currentFruit = matchesTypes[0];
                    break;
                case "Blueberry":
                    currentFruit =matchesTypes[1];
                    break;
                case "Orange":
                    currentFruit =matchesTypes[2];
                    break;

            }

            // A different fruit from the previous one starts a new sequence at 1, e.g. Watermelon,
            // Watermelon, Blueberry shows Blueberry alone in slot 0.
            if (lastMatch != type && lastMatch !=null && matchCount >0)
            {
                ResetMatches();
                matchCount=1;
            }


            int matchIndex = matchCount-1;
            
            
            // Slot index is count minus one, used only for counts 1 to 3.
            if (matchCount <= 3 && matchCount > 0)
            {

                matches[matchIndex].transform.DOPunchScale(matches[matchIndex].transform.localScale * .3f, .3f, 2, .5f);

                matches[matchIndex].sprite = currentFruit;
                matches[matchIndex].gameObject.SetActive(true);
                
            }

            cornerFruit.Activate(type, matchCount);

            // Three in a row shows the match message with colour index 0, 1 or 3 for Watermelon,
            // Blueberry or Orange, then plays AfterMatch.
            if (matchCount == 3)
            {

                int index=0;

                switch (type)
                {
                    case "Watermelon":
                        index=0;
                        break;
                    case "Blueberry":
                        index=1;
                        break;
                    case "Orange":
                        index=3;
                        break;

                }
                SetCornerMessage(GameControll.instance.HashTableLang.GetUITextTutorial("MSG_Match"), index);

                

                afterMatchCo=AfterMatch();
                StartCoroutine(afterMatchCo);
            }
            lastMatch = type;

        }

        IEnumerator AfterMatch()
        {

            // Outer icons slide onto the middle one over 0.2 s.
            matches[0].transform.DOMove(matches[1].transform.position, .2f).SetEase(Ease.InQuint);
            matches[2].transform.DOMove(matches[1].transform.position, .2f).SetEase(Ease.InQuint);

            // Counters clear at once so the next fruit starts a new sequence while the animation
            // finishes.
            matchCount = 0;
            lastMatch = null;
            // Scaled wait, just longer than the slide, before hiding the icons.
            yield return new WaitForSeconds(.3f);
            ResetMatches();
        }

        public void LoadNextLevel()
        { 
            StartCoroutine(LoadNewLevelCo());
        }

        IEnumerator LoadNewLevelCo()
        {

            float lerpValue = 0;
            // Alpha rises 2 per unscaled second and the loop stops at 2, not 1. The screen is fully
            // black after half a second, and the scene loads after one second. Unscaled time lets
            // the fade run while paused.
            while (lerpValue<2)
            {
                lerpValue += Time.unscaledDeltaTime*2;
                
                Fader.color = new Color (0, 0, 0, lerpValue);
                
                yield return new WaitForEndOfFrame();
            }


  
            // Resets timeScale because this can be reached from a paused or frozen screen.
            Time.timeScale = 1;
            SceneManager.LoadScene("SR_LoadingScreen");

        }

        public virtual void SetPause(bool state)
        {
        }

        /// <summary>
        /// Sets the game countdown text's object state
        /// </summary>
        /// <param name="state"></param>
        public virtual void SetCountdownActive(bool state)
        {
            if (CountdownText == null)
            {
                return;
            }
            CountdownText.enabled = state;
        }
        public virtual void OnGameStart()
        {
            
        }
        /// <summary>
        /// Sets the CountdownText's text based on the one passed in parameters
        /// </summary>
        /// <param name="newText"></param>
        public virtual void SetCountdownText(string newText)
        {
            if (CountdownText == null)
            {
                return;
            }
            CountdownText.text = newText;
        }

        /// <summary>
        /// Shows the continue window and stops the game
        /// </summary>
        /// <param name="state"></param>
        public virtual void SetGameOverScreen(bool state)
        {
            

            //STOP GAME
            ShowContinue();
            // The state argument is not read; the continue window opens first and then time
            // freezes.
            Time.timeScale = 0;
        }

        public void ShowContinue()
        {
            

            continueWindowShowed = true;
            continueWindow.SetActive(true);
            shadowWinGameplay.gameObject.SetActive(true);

            continueWindow.transform.DOPunchScale(continueWindow.transform.localScale * .2f, .2f, 2, .5f).SetUpdate(true);

            // The video option shows only when online and only before any video has been shown in
            // this level; otherwise the coins button is centred horizontally.
            if (Application.internetReachability != NetworkReachability.NotReachable && InternetClass.hasConnection() && !watchedContinue)
            {

                continueOptions.SetActive(true);
            }
            else
            {
                continueOptions.SetActive(false);
                

                continueWithCoinsButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, continueWithCoinsButton.GetComponent<RectTransform>().anchoredPosition.y);
            }
            
        }

        public void WatchVideo()
        {

            doubleRewardVideo = false;
            ShowAd("continue");

            
        }

        public void CloseHeartCounter()
        {
            
            // Restarts the continue countdown with 0.
            continueWindow.GetComponent<ContinueController>().RestartCounter(0);
        }

        public void ConfirmationContinue()
        {
            shadowWinGameplay.gameObject.SetActive(false);
            // Reached after a completed continue video; the player confirms here and the game
            // resumes on the next frame.
            StartCoroutine(ReactivateGame(Time.realtimeSinceStartup));
            confirmationContinueWin.SetActive(false);
        }

        public void WatchVideoCallback()
        {
            Debug.Log("CALLBACK 1");

            confirmationContinueWin.SetActive(true);
        }

        public void ContinueWithCoins()
        {
            // The continue price comes from LevelManager; if coins are too few, the store opens,
            // which also pauses the countdown.
            if (PlayerPrefs.GetInt("coins", 0) >= Singleton<LevelManager>.Instance.costContinue)
            {
                StartCoroutine(ReactivateGame(Time.realtimeSinceStartup));
                shadowWinGameplay.gameObject.SetActive(false);

                // Deducts the price, reports it to analytics twice and counts one more continue.
                int _coins = PlayerPrefs.GetInt("coins") - Singleton<LevelManager>.Instance.costContinue;
                GameControll.instance.GA_continue(GameControll.instance.currentLevel, GameControll.instance.maxLevel, Singleton<LevelManager>.Instance.costContinue);
                PlayerPrefs.SetInt("coins", _coins);

                Debug.Log("Te quedan " + _coins);


                continueTimes++;
                GameControll.instance.GA_extraContinue(GameControll.instance.currentLevel, GameControll.instance.maxLevel, Singleton<LevelManager>.Instance.costContinue);


                continueWindow.SetActive(false);
            }
            else
            {
                Debug.Log("ya no tienes monedas");
                OpenStore();
            }
        }

        /// <summary>
        /// The deadline is in real time; callers pass Time.realtimeSinceStartup itself, so the
        /// wait loop ends on the next frame. Real time is used because timeScale is 0 while the
        /// continue window is open, which would stall a scaled wait.
        /// </summary>
        IEnumerator ReactivateGame(float deadline)
        {
            float timeToReactivate = deadline;

            while (Time.realtimeSinceStartup < timeToReactivate)
            {
                Debug.Log(Time.realtimeSinceStartup);
                yield return null;
            }

            // Resumes the level before timeScale is set back to 1.
            GameControll.instance._levelManager.ContinueGame(true);
            

            Time.timeScale = 1;

            Debug.Log("Tiempo");
        }


        public void CloseContinueWindow()
        {
            // SetGameOverScreen calls ShowContinue, which turns the window back on and freezes
            // time again.
            continueWindow.SetActive(false);
            SetGameOverScreen(true);
        }

        /// <summary>
        /// Refreshes the game manager's points text with the latest stored points
        /// </summary>
        public virtual void RefreshPoints()
        {
            string unitText = string.Empty;
            // Returns early only when the text is missing and the game is not over.
            if (PointsText == null && Singleton<GameManager>.Instance.Status != GameManager.GameStatus.GameOver)
            { 
                return; 
            }
                unitText = GameControll.instance.HashTableLang.GetUITextTutorial("DistanceUnit");
            // Points are rounded to a whole number, e.g. 1234.6 shows "1235", then a space and the
            // localized distance unit.
            PointsText.text = Singleton<GameManager>.Instance.Points.ToString("0") +" "+ unitText ;
        }

        /// <summary>
        /// Assigns a name to the LevelText object
        /// </summary>
        /// <param name="name"></param>
        public virtual void SetLevelName(string name)
        {
            if (LevelText == null)
            {
                return;
            }
            LevelText.text = name;
        }

        

        /// <summary>
        /// Fades the fader on or off based on the fade case parameter
        /// </summary>
        /// <param name="state"></param>
        public virtual void FaderOn(bool state, float duration)
        {
            if (Fader == null)
            {
                return;
            }
            // The fader is turned on first because it may be inactive before a fade.
            Fader.gameObject.SetActive(true);
            if (state)
            {
                StartCoroutine(MMFade.FadeImage(Fader,duration,new Color(0f,0f,0f,1f)));
            }
            else
            {
                StartCoroutine(MMFade.FadeImage(Fader, duration, new Color(0f, 0f, 0f, 0f)));
            }
        }

        /// <summary>
        /// Fades the fader to the new color, in the duration specified
        /// </summary>
        /// <param name="newColor">New color.</param>
        /// <param name="duration">Duration.</param>
        public virtual void FaderTo(Color newColor, float duration)
        {
            if (Fader == null)
            {
                return;
            }
            Fader.gameObject.SetActive(true);

            StartCoroutine(MMFade.FadeImage(Fader, duration, newColor));
            
        }

        /// <summary>
        /// Catches MMGameEvents and acts on them
        /// </summary>
        /// <param name="gameEvent">Game event.</param>
        public virtual void OnMMEvent(MMGameEvent gameEvent)
        {
            // Other event names are ignored.
            switch (gameEvent.EventName)
            {
                case "PauseOn":
                    SetPause(true);
                    break;
                case "PauseOff":
                    SetPause(false);
                    break;
                case "GameStart":
                    OnGameStart();
                    break;
            }
        }

        /// <summary>
        /// onEnable, we start listening for events
        /// </summary>
        protected virtual void OnEnable()
        {
            // Paired with OnDisable so the listener is registered only while enabled.
            this.MMEventStartListening<MMGameEvent>();
        }

        /// <summary>
        /// onDisable, we stop listening for events
        /// </summary>
        protected virtual void OnDisable()
        {
            this.MMEventStopListening<MMGameEvent>();
        }

		public void ShowAd(string state)
		{
            if(Application.internetReachability!=NetworkReachability.NotReachable && InternetClass.hasConnection())
            {
                if(videoAd!=null)
                {
                    // Time stays frozen while the ad plays; RewardType turns audio back on and
                    // decides what happens next.
                    Time.timeScale=0;
                    GameControll.instance._sfxControll.AudioAfterVideo(true);
                    GoogleMobileAdsController.Current.ShowRewardBasedVideo(videoAd);
                    // Marks the video as used even in the double flow, so the next continue window
                    // offers only coins, centred.
                    watchedContinue = true;
                    continueWindow.SetActive(false);
                    continueOptions.SetActive(false);
                    continueWithCoinsButton.SetActive(true);
                    continueWithCoinsButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, continueWithCoinsButton.GetComponent<RectTransform>().anchoredPosition.y);
                    continueWindow.SetActive(false);
                }
                else
                {
                    // With no loaded ad the video option for this flow is hidden in place of
                    // playing it.
                    hideVideoOption(state);
                }
            }
            else
            {
                hideVideoOption(state);
            }                  
		}

        public void hideVideoOption(string state)
        {
                // Only "continue" and "double" are handled; any other state does nothing.
                if(state=="continue")
                {
                    continueOptions.SetActive(false);
                    continueWithCoinsButton.SetActive(true);
                }
                else if(state=="double")
                {
                    finalScoreOptions.SetActive(false);
                    claimButton.SetActive(true);
                }
        }

        public void RewardType(bool completedVideo)
        {
			GameControll.instance._sfxControll.AudioAfterVideo(false);

            // Continue flow: a completed video opens the confirmation window, and a skipped one
            // goes to the final score without finish analytics.
            if(!doubleRewardVideo)
            {
                GameControll.instance.GA_viewAd(GameControll.instance.maxLevel, "CONTINUE");
			

                if (completedVideo)
                {

                    WatchVideoCallback();
                }
                else
                {
                    CalculateFinalScore(false);
                }
            }
            else
            {
                GameControll.instance.GA_viewAd(GameControll.instance.maxLevel, "DOUBLE");
                
                // Double flow: a completed video doubles the coins; a skipped one resumes time and
                // leaves only the claim button.
                if(completedVideo)
                {
                    DoubleCoinsCallback();
                }
                else
                {
                    Time.timeScale = 1;

                    finalScoreOptions.SetActive(false);
                    claimButton.SetActive(true);
                }
            }
        }


        
    }
}
