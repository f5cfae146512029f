using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine.SceneManagement;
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
        EngineJackBarau._fsm = EngineJackBarau.FSM.InGame;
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

    /// <summary>The level that Unity would load at buildIndex: ground, main camera, score texts, the hero
    /// (JackPlatform) with its navmesh point, and the level engine.</summary>
    public static (JackBarauController jack, EngineJackBarau engine) Level(int buildIndex = 5)
    {
        SceneManager.LoadScene(buildIndex);
        Engine.Frame(0f);
        var roots = new System.Collections.Generic.List<GameObject> { Obj("WalkableQuad"), Obj("NumLevel"), Obj("JackPlatform_onNavmesh") };
        Camera cam = MainCamera();
        cam.orthographicSize = 10f;
        var ccam = cam.gameObject.AddComponent<ConstrainedCamera>();
        ccam.min = new Vector3(-100f, -100f, -10f);
        ccam.max = new Vector3(100f, 100f, -10f);
        roots[1].AddComponent<Text>();
        var score = Add<Text>("NbPetrels");
        Add<Image>("bottleFound", score);
        var jack = Fill(Add<JackBarauController>("JackPlatform"));
        jack.gameObject.AddComponent<Animator>();
        jack.gameObject.AddComponent<SkeletonAnimation>().skeletonData = Skeleton(new[] { "Hat_Front" }, new string[0], "Flip");
        Obj("tHeadTargetForCam", jack);
        jack.tObjOnNavMesh = roots[2].transform;
        jack.walkSpeed = 4f;
        jack.gravity = 20f;
        jack.camMinOrthoSize = 8f;
        jack.camMaxOrthoSize = 12f;
        var engine = Fill(Add<EngineJackBarau>("EngineJackBarau"));
        engine.FadeSpr.AddComponent<SpriteRenderer>();
        engine.myAM = Mixer();
        roots.AddRange(new[] { score.gameObject, jack.gameObject, engine.gameObject });
        foreach (GameObject go in roots) go.SetActive(true);
        return (jack, engine);
    }

    /// <summary>Chicks that follow one another behind the hero, as catching them would leave them.</summary>
    public static NavmeshToPlatformerPoussin[] Trail(JackBarauController jack, int count)
    {
        var chicks = new NavmeshToPlatformerPoussin[count];
        Transform before = jack.transform;
        for (int i = 0; i < count; i++)
        {
            chicks[i] = Add<NavmeshToPlatformerPoussin>("PetrelBarauFlyPlatform");
            chicks[i].tPlatformAmIFollowing = before;
            if (i == 0) jack.tPlatformIsFollowingMyTail = chicks[i].transform;
            else chicks[i - 1].tPlatformIsFollowingMyTail = chicks[i].transform;
            before = chicks[i].transform;
        }
        return chicks;
    }

    /// <summary>A cutscene with the black bars and their texts, one speaker and its lines (French, English).</summary>
    public static Cinematic Cutscene(Cinematic.CinematicType type, GameObject speaker, params string[] frenchThenEnglish)
    {
        foreach (string bar in new[] { "ImageBlackForCinematic_Down", "ImageBlackForCinematic_Up" })
            if (GameObject.Find(bar) == null)
            {
                var image = Add<Image>(bar);
                Add<Text>("Text", image);
                image.gameObject.SetActive(true);
            }
        var cine = Add<Cinematic>("Cinematic" + type);
        int n = frenchThenEnglish.Length / 2;
        cine.cinematicType = type;
        cine.dialogList = frenchThenEnglish.Take(n).ToArray();
        cine.dialogListEN = frenchThenEnglish.Skip(n).ToArray();
        cine.persoList = Enumerable.Repeat(speaker, n).ToArray();
        cine.persoAnimList = Enumerable.Repeat(Cinematic.persoAnim.SpeakA, n).ToArray();
        cine.camSizeToProtaList = Enumerable.Repeat(6f, n).ToArray();
        cine.gameObject.SetActive(true);
        return cine;
    }

    /// <summary>Delivers a trigger message, as the physics would where the two colliders overlap.</summary>
    public static void Send(Component receiver, string message, Component other) =>
        receiver.gameObject.SendMessage(message, other.GetComponent<Collider>());

    public static void Enter(Component receiver, Component other) => Send(receiver, "OnTriggerEnter", other);

    public static Text Score => GameObject.Find("NbPetrels").GetComponent<Text>();

    public static bool Trigger(Component c, string name) => c.GetComponent<Animator>().GetBool(name);

    /// <summary>A rat or cat (moveRat, moveGardeChat) at x = 0 patrolling between limx1 and limx2.</summary>
    public static T Enemy<T>(string name, float limx1, float limx2, float speed) where T : MonoBehaviour
    {
        var enemy = Fill(Add<T>(name));
        enemy.gameObject.AddComponent<Animator>();
        enemy.gameObject.AddComponent<SphereCollider>();
        enemy.gameObject.AddComponent<LightCatcher>();
        enemy.gameObject.AddComponent<SkeletonAnimation>().skeletonData = Skeleton(new string[0], new string[0]);
        typeof(T).GetField("limx1").SetValue(enemy, limx1);
        typeof(T).GetField("limx2").SetValue(enemy, limx2);
        typeof(T).GetField("speed").SetValue(enemy, speed);
        enemy.gameObject.SetActive(true);
        return enemy;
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
