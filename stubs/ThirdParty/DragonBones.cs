// Plain stand-in for the pieces of the DragonBones runtime that the armature scripts use
// (UnityFactory, UnityDragonBonesData, UnityArmatureComponent). Not that runtime: no skeleton is
// loaded or drawn; an armature is an object that remembers its animation and flip.
using UnityEngine;

namespace DragonBones
{
    public class UnityDragonBonesData : Object
    {
        public string dataName;
    }

    public class Armature
    {
        public string name { get; internal set; }
        public bool flipX { get; set; }
    }

    public class Animation
    {
        /// <summary>The animation last played, or null.</summary>
        public string lastAnimationName { get; private set; }
        public void Play(string animationName) => lastAnimationName = animationName;
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        public Animation animation { get; } = new Animation();
        public Armature armature { get; internal set; }
    }

    public class UnityFactory
    {
        public static readonly UnityFactory factory = new UnityFactory();

        public void LoadData(UnityDragonBonesData data, bool isUGUI = false, float armatureScale = 0.01f, float texScale = 1f) { }
        public void LoadDragonBonesData(string dragonBonesJSONPath, string name = null, float scale = 0.01f) { }
        public void LoadTextureAtlasData(string textureAtlasJSONPath, string name = null, float scale = 1f, bool isUGUI = false) { }

        /// <summary>A new object carrying the armature, at the scene's root.</summary>
        public UnityArmatureComponent BuildArmatureComponent(string armatureName)
        {
            var component = new GameObject(armatureName).AddComponent<UnityArmatureComponent>();
            component.armature = new Armature { name = armatureName };
            return component;
        }
    }
}
