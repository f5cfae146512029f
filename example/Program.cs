// The start: does the host's part for one level (build index 5) that Unity would load from its scene,
// then plays it with the touch held at a point of the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Set by BuildLevel and read by each pass of the frame loop.
    /// </summary>
    static GameObject jack, sphere, chick;
    static readonly List<GameObject> built = new List<GameObject>();

    static void Main(string[] args)
    {
        // Missing arguments take the fallback, so with none the touch sits at 0.75, 0 for 6
        // seconds; a malformed one makes float.Parse throw.
        float Arg(int i, float fallback) => args.Length > i ? float.Parse(args[i], CultureInfo.InvariantCulture) : fallback;
        float touchX = Arg(0, 0.75f), touchY = Arg(1, 0f), seconds = Arg(2, 6f);

        // Hooked before LoadScene so the load builds the level.
        SceneManager.sceneLoaded += (scene, mode) => BuildLevel();
        SceneManager.LoadScene(5);
        // Frame starts new behaviours before Update and ends with SceneManager.LoadPending, so two
        // zero-length frames give the level its Start and first Update with Time.time still 0.
        Engine.Frame(0f);
        Engine.Frame(0f);
        Console.WriteLine(GameObject.Find("NumLevel").GetComponent<Text>().text);

        // Fractions of the screen: 0.75 is three quarters across, 0 the bottom edge; the button
        // stays held all run.
        Input.mousePosition = new Vector3(touchX * Screen.width, touchY * Screen.height, 0f);
        Input.SetMouseButton(0, true);
        // At 50 frames per second, 6 seconds give 300 frames and a report every 50th.
        const float dt = 1f / 50f;
        bool inside = false;
        for (int frame = 1; frame <= seconds / dt; frame++)
        {
            Engine.Frame(dt);
            var controller = jack.GetComponent<CharacterController>();
            // No collision moves the hero, so y = 0 acts as the floor: the hero is clamped there
            // with z set to 0, and grounded is true exactly at or below it.
            if (jack.transform.position.y <= 0f)
                jack.transform.position = new Vector3(jack.transform.position.x, 0f, 0f);
            controller.isGrounded = jack.transform.position.y <= 0f;
            // Entry is sent only when the distance first drops under 1.5, as 1.6 then 1.4; staying
            // close sends nothing more.
            bool overlap = (sphere.transform.position - chick.transform.position).magnitude < 1.5f;
            if (overlap && !inside) sphere.SendMessage("OnTriggerEnter", chick.GetComponent<SphereCollider>());
            inside = overlap;
            if (frame % 50 == 0)
                Console.WriteLine($"{frame * dt:0}s hero {jack.transform.position} {EngineJackBarau._fsm} score \"{GameObject.Find("NbPetrels").GetComponent<Text>().text}\"");
        }
    }

    /// <summary>
    /// One root bone, one slot without attachment, the named empty skins and no animations.
    /// </summary>
    static SkeletonData Data(string slot, params string[] skins)
    {
        var data = new SkeletonData();
        data.bones.Add(new BoneData("root", null));
        data.slots.Add(new SlotData(slot, data.bones[0]));
        foreach (string s in skins) data.skins.Add(new Skin(s));
        return data;
    }

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>
    /// Roots start inactive so components added next don't Awake yet; children stay activeSelf and
    /// follow their parent.
    /// </summary>
    static GameObject Inactive(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        else { go.SetActive(false); built.Add(go); }
        return go;
    }

    static void BuildLevel()
    {
        Inactive("WalkableQuad");
        var sound = Add<AudioSource>(Inactive("Sounds"));

        var cam = Inactive("Main Camera");
        cam.tag = "MainCamera";
        Add<Camera>(cam).orthographicSize = 10f;
        var ccam = Add<ConstrainedCamera>(cam);
        ccam.min = new Vector3(-50f, -10f, -10f);
        ccam.max = new Vector3(50f, 30f, -10f);

        var score = Inactive("NbPetrels");
        Add<Text>(score);
        Add<Image>(Inactive("bottleFound", score));
        Add<Text>(Inactive("NumLevel"));

        jack = Inactive("JackPlatform");
        var jbc = Add<JackBarauController>(jack);
        Add<Animator>(jack);
        Add<SkeletonAnimation>(jack).skeletonData = Data("Hat_Front");
        Inactive("tHeadTargetForCam", jack);
        sphere = Inactive("SphereLight", jack);
        sphere.transform.localPosition = new Vector3(0f, 1f, 0f);
        Add<SphereCollider>(sphere);
        Add<sphereLightJack>(sphere);
        jbc.tObjOnNavMesh = Inactive("JackPlatform_onNavmesh").transform;
        jbc.walkSpeed = 4f;
        jbc.gravity = 20f;
        jbc.camMinOrthoSize = 8f;
        jbc.camMaxOrthoSize = 12f;
        jbc.AudioIG_JB_Flap = jbc.AudioIG_JB_Land = sound;

        var engine = Add<EngineJackBarau>(Inactive("EngineJackBarau"));
        engine.splash = Add<Image>(Inactive("ImageFade"));
        engine.FadeSpr = Inactive("SpriteFade");
        Add<SpriteRenderer>(engine.FadeSpr);
        engine.myAM = new AudioMixer("MM_FX", "MM_Music", "IG_FXTOT", "IG_Music");

        var nest = Inactive("Nest");
        nest.transform.position = new Vector3(6f, 0f, 1f);
        var onNavmesh = Inactive("PetrelBarauFlyPlatform_onNavmesh");
        Add<NavMeshAgent>(onNavmesh);
        Add<MoveTo>(onNavmesh).goal = nest.transform;
        chick = Inactive("PetrelBarauFlyPlatform");
        Add<SphereCollider>(chick);
        // Set before activation, so the Animator reports Base Layer.Sleep from its first frame.
        Add<Animator>(chick).Play("Sleep");
        Add<SkeletonAnimation>(chick).skeletonData = Data("Halo", "Bebe_seul", "Bebe_capture", "Bebe_Jack");
        var poussin = Add<NavmeshToPlatformerPoussin>(chick);
        poussin.tObjOnNavMesh = onNavmesh.transform;
        poussin.AudioIG_Poussin_WakeUp = poussin.AudioIG_Poussin_Dead = poussin.AudioIG_Poussin_Piaille = sound;

        // Roots switch on in creation order, each behaviour getting Awake then OnEnable; a later
        // root is still inactive then, so GameObject.Find on it from an earlier Awake gives null.
        foreach (var go in built) go.SetActive(true);
    }
}
