using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Singleton kept alive across scene loads; a second copy arriving with a new scene destroys itself
/// in Awake, so the first instance and its score arrays persist.
/// </summary>
public class Global : MonoBehaviour {
	//There can only be one instance of this script at all times
	public static Global Instance{ get; private set; }
	//========== Initialize variable we'll use throughout the scene ==========
	public AudioClip explosionClip;	//Put in the AudioSource on the GlobalMethods script for the AudioManager to use
	public bool _PAUSED = false;	//Game is paused?
	public bool _FirstTimePlay = true;	//Is this the first time the user is starting the game at the Main_Scene?
	public bool OverRibbon = false;		//Did the user press the start button which put the ribbon behind the buildings?
	public int CurrentBuilding = 0;	//Currently animating buiding number


	public int ISMAnimationNumber = 0;
	public int Round = 1;

	public int BottleType = 0;
	public int CourseID = 0;
	public bool ReturnFromInterior = false;
	public bool StartAtGuard = false;
	public string ScreenName = string.Empty;
	public bool checkForBuildingClick = false;
	public bool clicked = false;
	public bool PlayingGame = false;
	public int ReceivingThisTrophyIDNow = 0;
	public bool LevelReplay = false;	//Is this a replay from the progress screen (see: DragUIScript?)
	public bool SetPlay = false;
	public bool SetLearn = false;
	public bool StartScene = false;
	public bool gotomiddleBool = false;
	public bool newTrophy = false;	//Reset on every screenfade
	public bool startAppAtSecurityGame = true;
	public bool progressWindowSkipToFirstGame = false;
	public bool progressWindowSkipToFirstGame_Security = false;
	public bool playTheGuardIntro = false;
	public bool _dontMoveGloop = false;
	[Header("Demo variables")]
	public bool _DEMO = true;
	[Header("Popup texts in game")]
	public bool EnableMusic = true;
	public bool UpdateText = true;

	public int LanguageID = 1;

	public float Volume = 1f;

	//Multiple choice
	public int MultipleChoicePress = 0;

	//When switching speech boubble
	public bool CloseCurrentSpeechBubble = false;
	public bool SpeechBubbleShowing = false;
	public bool CreatedNewSpeechBubble = false;
	public bool SwitchToNextText = false;
	public bool ClearAllBubbles = false;

	public bool checkForLeaderboardClick = false;
	public bool checkForSecurityGameClick = false;

	public float _scaleChange = 1.0f; //Change the scale of a button when hovering over

	/// <summary>
	/// Per-scenario stats indexed directly by scenario id, so ids must stay in 0..59; ids such as
	/// 11 or 52 are used as raw indices, not as positions in a list.
	/// </summary>
	private int[] fastestTimes = new int[60];
	private int[] maxStars = new int[60];
	private bool[] trophyEarned = new bool[60];
	private int[] maxScores = new int[60];

	private bool[] scenarioUnlocked = new bool[60];
	//==========================================================================

	private void Awake(){
		// Runs before the duplicate check, so a duplicate that is about to be destroyed also fills
		// its own arrays; this only touches that object's private fields.
		InitializeScores ();
	
		if(Instance != null && Instance != this){
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start () {
		//Disable Depth of field
		BeautifyEffect.Beautify.instance.depthOfField = false;

		// Start runs once, on the surviving instance, because a destroyed duplicate never reaches
		// Start.
		TinCanStates.Instance.LookupTime ();
		TinCanStates.Instance.LookupFirstTimePlay ();

		StartCoroutine (LookupScenarioStars ());	//Lookup the scenario stars to set unlocked levels 
	}

	// A left press counts as a click while the security game or the hub is listening for one;
	// the readers reset it.
	void Update () {
		if (Input.GetMouseButtonDown (0) && (checkForSecurityGameClick || checkForBuildingClick)) {
			clicked = true;
		}
	}

	/// <summary>
	/// The wait comes after the lookup call, so it delays nothing that depends on the result; the
	/// coroutine just ends half a second later.
	/// </summary>
	IEnumerator LookupScenarioStars(){
		TinCanStates.Instance.LookupScenarioStars ();//Lookup the scenario stars to set unlocked levels
		yield return new WaitForSeconds (0.5f);
	}

	//Play a specific audio clip
	public void PlayAudio (AudioClip clip)
	{
		AudioSource audio = GetComponent<AudioSource> ();
		audio.clip = clip;
		audio.Play ();
	}

	//Invoke this when pressing a button
	public void multipleChoicePress (int id)
	{
		Debug.Log ("Performing multiple choice press with result: " + id);
		MultipleChoicePress = id;
		Debug.Log ("The value of MultipleChoicePress is now: " + MultipleChoicePress);
	}

	public bool nextSpeechBubble(){
		if (SwitchToNextText) {
			SwitchToNextText = false;
			return true;
		}
		return false;
	}

	//SAVE STATS FROM SCENARIO
	public void saveScore(int ScenarioId, int FastestTimeInSeconds, int Stars, int Score, bool saveTinCan = true){
		if (saveTinCan) {
			Debug.Log ("saveScore TinCanStates: " + ScenarioId + " " + Stars);
			TinCanStates.Instance.SaveScenarioStars (ScenarioId, Stars);
		}

		//Save fastest time
		if (fastestTimes [ScenarioId] == 0 || FastestTimeInSeconds < fastestTimes [ScenarioId]) {
			fastestTimes [ScenarioId] = FastestTimeInSeconds;
		}

		//Save max stars
		if (Stars > maxStars [ScenarioId]) {
			maxStars [ScenarioId] = Stars;
		}

		//Save max scores
		if (Score > maxScores [ScenarioId]) {
			maxScores [ScenarioId] = Score;
		}
	}

	//GET STATS FROM SCENARIO
	public int GetFastestTimes(int id){
		return fastestTimes [id];
	}

	public int GetMaxScores(int id){
		return maxScores [id];
	}

	public int GetMaxStars(int id){
		return maxStars [id];
	}

	public bool GetScenarioUnlocked(int id){
		return scenarioUnlocked [id];
	}

	public void UnlockScenario(int id){
		scenarioUnlocked [id] = true;
	}


	//TROPHY
	public void saveTrophy(int ScenarioId, bool EarnedTrophy){
		if (EarnedTrophy) {
			if (!trophyEarned [ScenarioId]) {
				trophyEarned [ScenarioId] = true;
			}
		}
	}

	public bool haveTrophy(int ScenarioId){
		return trophyEarned [ScenarioId];
	}

	public void clearAllBubbles(){
		ClearAllBubbles = true;
	}

	/// <summary>
	/// Only runs the block when scenario 11 has no time yet, which on a fresh array is always.
	/// Scenarios 31, 32, 51 and 52 start unlocked; the others start locked until UnlockScenario is
	/// called.
	/// </summary>
	private void InitializeScores(){
		int id = 11;
		if(fastestTimes[id] == 0){
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = false;

			id = 12;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = false;

			id = 21;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = false;

			id = 22;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = false;

			id = 23;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = false;

			id = 24;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = false;

			id = 31;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = true;

			id = 32;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = true;

			id = 33;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = false;

			id = 41;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = false;

			id = 42;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = false;

			id = 43;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = false;

			id = 51;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = true;

			id = 52;
			fastestTimes [id] = 0;
			maxStars [id] = 0;
			maxScores [id] = 0;
			trophyEarned [id] = false;
			scenarioUnlocked [id] = true;
		}
	}
}
