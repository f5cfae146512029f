using System.Linq;
using Spine;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The host's part shared by the tests: a fresh world and the objects they all build.</summary>
static class World
{
    public static void Reset()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Random.InitState(7);
        NavmeshToPlatformerPoussin._nbPoussinsAtStart = NavmeshToPlatformerPoussin._nbPoussinsRef = 0;
        JackBarauController._nbPoussins = 0;
        JackBarauController._bCalculating = false;
        Pause._bPaused = false;
        simpleTestFirstTime._bFrench = false;
        engineMM._bFirstCinematicEnded = false;
    }

    /// <summary>An object as a scene holds it before it loads: a root is inactive, a child under it.</summary>
    public static GameObject Obj(string name, Component parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        else go.SetActive(false);
        return go;
    }

    public static T Add<T>(string name, Component parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

    /// <summary>Gives every unset public field of the script that the scene would wire (objects, UI
    /// components, sounds) a child object of the field's name; a slider gets its background and fill.</summary>
    public static T Fill<T>(T script) where T : Component
    {
        foreach (var f in script.GetType().GetFields().Where(f => f.GetValue(script) == null))
        {
            if (f.FieldType == typeof(GameObject))
                f.SetValue(script, Obj(f.Name, script));
            else if (f.FieldType == typeof(AudioSource) || typeof(Graphic).IsAssignableFrom(f.FieldType) || typeof(Selectable).IsAssignableFrom(f.FieldType))
                f.SetValue(script, Obj(f.Name, script).AddComponent(f.FieldType));
            if (f.GetValue(script) is Slider slider)
            {
                Obj("Background", slider).AddComponent<Image>();
                Obj("Fill", Obj("Fill Area", slider).transform).AddComponent<Image>();
            }
        }
        return script;
    }

    public static Camera MainCamera()
    {
        var cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.SetActive(true);
        return cam.AddComponent<Camera>();
    }

    public static AudioMixer Mixer() => new AudioMixer("MM_FX", "MM_Music", "IG_FXTOT", "IG_Music");

    public static float Volume(AudioMixer mixer, string name)
    {
        mixer.GetFloat(name, out float v);
        return v;
    }

    /// <summary>Skeleton data with one bone, slots showing an attachment of their own name in every skin,
    /// and animations of one second.</summary>
    public static SkeletonData Skeleton(string[] slots, string[] skins, params string[] animations)
    {
        var data = new SkeletonData();
        var root = new BoneData("root", null);
        data.bones.Add(root);
        foreach (string s in skins) data.skins.Add(new Skin(s));
        for (int i = 0; i < slots.Length; i++)
        {
            data.slots.Add(new SlotData(slots[i], root) { attachmentName = slots[i] });
            foreach (Skin skin in data.skins.Append(data.defaultSkin)) skin.AddAttachment(i, slots[i], new RegionAttachment(slots[i]));
        }
        foreach (string a in animations) data.animations.Add(new Spine.Animation(a, 1f));
        return data;
    }

    public static void Frames(int count, float dt = 0.02f)
    {
        for (int i = 0; i < count; i++) Engine.Frame(dt);
    }

    public static void Seconds(float seconds, float dt = 0.02f) => Frames((int)System.Math.Round(seconds / dt), dt);

    public static void Click(int frames = 1)
    {
        Input.SetMouseButton(0, true);
        Frames(frames);
        Input.SetMouseButton(0, false);
        Frames(1);
    }
}
