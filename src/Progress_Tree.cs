/*
 * Draws a progress tree of five buildings. It highlights the selected building, paints star icons
 * under each scenario node and turns on connecting bars as scenarios unlock. Start selects
 * building 1 and draws stars and bars once. Later SetBuildingID calls only move the highlight.
 * Scenario data comes from Global.Instance under the key building*10 + scenario, e.g. building 3
 * scenario 2 is 32.
 */
using UnityEngine;

using UnityEngine.UI;



public class Progress_Tree : MonoBehaviour

{

    public GameObject Highlight1;

    public GameObject Highlight2;

    public GameObject Highlight3;

    public GameObject Highlight4;
	
    public GameObject Highlight5;



    public GameObject P1_Scenario1Stars;

    public GameObject P1_Scenario2Stars;



    public GameObject P2_Scenario1Stars;

    public GameObject P2_Scenario2Stars;

    public GameObject P2_Scenario3Stars;

    public GameObject P2_Scenario4Stars;



    public GameObject P3_Scenario1Stars;

    public GameObject P3_Scenario2Stars;

    public GameObject P3_Scenario3Stars;



    public GameObject P4_Scenario1Stars;

    public GameObject P4_Scenario2Stars;

    public GameObject P4_Scenario3Stars;

	



    public GameObject P5_Scenario1Stars;

    public GameObject P5_Scenario2Stars;



    public GameObject P1_Bar1;

    public GameObject P1_Bar2;

    public GameObject P1_Bar3;

	

    public GameObject P2_Bar1;

    public GameObject P2_Bar2;

    public GameObject P2_Bar3;

    public GameObject P2_Bar4;

    public GameObject P2_Bar5;

	

    public GameObject P3_Bar1;

    public GameObject P3_Bar2;

    public GameObject P3_Bar3;

    public GameObject P3_Bar4;

	

    public GameObject P4_Bar1;

    public GameObject P4_Bar2;

    public GameObject P4_Bar3;

    public GameObject P4_Bar4;

	

    public GameObject P5_Bar1;

    public GameObject P5_Bar2;

    public GameObject P5_Bar3;



    public Sprite Star_Filled;

    public Sprite Star_Empty;



    /// <summary>
    /// Building whose highlight is shown; RefreshHighlights reads it.
    /// </summary>
    private int _selectedBuildingID;



	

    void Start ()

	{

		SetBuildingID(1);

        RefreshStars();

        RefreshBars();

	}



	void Update ()

	{

	}



	/// <summary>
	/// Changes only the highlight; stars and bars are drawn only once, in Start.
	/// </summary>
	public void SetBuildingID(int eval)

    {

		_selectedBuildingID = eval;

		RefreshHighlights();

	}



	/// <summary>
	/// Turns all five highlights off, then turns on the one matching the selection; an ID outside
	/// 1–5 leaves none shown.
	/// </summary>
	void RefreshHighlights()

    {

		Highlight1.SetActive(false);

		Highlight2.SetActive(false);

		Highlight3.SetActive(false);

		Highlight4.SetActive(false);

        Highlight5.SetActive(false);

        

		if(_selectedBuildingID == 1)

			Highlight1.SetActive(true);

		if(_selectedBuildingID == 2)

			Highlight2.SetActive(true);

		if(_selectedBuildingID == 3)

			Highlight3.SetActive(true);

		if(_selectedBuildingID == 4)

			Highlight4.SetActive(true);

        if(_selectedBuildingID == 5)

            Highlight5.SetActive(true);



    }

	

	/// <summary>
	/// Only the bar chains of buildings 3 and 5 are driven here. Each bar needs the one before it,
	/// and the last needs a trophy: 33 for building 3, 52 for building 5. Bars are only switched
	/// on, never off, so a bar already active in the scene stays on.
	/// </summary>
	void RefreshBars()

	{

        if (Global.Instance.GetScenarioUnlocked(31))

        {

            P3_Bar1.SetActive(true);

            if (Global.Instance.GetScenarioUnlocked(32))

            {

                P3_Bar2.SetActive(true);

                if (Global.Instance.GetScenarioUnlocked(33))

                {

                    P3_Bar3.SetActive(true);

                    if (Global.Instance.haveTrophy(33))

                    {

                        P3_Bar4.SetActive(true);

                    }

                }

            }

        }



        if (Global.Instance.GetScenarioUnlocked(51))

        {

            P5_Bar1.SetActive(true);

            if (Global.Instance.GetScenarioUnlocked(52))

            {

                P5_Bar2.SetActive(true);

                if (Global.Instance.haveTrophy(52))

                {

                    P5_Bar3.SetActive(true);

                }

            }

        }

    }

    

    /// <summary>
    /// Node counts per building (2, 4, 3, 3, 2) match the rows Progress_CurrentBuilding shows.
    /// </summary>
    void RefreshStars()

    {

        SetStars(P1_Scenario1Stars, 1, 1);

        SetStars(P1_Scenario2Stars, 1, 2);



        SetStars(P2_Scenario1Stars, 2, 1);

        SetStars(P2_Scenario2Stars, 2, 2);

        SetStars(P2_Scenario3Stars, 2, 3);

        SetStars(P2_Scenario4Stars, 2, 4);



        SetStars(P3_Scenario1Stars, 3, 1);

        SetStars(P3_Scenario2Stars, 3, 2);

        SetStars(P3_Scenario3Stars, 3, 3);
		
        SetStars(P4_Scenario1Stars, 4, 1);

        SetStars(P4_Scenario2Stars, 4, 2);

        SetStars(P4_Scenario3Stars, 4, 3);
		

        SetStars(P5_Scenario1Stars, 5, 1);

        SetStars(P5_Scenario2Stars, 5, 2);

    }

    /// <summary>
    /// Scans direct children of the node for ones named Star1, Star2 and Star3 and sets each to
    /// filled or empty by the best star count. For example, building 2 id 3 reads key 23, and 1
    /// star fills Star1 and empties the other two. Children with other names are ignored.
    /// </summary>
    void SetStars(GameObject scenario,int building, int id)

    {

        int stars = Global.Instance.GetMaxStars(building*10+id);

        foreach (Transform child in scenario.transform)

        {

            if(child.name == "Star1")

            {

                if (stars >= 1)

                {

                    child.GetComponent<Image>().sprite = Star_Filled;

                }

                else

                {

                    child.GetComponent<Image>().sprite = Star_Empty;

                }

            }

            if (child.name == "Star2")

            {

                if (stars >= 2)

                {

                    child.GetComponent<Image>().sprite = Star_Filled;

                }

                else

                {

                    child.GetComponent<Image>().sprite = Star_Empty;

                }

            }

            if (child.name == "Star3")

            {

                if (stars >= 3)

                {

                    child.GetComponent<Image>().sprite = Star_Filled;

                }

                else

                {

                    child.GetComponent<Image>().sprite = Star_Empty;

                }

            }

        }

    }
}
