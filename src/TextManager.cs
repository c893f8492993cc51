using UnityEngine;

/// <summary>
/// The building names in each language, index LanguageID - 1, filled in the scene.
/// </summary>
public class TextManager : MonoBehaviour {
	public static TextManager Instance{ get; private set; }
	public string[] Building1;
	public string[] Building2;
	public string[] Building3;
	public string[] Building4;

	private void Awake(){
		Instance = this;
	}
}
