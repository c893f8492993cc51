using UnityEngine;

public class GloopMaterialSwitch : MonoBehaviour
{
    [SerializeField]
    private Material androidMaterial;
    private Material material;
    private bool eval;

    // Start is called before the first frame update
    void Start()
    {
        material = androidMaterial;
        eval = false;

        // disable script
        gameObject.GetComponent<LiquidVolumeFX.LiquidVolume>().enabled = eval;


        // assign material
        Material[] tempMaterial = gameObject.GetComponent<MeshRenderer>().materials;
        // Renderer.materials returns a copy, so the edited array must be assigned back for the
        // swap to apply.
        tempMaterial[0] = material;
        gameObject.GetComponent<MeshRenderer>().materials = tempMaterial;

    }
}
