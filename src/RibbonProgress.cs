using UnityEngine;
using UnityEngine.UI;

public class RibbonProgress : MonoBehaviour {

	// Use this for initialization
	void Start () {
        //keep the same color for hihglight and pressed
        Color c = GetComponent<Button>().colors.normalColor;
        ColorBlock cb = GetComponent<Button>().colors;
        cb.highlightedColor = c;
        cb.pressedColor = c;
        // ColorBlock is a struct, so the edited copy must be assigned back to take effect.
        GetComponent<Button>().colors = cb;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Remove()
    {
        GetComponent<Animator>().SetTrigger("Remove");
    }

    public void Gone()
    {
        GetComponent<Animator>().SetTrigger("Gone");
    }

    public void Show()
    {
        GetComponent<Animator>().SetTrigger("Show");
    }
}
