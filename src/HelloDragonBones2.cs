using UnityEngine;
using DragonBones;


public class HelloDragonBones2 : MonoBehaviour
{
    private UnityArmatureComponent armatureComponent;

    void Start()
    {
        //Data + animaties ophalen van het bestand
        UnityFactory.factory.LoadDragonBonesData("Res/Clair/Clair_ske", null, 0.01f);
        UnityFactory.factory.LoadTextureAtlasData("Res/Clair/Clair_tex", null, 0f, false);

        //Slot nemen in het project
        armatureComponent = UnityFactory.factory.BuildArmatureComponent("Armature");

        //Animatie traag laten starten
        armatureComponent.animation.Play("testAni");
        //Positie aanpassen naar gewenste positie (wss in ide wanneer alles afgewerkt is)
        armatureComponent.transform.localPosition = new Vector3(+0.0f, 0.0f, 0.0f);
    }

    /// <summary>
    /// Moves the armature 0.01 local units per frame, so its speed depends on frame rate; the scale
    /// is set again every frame.
    /// </summary>
    private void Update()
    {
        //Ervoor zorgen dat het element beweegt op de X-as
        Vector3 pos = new Vector3(armatureComponent.transform.localPosition.x + 0.01f, armatureComponent.transform.localPosition.y, armatureComponent.transform.localPosition.z);
        armatureComponent.transform.localPosition = pos;
        //Scalen om het aanzicht aan te passen (de aspect ratio werkt gewoon niet zoals het hoort)
        armatureComponent.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
    }
}
