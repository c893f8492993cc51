using UnityEngine;

using DragonBones;

public class HelloDragonBones : MonoBehaviour
{
    //Placeholder-bestand voor het opladen van een DragonBones-project (dit bestand haalt alle benodigde data op en kan bijgevolg gedragsveranderingen ondervinden door middel van scripts)
    public UnityDragonBonesData dat_bestand;

    void Start()
    {
        //Data + animaties ophalen van het bestand
        UnityFactory.factory.LoadData(dat_bestand, false, 0f);
        //Slot nemen in het project
        var armatureComponent = UnityFactory.factory.BuildArmatureComponent("Armature");

        //Animatie traag laten starten
        armatureComponent.animation.Play("testAni");
        //Positie aanpassen naar gewenste positie (wss in ide wanneer alles afgewerkt is)
        armatureComponent.transform.localPosition = new Vector3(+5.0f, 0.0f, 1.0f);
        //ALWAYS LEAVE FROM HERE
        armatureComponent.armature.flipX = true;
    }
}
