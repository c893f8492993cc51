using UnityEngine;

/// <summary>
/// The background music, kept alive across scene loads like Global; a second copy arriving with a
/// new scene destroys itself in Awake. Its AudioSource plays the music.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class BGM_Singleton : MonoBehaviour {
	public static BGM_Singleton Instance{ get; private set; }
	public AudioClip gloopNinja;	//Music while Gloop Ninja is played
	public AudioClip outside;		//Music of the hub

	private void Awake(){
		if(Instance != null && Instance != this){
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
