using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The packaging memory game: ten pairs of cards, each a picture and its description, laid face
/// down in shuffled places. Two chosen cards make a move; a pair stays face up, two that don't
/// match count a wrong move and turn back. Play ends when every pair is matched.
/// </summary>
public class Memory : MonoBehaviour {
	public GameObject[] Pictures;		//Card i's picture matches description i
	public GameObject[] Descriptions;
	private const int columns = 5;
	private const float spacingX = 1.2f;
	private const float spacingY = 1.6f;
	private const float turnBackWait = 1f;

	private static readonly Quaternion faceUp = Quaternion.identity;
	private static readonly Quaternion faceDown = Quaternion.Euler (0f, 180f, 0f);

	private bool _paused;
	private bool _turningBack;
	private GameObject firstCard;
	private int previewedPair = -1;
	private List<GameObject> matched = new List<GameObject> ();
	private int moves;
	private int wrongMoves;

	//Lays every card face down in a shuffled place on the table
	public void EnableCardObjects () {
		List<GameObject> cards = new List<GameObject> (Pictures);
		cards.AddRange (Descriptions);
		for (int i = cards.Count - 1; i > 0; i--) {
			int j = Random.Range (0, i + 1);
			GameObject swap = cards [i];
			cards [i] = cards [j];
			cards [j] = swap;
		}

		for (int i = 0; i < cards.Count; i++) {
			cards [i].SetActive (true);
			cards [i].transform.localPosition = new Vector3 ((i % columns) * spacingX, -(i / columns) * spacingY, 0f);
			cards [i].transform.localRotation = faceDown;
		}
		matched.Clear ();
		firstCard = null;
		moves = 0;
		wrongMoves = 0;
	}

	public void SetPause (bool eval) {
		_paused = eval;
	}

	public void PreviewCards (int pair) {
		previewedPair = pair;
		Pictures [pair].transform.localRotation = faceUp;
		Descriptions [pair].transform.localRotation = faceUp;
	}

	public void Unpreview () {
		if (previewedPair >= 0) {
			Pictures [previewedPair].transform.localRotation = faceDown;
			Descriptions [previewedPair].transform.localRotation = faceDown;
			previewedPair = -1;
		}
	}

	//A card the player clicked; anything else, a matched card or the card already up, is ignored
	public void SelectCard (GameObject card) {
		if (_paused || _turningBack || PairOf (card) < 0 || matched.Contains (card) || card == firstCard) {
			return;
		}

		card.transform.localRotation = faceUp;

		if (firstCard == null) {
			firstCard = card;
			return;
		}

		moves++;
		if (PairOf (card) == PairOf (firstCard)) {
			matched.Add (firstCard);
			matched.Add (card);
			if (matched.Count == Pictures.Length + Descriptions.Length) {
				Global.Instance.PlayingGame = false;
			}
		} else {
			wrongMoves++;
			StartCoroutine (TurnBack (firstCard, card));
		}
		firstCard = null;
	}

	IEnumerator TurnBack (GameObject a, GameObject b) {
		_turningBack = true;
		yield return new WaitForSeconds (turnBackWait);
		a.transform.localRotation = faceDown;
		b.transform.localRotation = faceDown;
		_turningBack = false;
	}

	private int PairOf (GameObject card) {
		int i = System.Array.IndexOf (Pictures, card);
		return i >= 0 ? i : System.Array.IndexOf (Descriptions, card);
	}

	public int GetMoves () {
		return moves;
	}

	public int GetWrongMoves () {
		return wrongMoves;
	}
}
