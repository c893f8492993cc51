/*
 * Drives a progress window that lists the scenarios of one selected building and their best
 * results. Start selects building 1, and SetBuildingID switches buildings; each switch runs
 * Refresh, which shows the right number of scenario rows and sets their titles, then RefreshScore,
 * which fills each visible row from Global.Instance. For each row it shows best stars, score,
 * fastest time and unlock state, and RefreshStars paints the row's three star images. Every
 * scenario is looked up under the key building*10 + row, and ClickScenarioButton uses the same key
 * to check the lock before it plays a sound or starts a scene fade.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.SceneManagement;



public class Progress_CurrentBuilding : MonoBehaviour

{

    public GameObject Window;



    public GameObject Scenario1;

    public Button Scenario1Button;

    public Text Scenario1Name;

    public Image Scenario1Star1;

    public Image Scenario1Star2;

    public Image Scenario1Star3;

    public Text Scenario1Score;

    public Text Scenario1Time;



    public GameObject Scenario2;

    public Button Scenario2Button;

    public Text Scenario2Name;

    public Image Scenario2Star1;

    public Image Scenario2Star2;

    public Image Scenario2Star3;

    public Text Scenario2Score;

    public Text Scenario2Time;



    public GameObject Scenario3;

    public Button Scenario3Button;

    public Text Scenario3Name;

    public Image Scenario3Star1;

    public Image Scenario3Star2;

    public Image Scenario3Star3;

    public Text Scenario3Score;

    public Text Scenario3Time;



    public GameObject Scenario4;

    public Button Scenario4Button;

    public Text Scenario4Name;

    public Image Scenario4Star1;

    public Image Scenario4Star2;

    public Image Scenario4Star3;

    public Text Scenario4Score;

    public Text Scenario4Time;



    public Sprite Star_Filled;

    public Sprite Star_Empty;



    public AudioClip Confirm;

    public AudioClip Buzzer;

    public AudioClip Click;



    /// <summary>
    /// Copy of Global.Instance.Volume taken once in Start and used for every sound this window
    /// plays.
    /// </summary>
    private float volume;

    private AudioSource source;



	/// <summary>
	/// Selected building; a row's scenario key is _buildingID*10 + row, so building 4 row 2 is key
	/// 42.
	/// </summary>
	private int _buildingID;



	/// <summary>
	/// Set once a scene fade has started; nothing here clears it, so every later scenario click is
	/// ignored.
	/// </summary>
	private bool _fading;

    private ScreenFader fadeScr;



    /// <summary>
    /// Assigns source and fadeScr before the first Refresh, since the click handlers and sounds
    /// depend on both.
    /// </summary>
    void Start ()

	{

        volume = Global.Instance.Volume;

        source = GetComponent<AudioSource>();

        fadeScr = GameObject.FindObjectOfType<ScreenFader>();



		_buildingID = 1;

		_fading = false;

		Refresh();

	}



	void Update ()

	{

	}



	/// <summary>
	/// Called by the building buttons.
	/// </summary>
	public void SetBuildingID(int eval)

    {

        // The click sound plays first, then the rows are rebuilt for the new building.
        source.PlayOneShot(Click, volume);

		_buildingID = eval;

		Refresh();

	}



	/// <summary>
	/// id is the row number 1–4. A locked scenario plays the buzzer and returns before Confirm. An
	/// unlocked one always plays Confirm, but only building 3 row 1 also starts a scene change.
	/// </summary>
	public void ClickScenarioButton(int id)

    {

		if(_fading)

			return;

        

		// Same key RefreshScore uses for the button state, e.g. building 2 row 4 gives 24.
		if(!Global.Instance.GetScenarioUnlocked(_buildingID*10 + id))

        {

			//play buzzer sound

			source.PlayOneShot(Buzzer, volume);

	        return;

        }

        // The only building and row pair in this method that starts a scene transition, via
        // fadeScr to "Int3".
        if (_buildingID == 3 && id == 1)

        {

            fadeScr.EndScene("Int3");

            _fading = true;

        }



        source.PlayOneShot(Confirm, volume);

    }



    /// <summary>
    /// Plays the buzzer only if that row's button is non-interactable, which RefreshScore sets from
    /// the unlock state; ids outside 1–4 make no sound.
    /// </summary>
    public void PlayBuzzer(int id)

    {

        if(id == 1 && !Scenario1Button.interactable)

        {

            source.PlayOneShot(Buzzer, volume);

        }

        if(id == 2 && !Scenario2Button.interactable)

        {

            source.PlayOneShot(Buzzer, volume);

        }

        if(id == 3 && !Scenario3Button.interactable)

        {

            source.PlayOneShot(Buzzer, volume);

        }

        if(id == 4 && !Scenario4Button.interactable)

        {

            source.PlayOneShot(Buzzer, volume);

        }

    }

    public void CloseWindowSound()

    {

        source.PlayOneShot(Confirm, volume);

    }



    /// <summary>
    /// Rows 1 and 2 are always shown, row 3 only for buildings 2–4, and row 4 only for building 2.
    /// So buildings 1 and 5 show two rows, 3 and 4 show three, and 2 shows four.
    /// </summary>
    void Refresh()

	{

		Scenario1.SetActive(true);

		Scenario2.SetActive(true);

		if(_buildingID == 2 || _buildingID == 3 || _buildingID == 4)

		{

			Scenario3.SetActive(true);

		}

		else

		{

		    Scenario3.SetActive(false);

		}

		if(_buildingID == 2)

		{

		    Scenario4.SetActive(true);

		}

		else

		{

		    Scenario4.SetActive(false);

		}



		// Every title gets the same leading spaces, and all four sizes are reset to 60 on each
		// call so building 4's smaller titles don't carry over to other buildings.
		string spacing = "    ";

		int fontsize = 60;

		Scenario1Name.fontSize = fontsize;

		Scenario2Name.fontSize = fontsize;

		Scenario3Name.fontSize = fontsize;

		Scenario4Name.fontSize = fontsize;



		// For an ID outside 1–5, no branch matches and the titles keep whatever text they had
		// before.
		if(_buildingID == 1)

		{

			Scenario1Name.text = spacing + "History of ADR";

			Scenario2Name.text = spacing + "Documentation";

		}

		else if(_buildingID == 2)

		{

			Scenario1Name.text = spacing + "Table A Explained";

			Scenario2Name.text = spacing + "The 9 Hazard Signs";

			Scenario3Name.text = spacing + "Products & Hazards";

			Scenario4Name.text = spacing + "Blow Up the Factory";

		}

		else if(_buildingID == 3)

		{

			Scenario1Name.text = spacing + "Kinds of Packaging";

			Scenario2Name.text = spacing + "Packaging Code";

			Scenario3Name.text = spacing + "Label It !";

		}

		else if(_buildingID == 4)

		{

			Scenario1Name.text = spacing + "Marking & Placarding";

			Scenario2Name.text = spacing + "Quantities & Mixed Cargo";

			// The two longer titles of building 4 drop to size 50.
			Scenario2Name.fontSize = fontsize-10;

			Scenario3Name.text = spacing + "Personal Safety Equipment";

			Scenario3Name.fontSize = fontsize-10;

		}

		else if(_buildingID == 5)

		{

			Scenario1Name.text = spacing + "Finding Your Way";

			Scenario2Name.text = spacing + "Theft & Terrorism";

		}



		// Runs after the visibility step and only fills rows that step showed.
		RefreshScore();

	}



	/// <summary>
	/// Each visible row gets its best score and fastest time as plain integers and is made
	/// interactable only when its key is unlocked. Rows 3 and 4 are skipped when hidden, so their
	/// old values stay untouched.
	/// </summary>
	void RefreshScore()

	{

		int stars = Global.Instance.GetMaxStars(_buildingID*10 + 1);

		int score = Global.Instance.GetMaxScores(_buildingID*10 + 1);

		int time = Global.Instance.GetFastestTimes(_buildingID*10 + 1);

		Scenario1Score.text = score.ToString();

		Scenario1Time.text = time.ToString();

		if(Global.Instance.GetScenarioUnlocked(_buildingID*10 + 1))

		{

			Scenario1Button.interactable = true;

		}

		else

		{

			Scenario1Button.interactable = false;

		}

		RefreshStars(1, stars);



		stars = Global.Instance.GetMaxStars(_buildingID*10 + 2);

		score = Global.Instance.GetMaxScores(_buildingID*10 + 2);

		time = Global.Instance.GetFastestTimes(_buildingID*10 + 2);

		Scenario2Score.text = score.ToString();

		Scenario2Time.text = time.ToString();

		if(Global.Instance.GetScenarioUnlocked(_buildingID*10 + 2))

		{

			Scenario2Button.interactable = true;

		}

		else

		{

			Scenario2Button.interactable = false;

		}

		RefreshStars(2, stars);



		if(_buildingID == 2 || _buildingID == 3 || _buildingID == 4)

		{

			stars = Global.Instance.GetMaxStars(_buildingID*10 + 3);

			score = Global.Instance.GetMaxScores(_buildingID*10 + 3);

			time = Global.Instance.GetFastestTimes(_buildingID*10 + 3);

			Scenario3Score.text = score.ToString();

			Scenario3Time.text = time.ToString();

			if(Global.Instance.GetScenarioUnlocked(_buildingID*10 + 3))

			{

				Scenario3Button.interactable = true;

			}

			else

			{

				Scenario3Button.interactable = false;

			}

			RefreshStars(3, stars);

		}



		if(_buildingID == 2)

		{

			stars = Global.Instance.GetMaxStars(_buildingID*10 + 4);

			score = Global.Instance.GetMaxScores(_buildingID*10 + 4);

			time = Global.Instance.GetFastestTimes(_buildingID*10 + 4);

			Scenario4Score.text = score.ToString();

			Scenario4Time.text = time.ToString();

			if(Global.Instance.GetScenarioUnlocked(_buildingID*10 + 4))

			{

				Scenario4Button.interactable = true;

			}

			else

			{

				Scenario4Button.interactable = false;

			}

			RefreshStars(4, stars);

		}

	}



	/// <summary>
	/// First resets the row's three stars to empty, then fills the first `stars` of them. For
	/// example, stars = 2 fills Star1 and Star2 and leaves Star3 empty, 0 or less leaves all empty,
	/// and more than 3 fills all three. An id outside 1–4 changes nothing.
	/// </summary>
	void RefreshStars(int id, int stars)

	{

		if(id == 1)

		{

			Scenario1Star1.sprite = Star_Empty;

			Scenario1Star2.sprite = Star_Empty;

			Scenario1Star3.sprite = Star_Empty;

		}

		else if(id == 2)

		{

			Scenario2Star1.sprite = Star_Empty;

			Scenario2Star2.sprite = Star_Empty;

			Scenario2Star3.sprite = Star_Empty;

		}

		else if(id == 3)

		{

			Scenario3Star1.sprite = Star_Empty;

			Scenario3Star2.sprite = Star_Empty;

			Scenario3Star3.sprite = Star_Empty;

		}

		else if(id == 4)

		{

			Scenario4Star1.sprite = Star_Empty;

			Scenario4Star2.sprite = Star_Empty;

			Scenario4Star3.sprite = Star_Empty;

		}

		if(id == 1)

		{

			if(stars >= 1)

				Scenario1Star1.sprite = Star_Filled;

			if(stars >= 2)

				Scenario1Star2.sprite = Star_Filled;

			if(stars >= 3)

				Scenario1Star3.sprite = Star_Filled;

		}

		else if(id == 2)

		{

			if(stars >= 1)

				Scenario2Star1.sprite = Star_Filled;

			if(stars >= 2)

				Scenario2Star2.sprite = Star_Filled;

			if(stars >= 3)

				Scenario2Star3.sprite = Star_Filled;

		}

		else if(id == 3)

		{

			if(stars >= 1)

				Scenario3Star1.sprite = Star_Filled;

			if(stars >= 2)

				Scenario3Star2.sprite = Star_Filled;

			if(stars >= 3)

				Scenario3Star3.sprite = Star_Filled;

		}

		else if(id == 4)

		{

			if(stars >= 1)

				Scenario4Star1.sprite = Star_Filled;

			if(stars >= 2)

				Scenario4Star2.sprite = Star_Filled;

			if(stars >= 3)

				Scenario4Star3.sprite = Star_Filled;

		}

	}

}
