// The host's part: builds in code the objects that the saved scene would hold, then starts them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Valve.VR.InteractionSystem;

public static class SceneBuilder
{
    /// <summary>
    /// Each type here becomes a component of the one Menu object made in Build; the scripts among
    /// them are wired by hand below and then filled by Fill.
    /// </summary>
    static readonly Type[] menuScripts =
    {
        typeof(AudioSource), typeof(SpriteRenderer), typeof(MenuController), typeof(ViewSignInMedecin), typeof(DataBaseMedecin),
        typeof(AttributesController), typeof(LoadAttributs), typeof(DataBaseDynamicFolder), typeof(ViewSignIn), typeof(ViewChoiceTest),
        typeof(ViewGrill), typeof(ViewOption), typeof(ViewCourbe), typeof(Courbe), typeof(ViewVisuGlobale), typeof(ViewCreateMedecin),
        typeof(ViewCreateAttribut), typeof(ReplayController), typeof(ViewReplayGlobale), typeof(ViewCourbesGlobales),
        typeof(TugControllerAuto), typeof(TugControllerCalibrage), typeof(AudioManager), typeof(requestesLinQ), typeof(loadStatus),
        typeof(TestChiffrage)
    };

    // Screens whose toggles start ticked: the ones each screen's reset ticks.
    static readonly Type[] tickedScreens = { typeof(ViewChoiceTest), typeof(Courbe), typeof(ReplayController), typeof(ViewCourbesGlobales), typeof(ViewReplayGlobale), typeof(ViewVisuGlobale) };

    /// <summary>
    /// There are nine swatches, but the seven colour dropdowns take the first seven by index, so
    /// couleurAller starts at green and couleurAxes at black.
    /// </summary>
    static readonly Color[] swatches = { Color.green, Color.yellow, Color.magenta, Color.blue, Color.cyan, Color.red, Color.black, Color.white, Color.gray };

    /// <summary>The player's head, which the host moves as headset tracking does.</summary>
    public static Transform head { get; private set; }

    /// <summary>Builds the scene and starts it, up to its first frame; the scripts read and write their data under streamingAssets.</summary>
    public static GameObject Load(string streamingAssets = null)
    {
        // Setting both the current and the default thread culture makes every script parse and
        // print numbers with a dot, whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        // The path is set before Build because Clip reads streamingAssetsPath while building.
        if (streamingAssets != null)
            Application.streamingAssetsPath = streamingAssets;
        GameObject menu = Build();
        Engine.StartScene();
        // One frame runs after StartScene, so the scene is already past its first frame when
        // commands arrive.
        Engine.Frame();
        return menu;
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject gameObject = new GameObject(name, components);
        // With worldPositionStays false, the object's local values are kept relative to the new
        // parent; a null parent leaves it at the root.
        gameObject.transform.SetParent(parent, false);
        return gameObject;
    }

    static T Get<T>(GameObject gameObject) => gameObject.GetComponent<T>();

    /// <summary>
    /// Reaches non-public instance fields by name; an unknown name makes GetField give null and
    /// SetValue throw.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>A screen element of that type, with the children the engine's own UI objects have.</summary>
    static object Element(Type type, string name, Transform parent)
    {
        if (type == typeof(GameObject))
            return Make(name, parent, typeof(RectTransform));
        if (type == typeof(Transform) || type == typeof(RectTransform))
            return Make(name, parent, typeof(RectTransform)).transform;
        if (type == typeof(Material))
            return new Material { name = name };
        // Other reference types, such as strings, lists or clips, get no element, and Fill leaves
        // them null.
        if (!typeof(Component).IsAssignableFrom(type))
            return null;
        GameObject gameObject = Make(name, parent, typeof(RectTransform));
        Component component = gameObject.AddComponent(type);
        // A button gets an Image as its target graphic, and buttons and toggles get a Text child
        // as their label, as the engine's own UI objects have.
        if (component is Button button)
            button.image = gameObject.AddComponent<Image>();
        if (component is Button || component is Toggle)
            Make(name + " label", gameObject.transform, typeof(RectTransform), typeof(Text));
        if (component is Dropdown dropdown)
        {
            // The dropdown's caption text and image are built through Element itself, as children
            // of the dropdown.
            dropdown.captionText = (Text)Element(typeof(Text), "caption", gameObject.transform);
            dropdown.captionImage = (Image)Element(typeof(Image), "caption image", gameObject.transform);
        }
        return component;
    }

    /// <summary>Gives each reference field still empty its own object under the given panel.</summary>
    static void Fill(Component script, Transform panel)
    {
        // Each level from the script's type up to MonoBehaviour is read for its declared fields
        // only, so every field is seen once; the script must derive from MonoBehaviour, or the
        // walk runs past object and fails.
        for (Type type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.FieldType.IsArray && field.GetValue(script) == null)
                {
                    // Each element is named after its field and parented under the panel.
                    object element = Element(field.FieldType, field.Name, panel);
                    if (element != null)
                        field.SetValue(script, element);
                }
    }

    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = new GameObject(name, components);
        // Only scripts whose type is in the same assembly as MenuController are filled; other
        // components such as Rigidbody or LineRenderer are left as made.
        foreach (MonoBehaviour script in prefab.GetComponents<MonoBehaviour>().Where(s => s.GetType().Assembly == typeof(MenuController).Assembly))
            Fill(script, prefab.transform);
        Engine.MakePrefab(prefab);
        return prefab;
    }

    /// <summary>
    /// Makes count elements named name plus index, such as bar0 to bar5, all under one panel.
    /// </summary>
    static T[] Elements<T>(int count, string name, Transform panel) => Enumerable.Range(0, count).Select(i => (T)Element(typeof(T), name + i, panel)).ToArray();

    static GameObject Build()
    {
        GameObject menu = new GameObject("Menu", menuScripts);
        Transform canvas = Make("Canvas", null, typeof(RectTransform)).transform;
        MenuController menuController = Get<MenuController>(menu);
        TugControllerAuto tugAuto = Get<TugControllerAuto>(menu);
        TugControllerCalibrage tugCalibrage = Get<TugControllerCalibrage>(menu);
        ViewOption viewOption = Get<ViewOption>(menu);
        ViewVisuGlobale viewVisuGlobale = Get<ViewVisuGlobale>(menu);
        ReplayController replayController = Get<ReplayController>(menu);
        ViewReplayGlobale viewReplayGlobale = Get<ViewReplayGlobale>(menu);
        AttributesController attributes = Get<AttributesController>(menu);
        // Both TUG controllers and the global replay view start disabled; the controllers appear
        // among the scripts that the test lists below switch.
        tugAuto.enabled = false;
        tugCalibrage.enabled = false;
        viewReplayGlobale.enabled = false;
        Get<DataBaseMedecin>(menu).filename = "medecins.json";
        Get<DataBaseDynamicFolder>(menu).filename = "dossiers.json";
        // loadStatus's file name is set through Set, by field name, rather than directly.
        Set(Get<loadStatus>(menu), "fileName", "status.json");

        // The world: a train with the player rig inside it, the head seated 0.8 above the rig.
        GameObject train = Make("Train", null);
        // With the train at x 100 and the box centred 25 ahead with size 20 by 4 by 4, the box
        // spans x 115 to 135, y -1 to 3 and z -2 to 2.
        train.tag = "Train";
        train.transform.position = new Vector3(100, 0, 0);
        BoxCollider trainBox = train.AddComponent<BoxCollider>();
        trainBox.center = new Vector3(25, 1, 0);
        trainBox.size = new Vector3(20, 4, 4);
        TrainMovement trainMovement = train.AddComponent<TrainMovement>();
        trainMovement.speed = 5;
        trainMovement.enabled = false;
        Transform defaultPositionTrain = Make("Train default position", null).transform;
        defaultPositionTrain.position = train.transform.position;
        Transform tugDefaultPosition = Make("TUG default position", null).transform;
        tugDefaultPosition.position = new Vector3(130, 0, 0);
        Transform tugParkinsonPosition = Make("TUG door position", null).transform;
        tugParkinsonPosition.position = new Vector3(120, 0, 0);
        GameObject player = Make("Player", train.transform);
        // The player is a child of the train but is placed at world x 130, inside the train's box
        // and 10 past the door position at 120, so it moves with the train.
        player.transform.position = tugDefaultPosition.position;
        head = Make("Head", player.transform).transform;
        head.localPosition = new Vector3(0, 0.8f, 0);
        GameObject body = Make("Body", player.transform, typeof(BodyCollider));
        // The body is tagged Player and its capsule radius is 0.2, which with the default height
        // gives an extent 0.4 wide and 2 tall for overlap tests.
        body.tag = "Player";
        Get<BodyCollider>(body).head = head;
        Get<CapsuleCollider>(body).radius = 0.2f;
        GameObject suitcase = Make("Suitcase", null);

        GameObject soundEffects = Make("SoundController", null, typeof(AudioSource), typeof(AudioEchoFilter), typeof(AudioDistortionFilter), typeof(AudioReverbFilter), typeof(SoundController));
        SoundController soundController = Get<SoundController>(soundEffects);
        soundController.audioSource = Get<AudioSource>(soundEffects);
        soundController.echoFilter = Get<AudioEchoFilter>(soundEffects);
        soundController.distorssionFilter = Get<AudioDistortionFilter>(soundEffects);
        soundController.reverbFilter = Get<AudioReverbFilter>(soundEffects);
        // All three filters start off, so the source plays unaltered until a script switches one
        // on.
        soundController.echoFilter.enabled = soundController.distorssionFilter.enabled = soundController.reverbFilter.enabled = false;

        GameObject tunnel = Make("Tunnel", null, typeof(BoxCollider), typeof(TunnelController));
        // The tunnel trigger is centred at x 145 and is 10 wide, so it spans x 140 to 150, beyond
        // the train's box.
        tunnel.transform.position = new Vector3(145, 1, 0);
        Get<BoxCollider>(tunnel).isTrigger = true;
        Get<BoxCollider>(tunnel).size = new Vector3(10, 6, 6);
        Get<TunnelController>(tunnel).soundController = soundController;
        // The tunnel and the door start inactive; the perception and Parkinson test lists below
        // name them among their objects.
        tunnel.SetActive(false);

        GameObject door = Make("Door zone", train.transform, typeof(BoxCollider), typeof(AudioSource), typeof(Animator), typeof(DoorController));
        // The door sits 22 along the train, at x 122 in the world while the train has not moved,
        // behind a trigger only 0.5 thick.
        door.transform.localPosition = new Vector3(22, 1, 0);
        Get<BoxCollider>(door).isTrigger = true;
        Get<BoxCollider>(door).size = new Vector3(0.5f, 3, 2);
        Get<DoorController>(door).doorAnimator = Get<Animator>(door);
        door.SetActive(false);

        GameObject terrain = Make("Terrain", null);
        GameObject edge = Make("Terrain edge", terrain.transform, typeof(BoxCollider), typeof(infiniteTerrain));
        edge.transform.localPosition = new Vector3(150, 0, 0);
        Get<BoxCollider>(edge).isTrigger = true;
        Get<BoxCollider>(edge).size = new Vector3(10, 10, 10);
        Get<infiniteTerrain>(edge).terrain = terrain;
        // The terrain, with its edge trigger at x 150, is made a prefab, and a copy under the same
        // name is placed in the scene; the edge's infiniteTerrain refers to the object that was
        // made a prefab.
        Engine.MakePrefab(terrain);
        UnityEngine.Object.Instantiate(terrain).name = "Terrain";

        // Each voice gets its own object, whose AudioMedecin plays through that object's
        // AudioSource.
        AudioMedecin Voice(string name)
        {
            GameObject speaker = Make(name, null, typeof(AudioSource), typeof(AudioMedecin));
            Get<AudioMedecin>(speaker).audioSource = Get<AudioSource>(speaker);
            return Get<AudioMedecin>(speaker);
        }
        menuController.audioCube = Voice("audioCube");
        menuController.audioTrain = Voice("audioTrain");

        // The VR controller, under a tracking origin turned a quarter about y, and the tracked camera.
        GameObject controllerOrigin = Make("Controller origin", null);
        // The tracking origin is turned 90 degrees about y, so the controller's local axes differ
        // from the world's.
        controllerOrigin.transform.rotation = Quaternion.Euler(0, 90, 0);
        GameObject controller = Make("Controller", controllerOrigin.transform, typeof(SteamVR_TestThrow));
        SteamVR_TestThrow thrower = Get<SteamVR_TestThrow>(controller);
        Get<SteamVR_TrackedObject>(controller).index = 1;
        Get<SteamVR_TrackedObject>(controller).origin = controllerOrigin.transform;
        thrower.attachPoint = Make("Attach point", controller.transform, typeof(Rigidbody)).GetComponent<Rigidbody>();
        thrower.prefab = Prefab("Thrown object", typeof(Rigidbody));
        GameObject cameraScreen = Make("Tracked camera", null, typeof(SteamVR_TestTrackedCamera));
        Get<SteamVR_TestTrackedCamera>(cameraScreen).material = new Material { name = "Camera" };
        Get<SteamVR_TestTrackedCamera>(cameraScreen).target = Make("Camera screen", cameraScreen.transform).transform;

        GameObject instructions = Make("ConsigneController", null, typeof(AudioSource), typeof(ConsigneController));
        AudioClip Clip(string file) => new WWW("file://" + Path.Combine(Application.streamingAssetsPath, "Sound", file + ".wav")).GetAudioClip();
        ConsigneController consigneController = Get<ConsigneController>(instructions);
        consigneController.consigneTUGClassique = Clip("tugclassique");
        consigneController.consigneTUGCognitif = Clip("tugcog1");
        consigneController.consigneTUGPerceptif = Clip("tugperceptif");
        consigneController.consigneTUGParkinson = Clip("tugparkinson");

        // References shared between scripts.
        tugAuto.playerTransform = tugCalibrage.playerTransform = Get<Courbe>(menu).player = head;
        // One train transform is shared by the two controllers and by both replay scripts.
        tugAuto.trainTransform = tugCalibrage.trainTransform = replayController.trainTransform = viewReplayGlobale.trainTransform = train.transform;
        tugAuto.suitcase = tugCalibrage.suitcase = suitcase;
        menuController.train = train;
        menuController.player = player;
        menuController.defaultPositionTrain = defaultPositionTrain;
        menuController.tugDefaultPosition = tugDefaultPosition;
        menuController.tugParkinsonPosition = tugParkinsonPosition;
        menuController.tugControllerAuto = tugAuto;
        menuController.tugControllerCallibrage = tugCalibrage;
        menuController.viewCreateAttribut = Get<ViewCreateAttribut>(menu);
        // Each of these screen objects is shared, so the menu and the option or replay view act on
        // the same GameObject.
        menuController.optionMenu = viewOption.option1 = (GameObject)Element(typeof(GameObject), "option1", canvas);
        menuController.replayGlobal = viewVisuGlobale.replayGlobal = (GameObject)Element(typeof(GameObject), "replayGlobal", canvas);
        menuController.pasPartieDroite = (GameObject)Element(typeof(GameObject), "pasPartieDroite", canvas);
        // The right-hand panel gets one button and three toggles as children.
        Element(typeof(Button), "pasPartieDroite button", menuController.pasPartieDroite.transform);
        Element(typeof(Toggle), "pasPartieDroite toggle", menuController.pasPartieDroite.transform);
        Element(typeof(Toggle), "pasPartieDroite toggle global", menuController.pasPartieDroite.transform);
        Element(typeof(Toggle), "pasPartieDroite toggle last", menuController.pasPartieDroite.transform);
        // One status dropdown serves both loadStatus and ViewCreateMedecin.
        Get<loadStatus>(menu).statusDropDown = Get<ViewCreateMedecin>(menu).status = (Dropdown)Element(typeof(Dropdown), "status", canvas);

        // What each test turns off, then on, following its description.
        menuController.DeactivateGM = new[] { door, tunnel };
        menuController.DeactivateSC = new MonoBehaviour[] { tugAuto, tugCalibrage, trainMovement };
        GameObject[] none = new GameObject[0];
        menuController.TUGClassiqueGM = none;
        menuController.TUGClassiqueSC = new MonoBehaviour[] { tugAuto };
        menuController.TUGCognitif1GM = none;
        menuController.TUGCognitif1SC = new MonoBehaviour[] { tugAuto, trainMovement };
        menuController.TUGPerceptionGM = new[] { tunnel };
        menuController.TUGPerceptionSC = new MonoBehaviour[] { tugAuto, trainMovement };
        menuController.TUGParkinsonGM = new[] { door };
        menuController.TUGParkinsonSC = new MonoBehaviour[] { tugAuto };
        menuController.TUGCognitif2GM = none;
        menuController.TUGCognitif2SC = new MonoBehaviour[] { tugAuto, trainMovement };
        menuController.POSSimpleGM = none;
        menuController.POSSimpleSC = new MonoBehaviour[] { tugAuto };
        menuController.POSCognitif1GM = none;
        menuController.POSCognitif1SC = new MonoBehaviour[] { tugAuto, trainMovement };
        menuController.POSPerception1GM = new[] { tunnel };
        menuController.POSPerception1SC = new MonoBehaviour[] { tugAuto, trainMovement };
        menuController.TUGCalibrage1GM = none;
        menuController.TUGCalibrage1SC = new MonoBehaviour[] { tugCalibrage };

        // Prefabs and the counted elements.
        attributes.attributName = Prefab("Attribut nom", typeof(RectTransform), typeof(NameController));
        attributes.attributAlphaGO = Prefab("Attribut alphanumerique", typeof(RectTransform), typeof(ViewAttributAlpha));
        attributes.attributNumGO = Prefab("Attribut numerique", typeof(RectTransform), typeof(ViewAttributNum));
        // The patient row is built by hand, ticked and given a label, and is never passed through
        // Fill.
        GameObject patientRow = Make("Patient", null, typeof(RectTransform), typeof(Toggle));
        Get<Toggle>(patientRow).isOn = true;
        Make("Patient label", patientRow.transform, typeof(RectTransform), typeof(Text));
        Engine.MakePrefab(patientRow);
        viewVisuGlobale.listPatient = patientRow;
        GameObject point = Prefab("Point", typeof(LineRenderer));
        // One point prefab, with its own material, is shared by both replay scripts.
        Get<LineRenderer>(point).material = new Material { name = "Point" };
        replayController.pointGM = viewReplayGlobale.pointGM = point;
        Transform histogram = Make("Histogramme", canvas, typeof(RectTransform)).transform;
        // There are six bars and six counts but seven labels.
        viewVisuGlobale.imageHistogramme = Elements<RectTransform>(6, "bar", histogram);
        viewVisuGlobale.textListNb = Elements<Text>(6, "count", histogram);
        viewVisuGlobale.textList = Elements<Text>(7, "label", histogram);

        // Runs after all the manual wiring, so Fill only gives objects to fields still null; each
        // script's elements go under a panel named after its type.
        foreach (Component script in menu.GetComponents<MonoBehaviour>())
            Fill(script, Make(script.GetType().Name, canvas, typeof(RectTransform)).transform);

        // Starting values.
        List<Dropdown.OptionData> colours = swatches.Select(c =>
        {
            // Each swatch becomes a 4 by 4 texture: pixel i goes to column i % 4 and row i / 4, so
            // i = 5 fills (1, 1), and the 16 steps cover every pixel.
            Texture2D texture = new Texture2D(4, 4);
            for (int i = 0; i < 16; i++)
                texture.SetPixel(i % 4, i / 4, c);
            // The option text is the colour's ToString, and the sprite covers the whole texture.
            return new Dropdown.OptionData(c.ToString()) { image = Sprite.Create(texture, new Rect(0, 0, 4, 4), Vector2.zero) };
        }).ToList();
        Dropdown[] colourLists = { viewOption.couleurAller, viewOption.couleurRetour, viewOption.couleurConfort, viewOption.couleurLever, viewOption.couleurDemiTour, viewOption.couleurSasseoir, viewOption.couleurAxes };
        for (int i = 0; i < colourLists.Length; i++)
        {
            // All seven dropdowns share one option list, and each starts at its own index.
            colourLists[i].options = colours;
            colourLists[i].value = i;
        }
        viewOption.sensiBarre.value = 10;
        viewOption.frequenceSlider.value = 30;
        viewOption.zoneConfortSlider.value = 10;
        // For each listed screen, the first component of that type (subclasses count) has every
        // public Toggle field ticked; GetFields here sees public fields only.
        foreach (Component script in tickedScreens.Select(t => menu.GetComponents<Component>().First(t.IsInstanceOfType)))
            foreach (FieldInfo field in script.GetType().GetFields().Where(f => f.FieldType == typeof(Toggle)))
                ((Toggle)field.GetValue(script)).isOn = true;
        // Must follow the ticking loop, which would otherwise turn these three back on.
        viewVisuGlobale.SupToggle.isOn = viewVisuGlobale.InfToggle.isOn = viewVisuGlobale.cache.isOn = false;
        // Every public GameObject field of MenuController except these six is hidden at start; the
        // wiring above or Fill has given each of them an object.
        foreach (FieldInfo field in typeof(MenuController).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            if (!new[] { "mainMenuMedecin", "cameraMenu", "buttonCreateMedecin", "buttonCreateDossier", "train", "player" }.Contains(field.Name))
                ((GameObject)field.GetValue(menuController)).SetActive(false);
        // The second option screen, the replay canvas and the replay cameras start hidden as well;
        // these objects came from Fill.
        foreach (GameObject screen in new[] { viewOption.option2, replayController.canvas, replayController.cameraReplay, replayController.cameraDessus,
            replayController.cameraSagitale, replayController.cameraTugNormal, replayController.cameraTugPorte, viewReplayGlobale.cameraDessus,
            viewReplayGlobale.cameraSagitale, viewReplayGlobale.cameraTugNormal, viewReplayGlobale.cameraTugPorte })
            screen.SetActive(false);
        return menu;
    }
}
