using UnityEngine;

public class MenuScript : MonoBehaviour {
	/// <summary>
	/// Static, so the chosen course outlives scene loads.
	/// </summary>
	public static int CourseID = 0;	//The course chosen in the menu
}
