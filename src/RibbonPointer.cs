using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Tracks pointer hover in one global flag. Leaving any ribbon clears it, whichever ribbon set it.
/// </summary>
public class RibbonPointer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    // Use this for initialization
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

    public void OnPointerEnter(PointerEventData dataName)
    {
        Global.Instance.OverRibbon = true;
    }

    public void OnPointerExit(PointerEventData dataName)
    {
        Global.Instance.OverRibbon = false;
    }
}
