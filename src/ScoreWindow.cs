using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The window that ends every game: the stars won and the message for that many, the game-over
/// message for none. Setting the stars records the result for the scenario.
/// </summary>
public class ScoreWindow : MonoBehaviour {
	public Image Star1;
	public Image Star2;
	public Image Star3;
	public Sprite Star_Filled;
	public Sprite Star_Empty;
	public TextMeshProUGUI Message;

	private int scenarioId;
	private int stars;
	private string[] messages = new string[4];

	public void SetScenarioId (int id) {
		scenarioId = id;
	}

	public void SetMessages (string oneStar, string twoStars, string threeStars) {
		messages [1] = oneStar;
		messages [2] = twoStars;
		messages [3] = threeStars;
	}

	public void SetGameOverMessage (string gameOver) {
		messages [0] = gameOver;
	}

	//Shows the stars and their message, and records them (also in the learning record store)
	public void SetStars (int eval) {
		stars = eval;
		Star1.sprite = stars >= 1 ? Star_Filled : Star_Empty;
		Star2.sprite = stars >= 2 ? Star_Filled : Star_Empty;
		Star3.sprite = stars >= 3 ? Star_Filled : Star_Empty;
		Message.text = messages [stars];

		Global.Instance.saveScore (scenarioId, 0, stars, 0);
	}

	//Called after SetStars: a trophy is earned with all three stars where one can be had
	public void CanGetTrophy (bool eval) {
		if (eval && stars == 3) {
			Global.Instance.saveTrophy (scenarioId, true);
			GlobalMethods.Instance.EarnedTrophy ();
		}
	}

	//The close button; the games wait for the window to go before they go on
	public void Close () {
		gameObject.SetActive (false);
	}
}
