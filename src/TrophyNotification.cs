using UnityEngine;

/// <summary>
/// Notices about trophies and the leaderboard; each shows its object with its "Show" trigger.
/// </summary>
public class TrophyNotification : MonoBehaviour {
	public GameObject TrophyNotice;
	public GameObject Leaderboard;
	public GameObject LeaderboardNotice;

	public void EarnedTrophy () {
		Show (TrophyNotice);
	}

	public void OpenLeaderboard () {
		Show (Leaderboard);
	}

	public void LeaderboardUpdated () {
		Show (LeaderboardNotice);
	}

	private void Show (GameObject notice) {
		notice.SetActive (true);
		notice.GetComponent<Animator> ().SetTrigger ("Show");
	}
}
