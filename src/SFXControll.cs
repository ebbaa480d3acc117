/*
 * Central sound player that other scripts call to play one-shot clips at the main camera, to pick
 * random clips from arrays and to drive the music. The serialized song source carries the main
 * track. Awake adds three more sources to the same object: a looping layer for power-ups, and one
 * each for coins and matches, so their pitch changes stay off the music. Mute choices persist in
 * PlayerPrefs under muteSong and muteAll, and SetSavedValues reapplies them. Awake must run before
 * any method that uses the added sources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class SFXControll : MonoBehaviour
{
    public AudioClip[] characterGrows;
    public AudioClip[] characterShrinks;
    public AudioClip[] characterSpawns;
    public AudioClip[] characterJump;
    public AudioClip[] characterDies;
    public AudioClip[] characterGrounded;
    public AudioClip[] characterFly;
    public AudioClip[] characterGetHit;

    public AudioClip[] ExplosionMine;

    public AudioClip match;

    public AudioClip[] PowerUps;

    public AudioClip[] Coins;

    public AudioClip[] InterfaceSpawns;

    public AudioClip[] checkPoint;

    [SerializeField]    private float pitchMatchValue=1;
    [SerializeField]    private float pitchCoinValue=1;
    [SerializeField]    private  AudioClip start;
    [SerializeField]    private AudioClip btnPause;
    [SerializeField]    private AudioClip btnResume;
    [SerializeField]    private AudioClip btnPlay;
    [SerializeField]    private AudioClip GameOver;
    [SerializeField]    private AudioClip cancelExit;
    [SerializeField]    private AudioClip highScoreSong;
    [SerializeField]    private AudioClip highScoreShot;
    [SerializeField]    private AudioClip takeExtraJump;
    [SerializeField]    private AudioClip takeInvulnerability;
    [SerializeField]    private AudioClip takeCake;
    [SerializeField]    private AudioClip powerUpLoop;
    [SerializeField]    private AudioClip normalSong;
    [SerializeField]    private AudioClip fountainShoot;
    [SerializeField]    private AudioClip spawnDefault;
    [SerializeField]    private AudioClip destruction;
    [SerializeField]    private AudioSource song;
    [SerializeField]    private AudioClip gamePlaySong;
    [SerializeField]    private AudioClip openWindow;
    [SerializeField]    private AudioClip coins;
    [SerializeField]    private AudioClip smash;
    [SerializeField]    private AudioClip endLevel;

    private AudioSource secondarySong;
    private AudioSource coinsAudioSource;
    private AudioSource matchAudioSource;

    public float muteSFX = 1;

    private float lastCoinPlayed;
    private float coinPitch = 1;

    private float matchPitch = 1;
    int contCoins;
    int contSound;

    private void Awake()
    {

        // All three sources are added to the song's object, so song must be assigned in the
        // inspector or Awake fails.
        secondarySong = song.gameObject.AddComponent<AudioSource>();
        secondarySong.playOnAwake = false;
        secondarySong.loop = true;

        coinsAudioSource = song.gameObject.AddComponent<AudioSource>();
        coinsAudioSource.playOnAwake = false;

        matchAudioSource = song.gameObject.AddComponent<AudioSource>();
        matchAudioSource.playOnAwake = false;

    }

    public  void SpendCoins(){
            AudioSource.PlayClipAtPoint(coins, Camera.main.transform.position, 1);

        
    }

    /// <summary>
    /// The count goes into a shared field that is read on every loop pass, so a second call while a
    /// replay is running also changes how many plays the first replay makes.
    /// </summary>
    public  void AddCoins(int replay){
      contCoins = replay;
      StartCoroutine(ReplayCoins());
				
    }

/// <summary>
/// Plays the coin clip contCoins times, 0.2 s of scaled time apart; AddCoins(3) gives plays at
/// about 0, 0.2 and 0.4 s.
/// </summary>
IEnumerator ReplayCoins(){

for (int i = 0; i < contCoins; i++)
  {
    AudioSource.PlayClipAtPoint(coins, Camera.main.transform.position, 1);
    yield return new WaitForSeconds(0.2f);
  }

}

    public void PlaySmash(){
      AudioSource.PlayClipAtPoint(smash, Camera.main.transform.position, 1);
    }

    public void PlayEndLevel(){
      AudioSource.PlayClipAtPoint(endLevel, Camera.main.transform.position, 1);
      StartCoroutine(PlaySongAfterEndCo());
    }


    public void OpenWindow(){
      AudioSource.PlayClipAtPoint(openWindow, Camera.main.transform.position, 1);
    }

  public void PauseSong(){
    song.Pause();
  }

  public void UnPause(){
    AudioSource.PlayClipAtPoint(btnPlay, Camera.main.transform.position, 1);
    song.Play();
  }

  /// <summary>
  /// One second after the end-level clip, plays the button clip and starts the main song again at
  /// volume 0.4.
  /// </summary>
  IEnumerator PlaySongAfterEndCo(){
    yield return new WaitForSeconds(1);
  AudioSource.PlayClipAtPoint(btnPlay, Camera.main.transform.position, 1);
    song.volume = 0.4f;
    song.Play();
  }

    /// <summary>
    /// Does nothing while music is muted. Otherwise it starts the power-up loop on the main source
    /// at volume 0.7 and hands over to PlaySong.
    /// </summary>
    public void StartMatch()
    {
      if(PlayerPrefs.GetInt("muteSong", 0) == 0){
        song.clip = powerUpLoop;
        song.volume = 0.7f;
        song.Play ();
        StartCoroutine(PlaySong(3));
      }

    }

    /// <summary>
    /// Waits 2.7 s, plays the start clip over the loop at full volume, then after 0.8 s more swaps
    /// the main clip to the gameplay song, about 3.5 s after StartMatch.
    /// </summary>
    IEnumerator PlaySong(float delay){
      yield return new WaitForSeconds(2.7f);
      song.volume = 1;
      song.PlayOneShot(start);
      yield return new WaitForSeconds(0.8f);
      song.clip = gamePlaySong;
      song.Play();
    }
    
/// <summary>
/// Reapplies the persisted flags: muteSong 1 silences only the song, and muteAll 1 zeroes the
/// global listener. Missing keys count as 0, which gives song volume 0.8 and listener volume 1.
/// </summary>
public void SetSavedValues(){

if(PlayerPrefs.GetInt("muteSong", 0) == 1){
  song.volume = 0;
}else{
  song.volume = 0.8f;
}

if(PlayerPrefs.GetInt("muteAll", 0) == 1){
  AudioListener.volume = 0;
}else{
   AudioListener.volume = 1;
}



}

//CHANGE VOLUME OF SONG BY SOME POWER UPS
public  void MuteSong(float volume){

    song.volume = volume;
}

/// <summary>
/// Toggles the song based on its current volume and saves the new state. It then shows or hides a
/// child named Mute on the UI object just clicked, so the current selected object must have that
/// child.
/// </summary>
public void MuteMusic(){
	
  	if(song.volume > 0){
    	song.volume = 0;
			PlayerPrefs.SetInt("muteSong", 1);
			EventSystem. current.currentSelectedGameObject.transform.Find("Mute").gameObject.SetActive(true);
    }else{
      song.volume = 0.8f;
			PlayerPrefs.SetInt("muteSong", 0);
			EventSystem. current.currentSelectedGameObject.transform.Find("Mute").gameObject.SetActive(false);
    }

    
}

public void MuteAll(){
  
	// Only an exact listener volume of 1 counts as unmuted. Any other value, such as one restored
	// by AudioAfterVideo, takes the unmute branch and is set back to 1.
	if(AudioListener.volume == 1){
			PlayerPrefs.SetInt("muteAll", 1);
			
			AudioListener.volume = 0;
			EventSystem. current.currentSelectedGameObject.transform.Find("Mute").gameObject.SetActive(true);
    }else{
			PlayerPrefs.SetInt("muteAll", 0);
			AudioListener.volume = 1;
			EventSystem. current.currentSelectedGameObject.transform.Find("Mute").gameObject.SetActive(false);
    }
    
}

/// <summary>
/// The counter starts at 0 and cycles 1, 2, 0. The first call mutes the song, the second also mutes
/// the listener, and the third restores both. The label names the next step, and nothing is saved
/// to PlayerPrefs.
/// </summary>
public void OnOffSong(Text btnText)
{
contSound++;

if(contSound >= 3){
  contSound = 0;
}

 switch (contSound)
 {
     case 0:
     AudioListener.volume = 1;
      song.volume = 0.8f;
      btnText.text = "No music";
         break;

    case 1:
     song.volume = 0;
      btnText.text = "Mute all";
         break;
    case 2:
     AudioListener.volume = 0;
     btnText.text = "Sounds ON";
         break;  
 }

}
/// <summary>
/// Copies the old playback time onto the new clip, so the high-score song continues from the same
/// second instead of from its start.
/// </summary>
public void ChangeGamePlaySong()
{
  AudioSource.PlayClipAtPoint(highScoreShot, Camera.main.transform.position, 1);
  float time = song.time;
song.clip = highScoreSong;
  song.Play();
  song.time = time;
}


public void FountainShoot()
{
    AudioSource.PlayClipAtPoint(fountainShoot, Camera.main.transform.position, 1);
}

    public void Destruction()
    {
        AudioSource.PlayClipAtPoint(destruction, Camera.main.transform.position, 1);
    }
    public void PlayBtnPause()
    {
        AudioSource.PlayClipAtPoint(btnPause, Camera.main.transform.position, 1);
    }

    public void PlayBtnCancelExit()
    {
        AudioSource.PlayClipAtPoint(cancelExit, Camera.main.transform.position, 1);
    }

    public void PlayGameOver()
    {
        AudioSource.PlayClipAtPoint(GameOver, Camera.main.transform.position, 1);
    }

    /// <summary>
    /// Within one second of the previous coin, pitch rises by pitchCoinValue up to 1.3; after a
    /// longer gap it resets to 1. With pitchCoinValue 0.1, coins at 10, 10.5 and 11.2 s play at
    /// pitch 1, 1.1 and 1.2.
    /// </summary>
    public void PlayCoins()
    {
        if (lastCoinPlayed + 1 >= Time.time)
        {
            if (coinPitch < 1.3f)
            {
                coinPitch = Mathf.Min(coinPitch + pitchCoinValue, 1.3f);
            }
            else
            {
                coinPitch = 1.3f;
            }
        }
        else
        {
            coinPitch = 1;
        }
        coinsAudioSource.pitch = coinPitch;
        lastCoinPlayed = Time.time;
        // Always plays the first Coins entry, whereas GetCoins picks a random one.
        coinsAudioSource.PlayOneShot(Coins[0], 1);
    }
    /// <summary>
    /// Starts the power-up loop on the secondary source at the main song's current time, and
    /// StopPowerUp fades it after duration. Each call starts its own StopPowerUp, and whichever
    /// finishes first stops the shared loop.
    /// </summary>
    public void PlayExtraJump(float duration)
    {
        AudioSource.PlayClipAtPoint(takeExtraJump, Camera.main.transform.position, 1);
      
   float time = song.time;
     secondarySong.clip = powerUpLoop;
        secondarySong.Play();
    secondarySong.time = time;
    StartCoroutine(StopPowerUp(duration));
    }

    public void PlayCake()
    {
        AudioSource.PlayClipAtPoint(takeCake, Camera.main.transform.position, 1);
    }


    public void PlayInvulnerability(float duration)
    {
        AudioSource.PlayClipAtPoint(takeInvulnerability, Camera.main.transform.position, 1);
       float time = song.time;
     secondarySong.clip = powerUpLoop;
        secondarySong.Play();
    secondarySong.time = time;
    StartCoroutine(StopPowerUp(duration));
    }

    /// <summary>
    /// After duration, each frame subtracts contTime/50 from the loop volume, for up to 50 s of
    /// scaled time. It then stops the loop and resets volume to 1 for the next power-up. At 60 fps
    /// the first step removes about 0.0003, and the running sum reaches 1 after about 78 frames,
    /// roughly 1.3 s.
    /// </summary>
    IEnumerator StopPowerUp(float duration){
      yield return new WaitForSeconds(duration);

float decreaseTime = 50;
      float contTime = 0;

			while (contTime < decreaseTime){
       contTime += Time.deltaTime;
      float interpolant = contTime / decreaseTime;
			secondarySong.volume -= interpolant;
				yield return new WaitForEndOfFrame();

			}
			
			secondarySong.Stop();
			secondarySong.volume = 1;
    }
    /// <summary>
    /// Pitch rises linearly with the match count: pitchMatchValue 0.05 with matchCount 4 gives 1.2.
    /// </summary>
    public void PlayMatcher(int matchCount)
    {
        matchPitch = 1 + pitchMatchValue * matchCount;
        matchAudioSource.pitch = matchPitch;
        matchAudioSource.PlayOneShot(match, 1);
    }

    /// <summary>
    /// Returns a random spawn clip and, as a side effect, also plays spawnDefault at the camera.
    /// </summary>
    public AudioClip GetCharacterSpawns()
    {
        // An empty array throws.
        int rand = Random.Range(0, characterSpawns.Length);


            AudioSource.PlayClipAtPoint(spawnDefault, Camera.main.transform.position, 1);

        return characterSpawns[rand];
    }

    /// <summary>
    /// Random.Range with int arguments excludes its upper bound, so any index of the array can be
    /// returned; the other getters work the same way.
    /// </summary>
    public AudioClip GetCharacterJump()
    {
        int rand = Random.Range(0, characterJump.Length);
        return characterJump[rand];
    }

    public AudioClip GetCharacterDies()
    {
        int rand = Random.Range(0, characterDies.Length);
        return characterDies[rand];
    }

    public AudioClip GetCharacterGrounded()
    {
        int rand = Random.Range(0, characterGrounded.Length);
        return characterGrounded[rand];
    }
    public AudioClip GetCharacterShrink()
    {
        int rand = Random.Range(0, characterShrinks.Length);
        return characterShrinks[rand];
    }

    public AudioClip GetCharacterHit(){
        int rand = Random.Range(0, characterGetHit.Length);
        return characterGetHit[rand];
    }
    
    public AudioClip GetCharacterFly()
    {
        int rand = Random.Range(0, characterFly.Length);
        return characterFly[rand];
    }

    public AudioClip GetExplosionMine()
    {
        int rand = Random.Range(0, ExplosionMine.Length);
        return ExplosionMine[rand];
    }

    public  AudioClip GetCoins(){
int rand = Random.Range(0, Coins.Length);
return Coins[rand];
    }

/// <summary>
/// Picks by minion count: more than 6 gives entry 2, 4 to 6 gives entry 1, and 3 or fewer gives
/// entry 0, so five minions return checkPoint[1]. The array needs three entries.
/// </summary>
public AudioClip GetCheckPoint(int minions){
if(minions > 6){
  return checkPoint[2];
}else if(minions > 3){
return checkPoint[1];
}else 
return checkPoint[0];
}

public AudioClip GetInterfaceSpawns(){
int rand = Random.Range(0, InterfaceSpawns.Length);
return InterfaceSpawns[rand];
}
/// <summary>
/// Muting saves the current listener volume under audioListener before zeroing it, and unmuting
/// reads it back. PlayerPrefs.GetFloat returns 0 when nothing was saved, so unmuting without a
/// prior mute leaves all sound silent.
/// </summary>
public void AudioAfterVideo(bool mute)
{
 
        if (mute)
        {
          PlayerPrefs.SetFloat("audioListener", AudioListener.volume);
          AudioListener.volume = 0;
            
        }
        else {
       
            AudioListener.volume = PlayerPrefs.GetFloat("audioListener");
        
        }
    
}
}
