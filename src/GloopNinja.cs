/*
 * Runs a two-round drag-and-tap minigame in which objects fall and the player resolves them,
 * scored by correct deliveries. Start collects every GloopObject and hides them, BeforeGame waits
 * for the hint and the ready animation, and BeginGame resets the counters and starts GameThread, a
 * coroutine that drops one free object at a time and waits between drops. Update advances
 * _playTime, arms the timed level 2 events, reads touch input and ends the round when time runs
 * out. EndRound1 then raises _level and calls BeginGame again, while EndGame scores the result.
 * Outcome callbacks from the objects adjust activeObjects, _waitTime and the freeze flags that
 * GameThread, Update and the touch handlers all read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GloopNinja : MonoBehaviour
{ 
	[SerializeField] GameObject HintCamera;
	[SerializeField] GameObject CharacterCamera;
	/// <summary>
	/// Set true while the hint camera is shown; CloseHint clears it, which releases the wait loop
	/// in CoroutineBeforeGame.
	/// </summary>
	bool _hintOpened;

	[SerializeField] public GameObject scoreWindow;
	[SerializeField] public GameObject canvas;
	[SerializeField] public Text CorrectText;
	[SerializeField] public AudioSource BGM_Source;
	[SerializeField] public GameObject Round2_Image;
	[SerializeField] public GameObject Round2_Image2;
    [SerializeField] public GameObject Round2_Text;
    [SerializeField] public GameObject Round2_Instructions;
	[SerializeField] public GameObject FX_Good;
	[SerializeField] public GameObject FX_Excellent;
	[SerializeField] public GameObject FX_Awesome;
	bool _playingFX_Good;
	bool _playingFX_Excellent;
	bool _playingFX_Awesome;
	public int effectCounter;

	public Camera camera;
	public Texture2D cursorTexture;
	public GameObject clouds;

	/// <summary>
	/// While true, the GameThread countdown halts, GetObject ignores touches and DragTo lets go of
	/// the held object; Update also stops the clock unless _dontPauseTheTimer is set.
	/// </summary>
	public bool _freeze;
	public bool _freezeClock;

	public float _playTime;
	public float _gameTime;

	/// <summary>
	/// Level 2 event flags: 0 means not yet fired. forceSingleBrick goes 0 to 1 in Update and 1 to
	/// 2 when MakeBrick consumes it; forceBrick counts the forced bricks after 70% up to 2.
	/// </summary>
	public int consecutiveBrickCount;
	public int consecutiveNonBrickCount;
	public int forceBrick;
	public int twoObjects1;
	public int twoObjects2;
	public int forceSingleBrick;
	public int brickCount;

	/// <summary>
	/// Objects spawned and not yet resolved: each spawn adds one and each outcome callback removes
	/// one. DecreaseWait treats zero as "screen empty" and spawns next almost at once.
	/// </summary>
	int activeObjects;
	/// <summary>
	/// Counts GameThread passes; level 2 GetWaitTime gives a short wait when it is exactly 13 or
	/// 23.
	/// </summary>
	public int fallenObjects;
	/// <summary>
	/// 16 at BeginGame and 20 once 80% of the round has passed; MakeBrick refuses bricks once
	/// brickCount is above it.
	/// </summary>
	int maximumBrickAmount;

	/// <summary>
	/// Countdown in 0.1 s ticks before the next spawn; GameThread decrements it, and DecreaseWait
	/// and IncreaseTime shorten it from outside.
	/// </summary>
	int _waitTime;

	public int _makeWatermelon;
	public int _watermelonCount;

	/// <summary>
	/// Missed and MissedBrick raise this; reaching maxConsecutiveMistakesForFreeze (3) calls
	/// FreezeGame, which resets it, as do Correct and Incorrect.
	/// </summary>
	int consecutiveMistakes;
	float level1GameTime = 30f;
	int maxConsecutiveMistakesForFreeze = 3;

	/// <summary>
	/// Set by Freeze so the clock keeps running while the mistake dialog plays.
	/// </summary>
	bool _dontPauseTheTimer;

	public GameObject Explosion;
	public GameObject terrain;
	public GameObject ground;

	public TimeGloopNinja timer;
	public int _correct;
	public int _incorrect;
	public List<int> typesLeft = new List<int>();

	public int _level;
	public int _levelOneCount;
	/// <summary>
	/// forceNextImmediately makes GameThread spawn a second object right after the first; the three
	/// pause flags add 15, 10 and 20 ticks to the wait that follows.
	/// </summary>
	bool forceNextImmediately;
	bool forceNextImmediatelyPause;
	bool watermelonPause;
	bool brickPause;

	/// <summary>
	/// Set on each normal spawn; in level 1 GameThread waits until it turns false again, so only
	/// one object is on screen at a time.
	/// </summary>
	public bool _objectOnScreen;
	/// <summary>
	/// True during the end-of-round sequences; blocks picking up and dragging objects.
	/// </summary>
	public bool _endedRound;
	/// <summary>
	/// Update does nothing unless set; BeginGame sets it and Update clears it when time is up, so
	/// EndRound runs once per round.
	/// </summary>
	bool _active;

	ScreenFader fadeScr;
	GloopObject[] objects;

	Coroutine thread;
	Coroutine thread_freeze;

	SBHandler_GloopNinja sbhandler;

	/// <summary>
	/// Gives _gameTime a value before Start so TimeRemaining is valid early.
	/// </summary>
	void Awake()
    {
		_gameTime = level1GameTime;
		sbhandler = GetComponent<SBHandler_GloopNinja>();
	}

	void Start()
    {
		_level = 1;
		// cameraBlur must be found here before BeginGame reads its MotionScale.
		cameraBlur = GameObject.FindObjectOfType<AmplifyMotionEffect>();
		fadeScr = GameObject.FindObjectOfType<ScreenFader>();
		canvas.SetActive(false);
		// FindObjectsOfType returns only active objects, so the list is gathered before the loop
		// below deactivates them; later lookups would miss them.
		GetAllObjects();

		foreach (GloopObject i in objects)
		{
			i.gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if (_active)
        {
			// Fraction of the round used; for example, in a 105 s level 2 round, _playTime 31.5
			// gives 0.3.
			float timePercentage = _playTime / _gameTime;

			// Checked before the clock advances, so the round ends on the frame after the clock is
			// clamped to _gameTime.
			if (_playTime >= _gameTime)
			{
				EndRound();
				_active = false;
				return;
			}
			else
			{
				// HACK for level 2

				if (_level == 2)
				{
					// HACK 1 single brick at 10%

					if (timePercentage > 0.1f && forceSingleBrick == 0)
					{
						Debug.Log("single BRICK ###################################");
						forceSingleBrick = 1;
						brickPause = true;
					}

					// HACK 2 two objects in a row 30%

					if (timePercentage > 0.3f && twoObjects1 == 0)
					{
						Debug.Log("twoObjects1 ###################################");
						twoObjects1 = 1;
						forceNextImmediately = true;
						forceNextImmediatelyPause = true;
					}

					// HACK 3 watermelon 55%

					if (timePercentage > 0.55f && _makeWatermelon == 0)
					{
						Debug.Log("Watermelon ###################################");
						_makeWatermelon = 1;
						_watermelonCount = 4;
						watermelonPause = true;
					}

					// HACK 4 two objects in a row 85%

					if (timePercentage > 0.85f && twoObjects2 == 0)
					{
						Debug.Log("twoObjects2 ###################################");
						twoObjects2 = 1;
						forceNextImmediately = true;
						forceNextImmediatelyPause = true;
					}
				}

				// A FreezeGame freeze skips touch input and the clock; a Freeze from Incorrect
				// sets _dontPauseTheTimer, so the clock keeps running.
				if (_freeze)
				{
					if (!_dontPauseTheTimer)
					{
						return;
					}
				}

				if (timePercentage > 0.8)
				{
					maximumBrickAmount = 20;
				}

				UpdateTouch();

				if (_playTime < _gameTime)
				{
					_playTime += Time.deltaTime;

					// On reaching the end, the clock is clamped, the cursor is restored and a
					// chime plays; the next frame ends the round.
					if (_playTime >= _gameTime)
					{
						_playTime = _gameTime;
						Cursor.visible = true;
						AudioManager.Instance.PlayAudio2(AudioManager.Instance.right);
						_freezeClock = true;
					}
				}
				else
				{
					_playTime = _gameTime;
				}
			}
		}
	}

	/// <summary>
	/// Can exceed _gameTime when IncreaseTime has pushed _playTime below zero.
	/// </summary>
	public float TimeRemaining()
	{
		return _gameTime - _playTime;
	}

	public void BeforeGame()
	{
		StartCoroutine(CoroutineBeforeGame());
	}

	/// <summary>
	/// Waits for CloseHint, then for the ready animation to finish, then shows the HUD with the
	/// full time and starts play.
	/// </summary>
	IEnumerator CoroutineBeforeGame()
	{
		_hintOpened = false;
		HintCamera.SetActive(true);
		_hintOpened = true;

		while (_hintOpened)
		{
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(0.5f);

		GlobalMethods.Instance.ReadyToPlayAnimation();

		while (GlobalMethods.Instance.ReadyToPlayPlaying())
		{
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(0.5f);
		_gameTime = level1GameTime;
		canvas.SetActive(true);
		timer.Refresh(TimeRemaining());

		yield return new WaitForSeconds(0.5f);
		BeginGame();
	}

	/// <summary>
	/// Level 1 lasts 30 s and refills typesLeft with types 0 to 3; any later level lasts 105 s.
	/// </summary>
	void SetTime()
	{
		_playTime = 0;

		if (_level == 1)
        {
			_levelOneCount = 0;

			_gameTime = level1GameTime;

			typesLeft.Clear();
			typesLeft.Add(0);
			typesLeft.Add(1);
			typesLeft.Add(2);
			typesLeft.Add(3);
		}
		else
        {
			_gameTime = 105;
        }
	}

	/// <summary>
	/// Resets round state and starts spawning; SetTime must run before GameThread because its loop
	/// condition reads _gameTime. Also called by EndRound1 to start level 2.
	/// </summary>
	public void BeginGame()
	{
		BGM_Singleton.Instance.GetComponent<AudioSource>().clip = BGM_Singleton.Instance.GetComponent<BGM_Singleton>().gloopNinja;
		BGM_Singleton.Instance.GetComponent<AudioSource>().Play();

		SetTime();

		effectCounter = 0;
		_active = true;
		maximumBrickAmount = 16;
		activeObjects = 0;
		_objectOnScreen = false;
		_playTime = 0;
		_makeWatermelon = 0;
		brickCount = 0;
		consecutiveBrickCount = 0;
		consecutiveNonBrickCount = 0;
		forceBrick = 0;
		twoObjects1 = 0;
		twoObjects2 = 0;
		_watermelonCount = 0;
		consecutiveMistakes = 0;
		watermelonPause = false;
		_freezeClock = false;

		// Terrain and ground colliders stay off during play, and EndGame turns them back on.
		terrain.GetComponent<TerrainCollider>().enabled = false;
		ground.GetComponent<BoxCollider>().enabled = false;

		// Hotspot 64,64 pixels from the texture's top-left corner.
		Cursor.SetCursor(cursorTexture, new Vector2(64f, 64f), CursorMode.Auto);

		thread = StartCoroutine(GameThread());

		GlobalMethods.Instance.DisablePause();
		// Saved so EndGame can restore the motion blur scale.
		oldMotionScale = cameraBlur.MotionScale;
	}

	/// <summary>
	/// Finds the first object of _type 5, then, for pieces 1 and 2 in turn, takes the first object
	/// not falling, activates it at speed 0.8 and drops it as that piece, so activeObjects rises by
	/// two.
	/// </summary>
	public void SplitWatermelon()
	{
		bool success = false;
		GloopObject watermelon;

		foreach (GloopObject i in objects)
		{
			if (i._type == 5)
			{
				watermelon = i;

				while (!success)
				{
					foreach (GloopObject j in objects)
					{
						if (!j.GetFalling())
						{
							j.gameObject.SetActive(true);
							j.SetSpeed(0.8f);

							j.FallWatermelonPiece(watermelon, 1);

							activeObjects++;
							success = true;
							break;
						}
					}
				}

				success = false;

				while (!success)
				{
					foreach (GloopObject j in objects)
					{
						if (!j.GetFalling())
						{
							j.gameObject.SetActive(true);
							j.SetSpeed(0.8f);

							j.FallWatermelonPiece(watermelon, 2);

							activeObjects++;
							success = true;
							break;
						}
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Resolves one object, shortens the wait to the next spawn, ends the miss streak and updates
	/// the score text.
	/// </summary>
	public void Correct()
	{
		activeObjects--;
		DecreaseWait();
		AudioManager.Instance.PlayAudio2(AudioManager.Instance.right);
		consecutiveMistakes = 0;
		CorrectAdd();
	}

	/// <summary>
	/// A wrong delivery freezes play while the dialog for that type and building plays, with the
	/// clock running; it also ends the miss streak.
	/// </summary>
	public void Incorrect(int type, int buildingID)
	{
		activeObjects--;
		effectCounter = 0;
		AudioManager.Instance.PlayAudio2(AudioManager.Instance.wrong);
		ShakeCamera();
		Freeze(type, buildingID);
		consecutiveMistakes = 0;
	}

	/// <summary>
	/// For example, a third miss in a row after two earlier ones calls FreezeGame for a 2 s freeze.
	/// </summary>
	public void Missed()
	{
		activeObjects--;
		effectCounter = 0;
		AudioManager.Instance.PlayAudio2(AudioManager.Instance.buzzer);
		ShakeCamera();
		consecutiveMistakes++;

		if (consecutiveMistakes == maxConsecutiveMistakesForFreeze)
		{
			FreezeGame();
		}
	}

	/// <summary>
	/// A brick missed costs 5 s of play time and counts toward the miss streak.
	/// </summary>
	public void MissedBrick()
	{
		activeObjects--;
		effectCounter = 0;
		Explosion.SetActive(true);
		Explosion.GetComponent<ParticleSystem>().Play();
		AudioManager.Instance.PlayAudio2(AudioManager.Instance.buzzer);
		ShakeCamera();
		LosePlaytime();
		StartCoroutine(BrickAnimation());
		consecutiveMistakes++;

		if (consecutiveMistakes == maxConsecutiveMistakesForFreeze)
		{
			FreezeGame();
		}
	}

	/// <summary>
	/// Same penalties as MissedBrick but does not touch the miss streak.
	/// </summary>
	public void BrickMistake()
	{
		activeObjects--;
		effectCounter = 0;
		Explosion.SetActive(true);
		Explosion.GetComponent<ParticleSystem>().Play();
		AudioManager.Instance.PlayAudio2(AudioManager.Instance.buzzer);
		ShakeCamera();
		LosePlaytime();
		StartCoroutine(BrickAnimation());
	}

	/// <summary>
	/// Resolves the brick and shortens the wait, with no score.
	/// </summary>
	public void DestroyedBrick()
	{
		activeObjects--;
		DecreaseWait();
	}

	public void ShakeCamera()
    {
		// Looked up on every call; SetPos runs before the duration is set.
		CameraShake cameraShake = GameObject.FindObjectOfType<CameraShake>();
		cameraShake.SetPos();
		cameraShake.shakeDuration = 0.5f;
	}

	/// <summary>
	/// Decides whether the next spawn is a brick, with checks in priority order. The forced single
	/// brick comes first; after 70% the first two calls return true and set forceNextImmediately,
	/// even within the first 15 s. Otherwise no bricks before 15 s, none once brickCount is above
	/// the cap, at most two in a row, a forced brick after more than five non-bricks, and else a 1
	/// in 6 chance.
	/// </summary>
	public bool MakeBrick()
	{
		// never, in level 1
		if (_level == 1)
        {
			return false;
        }

		Debug.Log("consecutivebrickcount = " + consecutiveBrickCount);
		float timePercentage = _playTime / _gameTime;

		if (forceSingleBrick == 1)
		{
			forceSingleBrick = 2;
			return true;
		}

		// HACK 2 two in a row

		if (timePercentage > 0.7 && forceBrick < 2)
		{
			forceBrick++;

			Debug.Log("TWO BRICKS ###################################");
			
			forceNextImmediately = true;
			
			return true;
		}

		if (_playTime < 15)
		{
			return false;
		}

		if (brickCount > maximumBrickAmount)
		{
			return false;
		}

		if (consecutiveBrickCount >= 2)
		{
			return false;
		}

		if (consecutiveNonBrickCount > 5)
		{
			return true;
		}

		// Random.Range with ints excludes the upper bound, giving 0 to 5.
		int rng = Random.Range(0, 6);

		if (rng == 0)
		{
			return true;
		}

		return false;
	}

	public void CompletedWatermelon()
    {
		IncreaseTime();
		AudioManager.Instance.PlayAudio2(AudioManager.Instance.right);
		StartCoroutine(WatermelonAnimation());
    }

	/// <summary>
	/// Gives back 15 s and makes the next spawn almost immediate; for example, _playTime 60 becomes
	/// 45, leaving 60 s of a 105 s round.
	/// </summary>
	public void IncreaseTime()
	{
		_playTime -= 15;
		_waitTime = 1;
	}

	IEnumerator WatermelonAnimation()
	{
		camera.GetComponent<CameraFilterPack_Glow_Glow_Color>().enabled = true;

		yield return new WaitForSeconds(0.5f);

		camera.GetComponent<CameraFilterPack_Glow_Glow_Color>().enabled = false;
	}

	/// <summary>
	/// Spawns until fewer than 3 s remain. Each pass drops the first object not falling, retrying
	/// every 0.1 s if all are busy, then waits _waitTime ticks; bricks (_type 4) fall 0.1 faster
	/// than the chosen speed.
	/// </summary>
	IEnumerator GameThread()
	{
		while (_playTime + 3 < _gameTime)
		{
			bool _gotAnObject = false;

			while (!_gotAnObject)
			{
				foreach (GloopObject i in objects)
				{
					if (!i.GetFalling())
					{
						i.gameObject.SetActive(true);
						i.SetSpeed(SetSpeed());
						i.Fall();
						_objectOnScreen = true;

						if (i._type == 4)
                        {
							i._speed += 0.1f;

							Debug.Log("increased speed for the brick");
						}

						activeObjects++;
						_gotAnObject = true;
						break;
					}
				}

				yield return new WaitForSeconds(0.1f);
			}

			if (forceNextImmediatelyPause)
            {
				yield return new WaitForSeconds(0.1f);
			}

			// Second object of a forced pair, spawned without the level 1 one-at-a-time wait.
			if (forceNextImmediately)
            {
				_gotAnObject = false;

				while (!_gotAnObject)
				{
					foreach (GloopObject i in objects)
					{
						if (!i.GetFalling())
						{
							i.gameObject.SetActive(true);
							i.SetSpeed(SetSpeed());
							i.Fall();

							if (i._type == 4)
							{
								i._speed += 0.1f;

								Debug.Log("increased speed for the brick");
							}

							activeObjects++;
							_gotAnObject = true;
							break;
						}
					}

					yield return new WaitForSeconds(0.1f);
				}

				forceNextImmediately = false;
			}

			while (_level == 1)
			{
				if (_objectOnScreen)
				{
					yield return new WaitForSeconds(0.1f);
				}
				else
				{
					break;
				}
			}

			// For example, at 30% of level 2 the base is 15 ticks, and a pending
			// forceNextImmediatelyPause adds 15, giving about 3 s.
			_waitTime = GetWaitTime();

			if (forceNextImmediatelyPause)
			{
				_waitTime += 15;
				forceNextImmediatelyPause = false;
			}

			if (watermelonPause)
			{
				_waitTime += 10;
				watermelonPause = false;
			}

			if (brickPause)
			{
				_waitTime += 20;
				brickPause = false;
			}

			Debug.Log("_waitTime = " + GetWaitTime());

			while (_waitTime > 0)
			{
				yield return new WaitForSeconds(0.1f);
				_waitTime--;

				// Freezing halts the countdown without losing ticks.
				while (_freeze)
				{
					yield return new WaitForSeconds(0.1f);
				}
			}

			while (_freeze)
            {
				yield return new WaitForSeconds(0.1f);
			}

			fallenObjects++;
		}
	}

	void CorrectAdd()
	{
		_correct++;
		CorrectText.text = _correct.ToString();
	}

	void EndRound()
	{
		if (_level == 1)
        {
			StartCoroutine(EndRound1());
		}
		else
        {
			StartCoroutine(EndGame());
        }
	}

	/// <summary>
	/// Level 1 always uses 0.9. In level 2, past 20% there is a 1 in 6 chance of 1.2; otherwise
	/// speed steps up with time, for example 0.85 at 60%, and 1.1 or above returns 5.
	/// </summary>
	float SetSpeed()
    {
		float timePercentage = _playTime / _gameTime;

		Debug.Log("SetSpeed() timePercentage = " + timePercentage);

		// SETTING UP THE SPEED, THIS IMPORTANT

		// easiest level doesn't get any speed increases

		if (_level == 1)
        {
			return 0.9f;
		}
		else
        {
			// set 1 in 6 acceleration chance per spawn
			if (timePercentage > 0.2f)
			{
				int rng = Random.Range(0, 6);

				if (rng == 0)
				{
					return 1.2f;
				}
			}

			// set max speeds to different stages of the game

			if (timePercentage < 0.05f)
			{
				return 0.6f;
			}

			if (timePercentage < 0.1f)
			{
				return 0.7f;
			}

			if (timePercentage < 0.5f)
			{
				return 0.8f;
			}

			if (timePercentage < 0.7f)
			{
				return 0.85f;
			}

			if (timePercentage < 0.9f)
			{
				return 0.9f;
			}

			if (timePercentage < 1.1f)
			{
				return 1f;
			}

			return 5; //superfast
        }
	}

	/// <summary>
	/// Returns the wait in 0.1 s ticks. Level 1 uses 5, or 25 once _levelOneCount is above 8. Level
	/// 2 uses 5 when fallenObjects is exactly 13 or 23, else a table by time, for example 20 at
	/// 50%.
	/// </summary>
	int GetWaitTime()
    {
		if (_level == 1)
        {
			int waitTemp = 5;

			if (_levelOneCount > 8)
			{
				waitTemp += 20;
			}

			return waitTemp;
        }
        else
        {
			// HACKS
			if (fallenObjects > 12 && fallenObjects < 14)
			{
				return 5;
			}

			if (fallenObjects > 22 && fallenObjects < 24)
			{
				return 5;
			}

			// get percentage of time passed

			float timePercentage = _playTime / _gameTime;

			if (timePercentage < 0.05f)
			{
				return 30;
			}
			if (timePercentage < 0.25f)
			{
				return 25;
			}
			if (timePercentage < 0.45f)
			{
				return 15;
			}
			if (timePercentage < 0.55f)
			{
				return 20;
			}
			if (timePercentage < 0.65f)
			{
				return 15;
			}
			if (timePercentage < 0.75f)
			{
				return 15;
			}
			if (timePercentage < 0.85f)
			{
				return 20;
			}
			if (timePercentage < 0.9f)
			{
				return 15;
			}
			if (timePercentage < 1.05f)
			{
				return 10;
			}
			return 10;
		}
	}

	void DecreaseWait()
    {
		if (_level == 1)
			return;

		Debug.Log("DecreaseWait() activeObjects = " +  activeObjects);
		// For example, 25 becomes 15 and 12 becomes 5; a wait already below 5 is raised to 5. An
		// empty screen overrides this with 1 tick.
		_waitTime = Mathf.Max(_waitTime - 10, 5);

		if (activeObjects == 0)
        {
			_waitTime = 1;
        }
	}

	/// <summary>
	/// FreezeThread clears both flags when the dialog stops playing.
	/// </summary>
	void Freeze(int type, int buildingID)
    {
		_freeze = true;
		_dontPauseTheTimer = true;
		thread_freeze = StartCoroutine(FreezeThread(type, buildingID));
	}

	void LosePlaytime()
    {
		// May push _playTime past _gameTime, so Update ends the round on the next frame.
		_playTime += 5;
    }

	/// <summary>
	/// Full freeze, clock included, for 2 s with grey, contrast and blur filters and the clouds
	/// stopped.
	/// </summary>
	void FreezeGame()
    {
		_freeze = true;
		consecutiveMistakes = 0;
		StartCoroutine(FreezeThreadTemporarily());
	}

	IEnumerator FreezeThreadTemporarily()
	{
		camera.GetComponent<CameraFilterPack_Color_Contrast>().enabled = true;
		camera.GetComponent<CameraFilterPack_Color_GrayScale>().enabled = true;
		camera.GetComponent<CameraFilterPack_Blur_Radial>().enabled = true;
		clouds.GetComponent<Renderer>().material.SetFloat("_Speed", 0f);

		yield return new WaitForSeconds(2f);

		camera.GetComponent<CameraFilterPack_Color_Contrast>().enabled = false;
		camera.GetComponent<CameraFilterPack_Color_GrayScale>().enabled = false;
		camera.GetComponent<CameraFilterPack_Blur_Radial>().enabled = false;
		clouds.GetComponent<Renderer>().material.SetFloat("_Speed", -0.25f);

		_freeze = false;
	}

	IEnumerator FreezeThread(int type, int buildingID)
	{
		sbhandler.PlayDialog(type, buildingID);

		while (sbhandler.GetPlaying())
        {
			yield return new WaitForSeconds(0.1f);
		}

		_freeze = false;
		_dontPauseTheTimer = false;
	}

	IEnumerator BrickAnimation()
	{
		camera.GetComponent<CameraFilterPack_Color_RGB>().enabled = true;

		yield return new WaitForSeconds(0.5f);

		camera.GetComponent<CameraFilterPack_Color_RGB>().enabled = false;
	}

	void GetAllObjects()
    {
		objects = FindObjectsOfType(typeof(GloopObject)) as GloopObject[];
	}

	/// <summary>
	/// Fades the music, plays the fanfare and round 2 banners, then raises _level so SetTime picks
	/// the 105 s round before BeginGame restarts play.
	/// </summary>
	IEnumerator EndRound1()
	{
		_endedRound = true;

		// fade out audio

		StartCoroutine(AudioFadeOut.FadeOut(BGM_Singleton.Instance.GetComponent<AudioSource>(), 1f));

		yield return new WaitForSeconds(0.5f);

		// cheer!

		AudioManager.Instance.PlayAudio4(AudioManager.Instance.fanfare);

		yield return new WaitForSeconds(7f);

		// UI, images, new round

		Round2_Image.SetActive(true);

		Round2_Image.GetComponent<Animator>().SetTrigger("Show");
		Round2_Image2.GetComponent<Animator>().SetTrigger("Show");
		Round2_Text.GetComponent<Animator>().SetTrigger("Show");

		// delay 

		yield return new WaitForSeconds(6);

		// delete the UI again

		Round2_Image.GetComponent<Animator>().SetTrigger("Remove");
		Round2_Image2.GetComponent<Animator>().SetTrigger("Remove2");                
		Round2_Text.GetComponent<Animator>().SetTrigger("Remove");

		yield return new WaitForSeconds(1f);
		Round2_Image.SetActive(false);

		// restart

		_level++;
		// Holds the timer display until the new round; BeginGame clears it.
		_freezeClock = true;
		SetTime();
		timer.Refresh(TimeRemaining());
		AudioManager.Instance.PlayAudio(AudioManager.Instance.confirm);

		yield return new WaitForSeconds(1f);
		AudioManager.Instance.PlayAudio(AudioManager.Instance.objective);

		_endedRound = false;

		BeginGame();
	}

	/// <summary>
	/// Restores the scene, awards stars and waits for the score window to close before the
	/// after-game sequence.
	/// </summary>
	IEnumerator EndGame()
	{
		_endedRound = true;
		GlobalMethods.Instance.ResetCursor();

		// fade out audio

		StartCoroutine(AudioFadeOut.FadeOut(BGM_Singleton.Instance.GetComponent<AudioSource>(), 1f));
		GlobalMethods.Instance.EnablePause();

		yield return new WaitForSeconds(0.5f);

		// fade out clock
		timer.RefreshNoColorChange(TimeRemaining());
		cameraBlur.MotionScale = oldMotionScale;

		terrain.GetComponent<TerrainCollider>().enabled = true;
		ground.GetComponent<BoxCollider>().enabled = true;

		// cheer!

		AudioManager.Instance.PlayAudio4(AudioManager.Instance.fanfare);

		yield return new WaitForSeconds(1f);

		int stars = 0;

		// For example, 30 correct gives 2 stars and a message asking for 20 more; below 14 gives
		// 0.
		if (_correct >= 50)
			stars = 3;
		else if (_correct >= 26)
			stars = 2;
		else if (_correct >= 14)
			stars = 1;

		Debug.Log("stars variable is " + stars);


		scoreWindow.GetComponent<ScoreWindow>().SetScenarioId(51);
		scoreWindow.GetComponent<ScoreWindow>().SetMessages("Ouch, rough start! You only delivered " + _correct.ToString() + " gloops.", "Almost there! Deliver " + (50 - _correct).ToString() + " more gloops for three stars!", "You're a real Gloop Ninja!");
		scoreWindow.GetComponent<ScoreWindow>().SetStars(stars);
		scoreWindow.GetComponent<ScoreWindow>().CanGetTrophy(false);

		GlobalMethods.Instance.LeaderboardUpdated();

		GlobalMethods.Instance.RemoveRibbon();

		scoreWindow.SetActive(true);
		canvas.SetActive(false);

		// Any star unlocks the scenario.
		if (stars > 0)
		{
			Global.Instance.UnlockScenario(31);
		}

		while (scoreWindow.activeSelf)
		{
			yield return new WaitForSeconds(0.2f);
		}

		StartCoroutine(CoroutineAfterGame());
	}

	/// <summary>
	/// Switches to outside music and opens the progress window, then loads "Main" once the
	/// DragUIScript panel is closed.
	/// </summary>
	IEnumerator CoroutineAfterGame()
	{
		GlobalMethods.Instance.AfterGame();

		BGM_Singleton.Instance.GetComponent<AudioSource>().clip = BGM_Singleton.Instance.GetComponent<BGM_Singleton>().outside;
		BGM_Singleton.Instance.GetComponent<AudioSource>().Play();

		DragUIScript dragUI = GameObject.FindObjectOfType<DragUIScript>();

		GlobalMethods.Instance.OpenProgressWindow();
		yield return new WaitForSeconds(1f);

		while (dragUI.IsOpen())
		{
			yield return new WaitForSeconds(0.2f);
		}

		fadeScr.EndScene("Main");
	}

	public void CloseHint()
    {
		AudioManager.Instance.PlayAudio(AudioManager.Instance.confirm);
		HintCamera.SetActive(false);
		_hintOpened = false;
	}

	public void SetAllColliders(bool eval)
    {
		foreach (GloopObject i in objects)
		{
			i.GetComponent<BoxCollider>().enabled = eval;
		}
	}

	/// <summary>
	/// Touch state shared across frames: timestamp is the deadline for a tap, panning marks a drag,
	/// and tapObject is the object held.
	/// </summary>
	float timestamp;
	bool panning;
	GameObject tapObject;
	AmplifyMotionEffect cameraBlur;
	float oldMotionScale;

	/// <summary>
	/// Reads only the first touch. A release within 0.3 s with no movement is a tap sent to
	/// TapCheck; movement makes the object follow the finger, and release then hands it to EndDrag
	/// if it can still be dragged. Ended always clears the held object and the drag flag.
	/// </summary>
	void UpdateTouch()
	{
		float delay = 0.3f;

		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);

			switch (touch.phase)
			{
				case TouchPhase.Began:
					GetObject(touch.position.x, touch.position.y);
					timestamp = Time.time + delay;
					break;

				case TouchPhase.Stationary:
					if (panning && (tapObject != null))
					{
						DragTo(touch.position.x, touch.position.y);
					}
						
					break;

				case TouchPhase.Moved:
					panning = true;

					if (tapObject == null)
					{
						GetObject(touch.position.x, touch.position.y);
					}

					if (tapObject != null)
					{
						DragTo(touch.position.x, touch.position.y);
					}

					break;

				case TouchPhase.Ended:

					if (Time.time < timestamp && !panning)
					{
						if (tapObject == null)
						{
							GetObject(touch.position.x, touch.position.y);
						}

						if (tapObject != null)
						{
							tapObject.GetComponent<GloopObject>().TapCheck();
						}
					}
					else if (panning && tapObject != null && tapObject.GetComponent<GloopObject>().CheckIfCanDrag())
					{
						EndDrag(touch.position.x, touch.position.y);
					}

					tapObject = null;
					panning = false;

					break;
			}
		}
	}

	/// <summary>
	/// Picks up only a "bottle3D" object hit within 100 units, recording its screen depth and grab
	/// offset so dragging keeps the grab point under the finger.
	/// </summary>
	void GetObject(float screenX, float screenY)
	{
		if (_freeze)
		{
			return;
		}

		if (_endedRound)
		{
			return;
		}

		Vector3 clickedPoint = new Vector3(screenX, screenY, 0);
		Ray ray = Camera.main.ScreenPointToRay(clickedPoint);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, 100))
		{
			if (hit.transform != null)
			{
				if (hit.transform.gameObject.tag == "bottle3D")
				{
					tapObject = hit.transform.gameObject;

					screenSpace = Camera.main.WorldToScreenPoint(tapObject.transform.position);
					offset = tapObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(screenX, screenY, screenSpace.z));
				}
			}
		}
	}

	void DragTo(float screenX, float screenY)
	{
		if (tapObject == null)
		{
			return;
		}

		if (!tapObject.GetComponent<GloopObject>().CheckIfCanDrag())
		{
			return;
		}

		if (_freeze || _endedRound)
		{
			tapObject = null;
			return;
		}

		// Unprojects at the object's original depth and adds the grab offset, then zeroes local z
		// so the object stays on its parent's plane.
		Vector3 curScreenPoint = new Vector3(screenX, screenY, screenSpace.z);
		Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;

		tapObject.transform.position = curPosition;
		var local = tapObject.transform.localPosition;
		local.z = 0;
		tapObject.transform.localPosition = local;
	}

	void EndDrag(float screenX, float screenY)
	{
		if (tapObject == null)
		{
			return;
		}

		// The object decides the drop outcome from the release point at the grab depth.
		tapObject.GetComponent<GloopObject>().ManualOnMouseUp(new Vector3(screenX, screenY, screenSpace.z));
		tapObject = null;
	}

	Vector3 screenSpace;
	Vector3 offset;
}
