/*
 * Tints the attached Image blue while the game is paused and white otherwise, listening to
 * SumPause.pauseEvent only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PauseObjectExample : MonoBehaviour
{
    private Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    private void OnEnable()
    {
        SumPause.pauseEvent += OnPause;
    }

    private void OnDisable()
    {
        SumPause.pauseEvent -= OnPause;
    }

    private void OnPause(bool paused)
    {
        if (paused)
        {
            image.color = Color.blue;
        }
        else
        {
            image.color = Color.white;
        }
    }
}
