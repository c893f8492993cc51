using UnityEngine;

public class FocusShaderScript : MonoBehaviour
{

    private bool gateOpen;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Highlights the building under the pointer by swapping its shader; OnMouseExit swaps it back.
    /// </summary>
    void OnMouseOver()
    {
        GetComponent<Renderer>().material.shader = Shader.Find("Outlined/Silhouetted Bumped Mobile");
    }


    void OnMouseExit()
    {
        GetComponent<Renderer>().material.shader = Shader.Find("Diffuse");
    }
}
