/*
 * Runs a timed click-to-catch minigame: pooled thieves spawn at random points and walk toward
 * waypoints, the player clicks them away, and LoseHP lowers the truck's HP. Start picks an
 * opening: a replay goes straight to PreStart, otherwise either the guard intro Script runs or a
 * start window opens, with ContinueAfterStartGame starting the intro. Script then leads into
 * PreStart and StartGame, which sets _active. While _active is set, Update checks for time-out or
 * zero HP, spawns on a randomized timer and handles clicks flagged in Global. GameScript raises
 * the difficulty on a fixed timeline, and EndGame scores stars before fading back to Main.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SecurityGame : MonoBehaviour {
	/// <summary>
	/// Round length in seconds; Start copies it into _gameTime, which _playTime is measured
	/// against.
	/// </summary>
	[SerializeField]
	float GameTime;
	[SerializeField]
	GameObject scoreWindow;
	[SerializeField]
	AudioSource gameMusic;
	/// <summary>
	/// Set when _playTime reaches _gameTime; TimeSecurityGame stops redrawing the clock while it is
	/// true.
	/// </summary>
	public bool _freezeClock = false;
	/// <summary>
	/// Seconds played this round, clamped to _gameTime; TimeRemaining is _gameTime minus this.
	/// </summary>
	public float _playTime = 0;
	public float _gameTime;
	[SerializeField]
	float max_HP;
	[SerializeField]
	Camera camera;
	[SerializeField]
	GameObject[] spawnPoints;
	[SerializeField]
	TextMeshProUGUI killsText;
	[SerializeField]
	TextMeshProUGUI killsText2;
	[SerializeField]
	GameObject UI;
	[SerializeField]
	GameObject bar_fill;
	/// <summary>
	/// Divides spawn waits and multiplies both the strong-thief chance and walk speed. At 0.8, a 2
	/// s wait becomes 2.5 s on average, a 40 percent chance becomes 32, and a walk speed of 4
	/// becomes 3.2.
	/// </summary>
	public float difficulty_factor = 0.8f;
	[SerializeField]
	GameObject speechBubble;

	[SerializeField]
	GameObject guard;
	[SerializeField]
	GameObject guardModel;
	[SerializeField]
	Light pointLight;
	/// <summary>
	/// Needs at least seven entries: Start reads index 0, and GameScript steps through indices 0 to
	/// 6.
	/// </summary>
	[SerializeField]
	List<float> spawnWaitTimes = new List<float>();
	[SerializeField]
	GameObject truckExplosion;

	int _kills;
	float _spawnWait;
	/// <summary>
	/// Seconds until the next spawn; it starts at 0, so the first thief spawns on the first active
	/// frame.
	/// </summary>
	float _counter;
	/// <summary>
	/// True from StartGame until the round ends; while it is false, Update only moves the guard and
	/// LoseHP does nothing.
	/// </summary>
	bool _active;
	bool _spawning;
	float _HP;
	/// <summary>
	/// Percent chance, before difficulty_factor, that a spawn is strong; it stays 0 until
	/// GameScript raises it.
	/// </summary>
	float _strongThiefChance;
	bool _moveGuard = false;

	/// <summary>
	/// Handle to the running flash, so a new hit can stop it before starting another.
	/// </summary>
	Coroutine flashingLight;
	[SerializeField]
	GameObject blackSides;

	float _walkSpeed;
	/// <summary>
	/// Walk speeds before difficulty_factor; GameScript switches from the first to the second late
	/// in the round.
	/// </summary>
	float _walkSpeed1 = 4f;
	float _walkSpeed2 = 5f;
	float speed = 14.0f;

	[SerializeField]
	GameObject screenWindow;

	/// <summary>
	/// Guard walk endpoints shared by Script and Update; journeyLength is the distance between them
	/// and startTime is when the walk began.
	/// </summary>
	Vector3 startMarker;
	Vector3 endMarker;

	ScreenFader fadeScr;

	// For journey timing
	float startTime;
	float journeyLength;

	// Use this for initialization
	void Start () {
		// The game UI stays hidden until StartGame.
		UI.SetActive(false);
		fadeScr = FindObjectOfType<ScreenFader> ();

		_gameTime = GameTime;
		// Start reads spawnWaitTimes[0], so the list must not be empty.
		_spawnWait = spawnWaitTimes[0];

		// Unlock scenarios
		Global.Instance.UnlockScenario(31);
		Global.Instance.UnlockScenario(32);
		Global.Instance.UnlockScenario(52);

		// A replay skips the guard intro and begins at the camera animation. The flag is cleared
		// so that the next load takes one of the other branches.
		if (Global.Instance.LevelReplay) {
			Global.Instance.StartAtGuard = false;
			screenWindow.SetActive (false);
			GlobalMethods.Instance.EnableProgressWindowClose();
			Global.Instance.LevelReplay = false;

			StartCoroutine ("PreStart");
		} else if (Global.Instance.startAppAtSecurityGame == false || (Global.Instance.startAppAtSecurityGame == true && Global.Instance.StartAtGuard == true)) {
			Global.Instance.StartAtGuard = false;
			screenWindow.SetActive (false);
			StartCoroutine (Script ());
			GlobalMethods.Instance.EnableProgressWindowClose();
		} else {
			Global.Instance.playTheGuardIntro = true;
			screenWindow.SetActive (true);
			screenWindow.GetComponent<Animator> ().SetTrigger("Open");
			GlobalMethods.Instance.RibbonGone ();
		}

		// Background music is started only if it is not already playing; PreStart stops it when
		// the game music begins.
		if (!BGM_Singleton.Instance.GetComponent<AudioSource>().isPlaying) {
			BGM_Singleton.Instance.GetComponent<AudioSource>().Play();
		}
	}

	// continuation after the startgame window has been closed
	public void ContinueAfterStartGame(){
		// Setting StartAtGuard means a later load with startAppAtSecurityGame still set takes the
		// intro branch of Start. The ribbon appears one second after the intro starts, because
		// both coroutines run side by side.
		Global.Instance.LevelReplay = false;
		Global.Instance.progressWindowSkipToFirstGame_Security = false;
		Global.Instance.StartAtGuard = true;

		StartCoroutine(InitiateRibbon());
		StartCoroutine (Script ());
	}
	IEnumerator InitiateRibbon(){
		yield return new WaitForSeconds (1f);
		GlobalMethods.Instance.EnableProgressWindowClose();
		GlobalMethods.Instance.ShowRibbon ();
	}

	// Update is called once per frame
	void Update () {


		// SmoothStep clamps the fraction to 0..1, so the guard eases in and out and then stays at
		// endMarker. Example: a journeyLength of 7 at speed 14 finishes in 0.5 s.
		if (_moveGuard) {
			// Distance moved = time * speed.
			float distCovered = (Time.time - startTime) * speed;

			// Fraction of journey completed = current distance divided by total distance.
			float fractionOfJourney = distCovered / journeyLength;

			// Set our position as a fraction of the distance between the markers.
			guard.transform.position = Vector3.Lerp(startMarker, endMarker, Mathf.SmoothStep(0.0f, 1.0f, fractionOfJourney));
		}

		// The guard movement above runs before this check, which the intro relies on while _active
		// is still false.
		if (_active == false) {
			return;
		}

		// If game over
		if(_playTime >= _gameTime){
			// This is checked before this frame's time is added, so the round ends on the frame
			// after _playTime reaches _gameTime.
			AudioManager.Instance.PlayAudio(AudioManager.Instance.alarm);
			gameMusic.Stop ();
			StartCoroutine (EndGame ());
			_active = false;
			return;
		}

		// If truck has low HP
		if(_HP <= 0){
			// Zero HP ends the round through the same EndGame path, showing the explosion instead
			// of playing the alarm.
			truckExplosion.SetActive(true);
			AudioManager.Instance.PlayAudio(AudioManager.Instance.explosion);
			gameMusic.Stop ();
			StartCoroutine (EndGame ());
			_active = false;
			return;
		}

		this.ProcessSpawning ();
		// Global.clicked is reset after one check, so each set flag leads to exactly one raycast.
		if (Global.Instance.clicked) {
            this.CheckHit();
            Global.Instance.clicked = false;
        }

		// end round if no time left
		if(_playTime < _gameTime) {
			// When the limit is crossed, _playTime is clamped, the cursor is shown and the clock
			// is frozen; the game-over branch above fires on the next frame.
			_playTime += Time.deltaTime;
			if(_playTime >= _gameTime) {

				_playTime = _gameTime;
				Cursor.visible = true;
				AudioManager.Instance.PlayAudio2(AudioManager.Instance.right);
				_freezeClock = true;
			}
		}
		else {
			_playTime = _gameTime;
		}
	}

	/// <summary>
	/// Camera animation, then game music replaces the background music, the black sides appear, and
	/// StartGame runs about 4.6 s after the start.
	/// </summary>
	IEnumerator PreStart(){

		camera.GetComponent<Animator>().SetTrigger("Start");
		yield return new WaitForSeconds(1f);

		gameMusic.Play ();
		BGM_Singleton.Instance.GetComponent<AudioSource>().Stop();

		yield return new WaitForSeconds (0.6f);
		blackSides.SetActive (true);
		yield return new WaitForSeconds (3f);
		StartGame();
	}

	/// <summary>
	/// Resets HP to max_HP, starts the difficulty timeline, and sets the Global click-check flag
	/// that EndGame clears.
	/// </summary>
	void StartGame () {
		_walkSpeed = _walkSpeed1;
		UI.SetActive(true);
		_spawning = true;
		_active = true;
		_HP = max_HP;
		StartCoroutine("GameScript");
		Global.Instance.checkForSecurityGameClick = true;
	}

	/// <summary>
	/// Example: max_HP 10 and _HP 7 give 70.
	/// </summary>
	float hpPercentage(){
		return 100.0f * (_HP / max_HP);
	}


	/// <summary>
	/// Spawning and click checks stop at once; the remaining thieves are cleared only when the
	/// truck survived.
	/// </summary>
	IEnumerator EndGame() {
		Debug.Log ("EndGame, hpPercentage(): " + hpPercentage ());

		_spawning = false;
		Global.Instance.checkForSecurityGameClick = false;
		Global.Instance.clicked = false;


		if(hpPercentage() > 0){
			KillAllThieves();
			AudioManager.Instance.PlayAudio4(AudioManager.Instance.fanfare);
		}
		else{
			AudioManager.Instance.PlayAudio4(AudioManager.Instance.gameOver);
		}

		yield return new WaitForSeconds (4f);

		int stars = 0;

		// Stars come from the HP left: 100 gives 3, 60 or more gives 2, above 0 gives 1, and 0 or
		// less gives none. With max_HP 5, losing 2 HP leaves 60 and earns 2 stars.
		if(hpPercentage() == 100){
			stars = 3;
		}else if( hpPercentage() >= 60){
			stars = 2;
		}
		else if(hpPercentage() > 0){
			stars = 1;
		}

		Debug.Log ("stars variable is " + stars);
		scoreWindow.GetComponent<ScoreWindow>().SetScenarioId (51);
		scoreWindow.GetComponent<ScoreWindow> ().SetMessages (
			"Ouch, rough start! Try to protect the truck more!",
			"Great job! Earn 3 Stars by winning without the truck ever being hit!",
			"Amazing, you'd make a fine security guard!"
		);

		// Set Game Over Message
		scoreWindow.GetComponent<ScoreWindow> ().SetGameOverMessage ("The thieves broke into the truck and stole all your goods! Try again.");

		scoreWindow.GetComponent<ScoreWindow> ().SetStars (stars);
		scoreWindow.GetComponent<ScoreWindow>().CanGetTrophy(false);

		// update report when score is positive
		if (stars > 0) {
			GlobalMethods.Instance.LeaderboardUpdated ();
		}

		GlobalMethods.Instance.RemoveRibbon();
		scoreWindow.SetActive(true);
		UI.SetActive (false);

		if (stars > 0) {
			Global.Instance.UnlockScenario(52);
		}

		//wait till score window gets removed
		while(scoreWindow.activeSelf){
			// Polls every 0.2 s until the score window has been deactivated elsewhere.
			yield return new WaitForSeconds (0.2f);
		}

		StartCoroutine(CoroutineAfterGame());
	}
	/// <summary>
	/// Opens the progress window, waits a second, then polls until the DragUIScript reports closed
	/// before fading to Main. A DragUIScript must exist in the scene.
	/// </summary>
	IEnumerator CoroutineAfterGame(){

		GlobalMethods.Instance.AfterGame ();

		DragUIScript dragUI = FindObjectOfType<DragUIScript> ();
		GlobalMethods.Instance.OpenProgressWindow();

		yield return new WaitForSeconds (1f);

		while (dragUI.IsOpen ()) {
			yield return new WaitForSeconds (0.2f);
		}

		fadeScr.EndScene("Main");
	}

	void GameOver () {
	}

	/// <summary>
	/// Timeline from StartGame: wait index 1 at 10 s, and index 2 at 15 s with chance 100 for 4 s.
	/// Chance drops to 40 at 19 s, index 3 applies at 29 s and index 4 at 44 s. At 54 s come the
	/// faster walk and index 5, then index 6 with chance 60 at 64 s, holding to the end. The new
	/// walk speed affects only thieves spawned afterwards.
	/// </summary>
	IEnumerator GameScript () {
		_spawnWait = spawnWaitTimes[0];



		yield return new WaitForSeconds (10f);

		_spawnWait = spawnWaitTimes [1];

		yield return new WaitForSeconds (5f);

		_spawnWait = spawnWaitTimes [2];
		_strongThiefChance = 100f;

		yield return new WaitForSeconds (4f);

		_strongThiefChance = 40f;

		yield return new WaitForSeconds (10f);

		_spawnWait = spawnWaitTimes [3];

		yield return new WaitForSeconds (15f);

		_spawnWait = spawnWaitTimes [4];

		yield return new WaitForSeconds (10f);
		_walkSpeed = _walkSpeed2;
		_spawnWait = spawnWaitTimes [5];

		_strongThiefChance = 40f;

		yield return new WaitForSeconds (10f);

		_spawnWait = spawnWaitTimes [6];
		_strongThiefChance = 60f;
	}

	/// <summary>
	/// The next wait is uniform between half and one and a half times the scaled wait. Example:
	/// _spawnWait 2 and difficulty_factor 0.8 scale to 2.5 s, so the wait is 1.25 to 3.75 s.
	/// </summary>
	void ProcessSpawning () {
		_counter -= Time.deltaTime;
		if(_counter <= 0){
			_counter = Random.Range(_spawnWait*(1f/difficulty_factor)*0.5f, _spawnWait*(1f/difficulty_factor)*1.5f);
			SpawnThief();
		}
	}

	/// <summary>
	/// The ray from the click position reaches up to 100 units. A thief hit loses one hp through
	/// Dead and restarts the light flash; any other hit only logs its name.
	/// </summary>
	void CheckHit () {
		RaycastHit hit;
		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		if(Physics.Raycast(ray, out hit, 100.0f)) {
			Debug.Log (hit.transform.name);
			if(hit.transform.gameObject.tag == "ThiefRegular" || hit.transform.gameObject.tag == "ThiefStrong") {
				hit.transform.gameObject.GetComponent<ThiefScript>().Dead ();

				if (flashingLight != null) {
					StopCoroutine (flashingLight);
				}
                flashingLight = StartCoroutine(FLashTheLight());
			}
		}
	}
	/// <summary>
	/// Each call removes one HP and shrinks the bar; the round itself ends from Update once _HP is
	/// 0 or less.
	/// </summary>
	public void LoseHP() {
		if (_active == false) {
			return;
		}
		AudioManager.Instance.PlayAudio5(AudioManager.Instance.attack1);
		_HP--;
		RefreshBarFill ();
		if (_HP <= 0) {
			GameOver ();
		}
	}

	/// <summary>
	/// Moves the fill's left anchor as HP drops: with max_HP 10 and _HP 7, anchorMin.x becomes 0.3
	/// of the parent width.
	/// </summary>
	void RefreshBarFill () {

		float anchorScaleX;
		float x = 100 * (_HP / max_HP);
		anchorScaleX = 1 - (x/100);

			// make the bar smaller
			bar_fill.transform.GetComponent<RectTransform>().anchorMin = new Vector2(anchorScaleX, 0);
	}

	/// <summary>
	/// The type is rolled against the strong chance times difficulty_factor, and a pooled object
	/// with that tag is placed at a random spawn point. If no strong thief is free, a regular one
	/// is tried at the same point; if none is free either, nothing spawns.
	/// </summary>
	void SpawnThief () {
		string thief_type;
		// Spawn regular or strong
		if(Random.Range(0.0f,100.0f) < _strongThiefChance*difficulty_factor){
			thief_type = "ThiefStrong";
		}else{
			thief_type = "ThiefRegular";
		}
		int index = Random.Range (0, spawnPoints.Length);
		GameObject newthief = ObjectPooler.Instance.GetPooledObject(thief_type);
		if (newthief != null) {
			newthief.transform.position = spawnPoints [index].transform.position;
			newthief.transform.rotation = Quaternion.identity;
			// Activation must come before LookAt, because OnEnable picks chosen_target.
			newthief.SetActive(true);
			// point thief towards target
			newthief.transform.LookAt(newthief.GetComponent<ThiefScript>().chosen_target.transform);
		}

		if(newthief == null && thief_type == "ThiefStrong"){
			thief_type = "ThiefRegular";
			newthief = ObjectPooler.Instance.GetPooledObject(thief_type);
			if (newthief != null) {
				newthief.transform.position = spawnPoints [index].transform.position;
				newthief.transform.rotation = Quaternion.identity;
				newthief.SetActive(true);
				// point thief towards target
				newthief.transform.LookAt(newthief.GetComponent<ThiefScript>().chosen_target.transform);
			}
		}

		if (newthief != null) {
			newthief.GetComponent<ThiefScript> ().SetSpeed (_walkSpeed*difficulty_factor);
		}
	}

	/// <summary>
	/// FindGameObjectsWithTag returns only active objects, so inactive pooled thieves are skipped.
	/// </summary>
	void KillAllThieves(){
		GameObject[] aliveRegular = GameObject.FindGameObjectsWithTag ("ThiefRegular");
		foreach (GameObject thief in aliveRegular) {
			thief.GetComponent<ThiefScript> ().DefinitelyDead ();
		}
		GameObject[] aliveStrong = GameObject.FindGameObjectsWithTag ("ThiefStrong");
		foreach (GameObject thief in aliveStrong) {
			thief.GetComponent<ThiefScript> ().DefinitelyDead ();
		}
	}

	/// <summary>
	/// Brightens and widens the light for 0.1 s, then returns it to its resting values.
	/// </summary>
	IEnumerator FLashTheLight () {
		pointLight.intensity = 0.42f; 
		pointLight.range = 5.7f;
		yield return new WaitForSeconds (0.1f);
		pointLight.intensity = 0.32f;
		pointLight.range = 4.79f;
	}

	// Public API
	public float TimeRemaining(){
		// Update clamps _playTime to _gameTime, so this does not drop below 0 during play.
		return _gameTime - _playTime;
	}

	/// <summary>
	/// Adds i to the total instead of setting it; from 10 kills on, the label is padded with
	/// leading spaces.
	/// </summary>
	public void SetKills (int i) {
		_kills += i;
		killsText.text = _kills.ToString();
		if (_kills > 9) {
			killsText2.text = "    captured";
		}else {
			killsText2.text = "captured";
		}
	}

	// Guard intro: walks in, talks, walks back, then the game starts
	IEnumerator Script () {
		// On the walk in, only z changes, to -2.61; at speed 14 the distance sets how long the
		// walk takes.
		yield return new WaitForSeconds (0.5f);

		startTime = Time.time;
		startMarker = guard.transform.position;
		endMarker = guard.transform.position;
		endMarker.z = -2.61f;
		journeyLength = Vector3.Distance(startMarker, endMarker);
		_moveGuard = true;

		yield return new WaitForSeconds (1.2f);

		Animator animator = guardModel.GetComponent<Animator> ();


		speechBubble.SetActive (true);
		SpeechBubbleInstance sb = speechBubble.GetComponent<SpeechBubbleInstance>();
		sb.SetAnimator(animator);
		sb.Show ();
		sb.SetText ("G'evening, mate! \nLet me tell you about security.");
		sb.OnlyRemoveText (true);


		// happy mood
		yield return new WaitForSeconds (0.2f);
		animator.SetTrigger ("Head - Nod");
		// Each line waits until the bubble clears _showingText, polling every 0.1 s.
		while(sb._showingText){
			yield return new WaitForSeconds (0.1f);
		}



		sb.SetText ("Our trucks and facilities need the top-of-the-notch security! We handle valuable and dangerous goods.");

		yield return new WaitForSeconds (0.2f);
		animator.SetTrigger ("HandUp");
		while(sb._showingText){
			yield return new WaitForSeconds (0.1f);
		}

		sb.SetText ("Thieves will be trying to steal these goods to use for their ungainly, criminal ways!");


		// frown
		animator.SetTrigger ("Brows - Frown");
		while(sb._showingText){
			yield return new WaitForSeconds (0.1f);
		}

		sb.SetText ("It seems Steve forgot to activate our high-tech security...");
		while(sb._showingText){
			yield return new WaitForSeconds (0.1f);
		}
		sb.SetText ("You must help me stop the thieves until I'm able to turn security back on!");

		sb.OnlyRemoveText (false);
		while(sb._showingText){
			yield return new WaitForSeconds (0.1f);
		}

		speechBubble.SetActive (false);



		// On the walk back, the earlier start becomes the end. The walk must finish within the 1 s
		// before _moveGuard is cleared, so it may be at most 14 units long at speed 14.
		startTime = Time.time;
		endMarker = startMarker;
		startMarker = guard.transform.position;
		journeyLength = Vector3.Distance(startMarker, endMarker);
		_moveGuard = true;

		yield return new WaitForSeconds (1f);
		_moveGuard = false;

		//start first game
		StartCoroutine("PreStart");
	}
}
