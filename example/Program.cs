// The example does Unity's part and no more: it builds the scene objects that the game looks up or that the
// inspector would set, runs the installer, runs frames, and takes the UI's clicks and calls on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Template.Helpers;
using Template.Nordemex;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// Each frame moves Time.time on by this many seconds, so "wait 1" runs about fifty frames; the
    /// exact count depends on where the float sum meets the limit.
    /// </summary>
    public const float FrameTime = 0.02f;

    /// <summary>
    /// Set only after the scene context has run. Call resolves from it any type that has no
    /// matching component in the scene.
    /// </summary>
    public static DiContainer Container { get; private set; }

    public static void Main(string[] args)
    {
        // The first argument replaces the save folder before Start, so any saved file read or
        // written while the scene is installed already uses it.
        if (args.Length > 0) Application.persistentDataPath = args[0];
        Start();
        Console.WriteLine("Type: Type[i].Method args | Type.field value | wait SECONDS | show");
        string line;
        // The loop stops when input ends, when Application.Quit clears isPlaying, or when the
        // active scene is no longer loaded.
        while (Application.isPlaying && SceneManager.GetActiveScene().isLoaded && (line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary> Loads a new scene, runs its installer and its first frame </summary>
    public static void Start()
    {
        // The new scene is made active before anything is built, because new GameObjects become
        // roots of the active scene.
        SceneManager.SetActiveScene(SceneManager.CreateScene("Nordemex"));
        // The scene objects must exist before the SceneContext runs, so that running the context
        // can reach and inject them.
        BuildScene();
        SceneContext sceneContext = Add<SceneContext>("SceneContext", null);
        sceneContext.Run();
        Container = sceneContext.Container;
        // No OnEnable, Start or Update is called until this first frame runs, so the game only
        // begins here.
        Engine.Frame(FrameTime);
    }

    public static void Execute(string line)
    {
        // Empty words are dropped, so a blank line does nothing; an argument can never contain a
        // space.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        if (words[0] == "show") Show();
        else
        {
            try
            {
                // wait runs frames until the summed frame times reach the given seconds. "wait 0"
                // runs none, and a missing or unparsable number throws and is printed below.
                if (words[0] == "wait") for (float time = 0f; time < float.Parse(words[1], CultureInfo.InvariantCulture); time += FrameTime) Engine.Frame(FrameTime);
                else Call(words[0], words.Skip(1).ToArray());
            }
            catch (Exception exception)
            {
                // Reflection wraps the game's exception in a TargetInvocationException, so the
                // inner message is the useful one.
                Console.WriteLine("Error: " + (exception.InnerException ?? exception).Message);
            }
            // Every command except wait, a failed one included, is followed by one frame, so
            // listeners, Update and due Invokes take effect before the next line.
            if (words[0] != "wait") Engine.Frame(FrameTime);
        }
    }

    /// <summary> Type[i].member.Method args calls a method, as a button or event would; Type[i].member.field value sets it </summary>
    private static void Call(string path, string[] args)
    {
        string[] names = path.Split('.');
        // The first name is a type name with an optional index: "AnswerItem[2]" gives type
        // AnswerItem and index 2. A name that does not match leaves the type name empty, so the
        // lookup below throws.
        Match head = Regex.Match(names[0], @"^(\w+)(?:\[(\d+)\])?$");
        // The type is found by its short name over all loaded assemblies; where types share a
        // name, the first found is used.
        Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(assembly => assembly.GetTypes()).First(t => t.Name == head.Groups[1].Value);
        // The index counts the scene's components of that type, inactive ones included, in tree
        // order; with no index the first is taken. When none is there, or the index is past the
        // end, the container's binding is used.
        object target = Object.FindObjectsOfType<Component>(true).Where(type.IsInstanceOfType).ElementAtOrDefault(head.Groups[2].Success ? int.Parse(head.Groups[2].Value) : 0)
                        ?? Container.Resolve(type);
        // Each name between the first and the last is a field or property read in turn, so
        // "LevelGUI.titleTxt.text" reads titleTxt and then works on its text.
        for (int i = 1; i < names.Length - 1; i++) target = Member(target, names[i]);
        string name = names[^1];
        // Overloads are tried in the order reflection lists them, and the first whose parameters
        // can all be filled from the words is called.
        foreach (MethodInfo method in target.GetType().GetMethods().Where(method => method.Name == name))
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] values;
            try
            {
                if (args.Length > parameters.Length) continue;
                // Missing words take the parameter's default value. A parameter with none gets an
                // empty array of its element type, which only suits params arrays; for any other
                // type this throws and the overload is skipped, as it is when a word fails to
                // parse.
                values = parameters.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.HasDefaultValue ? p.DefaultValue : Array.CreateInstance(p.ParameterType.GetElementType(), 0)).ToArray();
            }
            catch (Exception)
            {
                continue;
            }
            // This call is outside the try above, so an exception from the game's method reaches
            // Execute and is printed there.
            object result = method.Invoke(target, values);
            // Void methods give null and print nothing.
            if (result != null) Console.WriteLine(result);
            return;
        }
        // With no method called, the last name is taken as a field or property: no words print its
        // value, one word sets it.
        MemberInfo member = target.GetType().GetMember(name).First();
        if (args.Length == 0) Console.WriteLine(Member(target, name));
        else if (member is FieldInfo field) field.SetValue(target, Parse(args[0], field.FieldType));
        else ((PropertyInfo)member).SetValue(target, Parse(args[0], ((PropertyInfo)member).PropertyType));
    }

    private static object Member(object target, string name)
    {
        MemberInfo member = target.GetType().GetMember(name).First();
        return member is FieldInfo field ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target);
    }

    private static object Parse(string text, Type type)
    {
        // Enums parse by member name; other types go through Convert.ChangeType with the invariant
        // culture, so "0.5" reads as a half on any locale. Types that do not convert from text,
        // such as Unity objects, throw.
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary> Prints the active objects with what they show </summary>
    public static void Show()
    {
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) Show(root, 0);
    }

    private static void Show(GameObject gameObject, int depth)
    {
        // An inactive object hides its whole subtree, even children that are active themselves.
        if (!gameObject.activeSelf) return;
        // Components not listed, and images without a sprite, give null and are left out when the
        // line is written.
        IEnumerable<string> parts = gameObject.GetComponents<Component>().Select(component => component switch
        {
            TextMeshProUGUI text => "\"" + text.text + "\"",
            Image image when image.sprite != null => "[" + image.sprite.name + "]",
            Toggle toggle => "on=" + toggle.isOn,
            Slider slider => "value=" + slider.value,
            Button button => button.interactable ? "(button)" : "(button off)",
            Outline outline => "outline alpha=" + outline.effectColor.a.ToString("0.00"),
            AudioSource source => (source.isPlaying ? "playing " + source.clip : "") + " volume=" + source.volume,
            _ => null
        });
        Console.WriteLine(new string(' ', depth * 2) + gameObject.name + " " + string.Join(" ", parts.Where(part => part != null)));
        foreach (Transform child in gameObject.transform) Show(child.gameObject, depth + 1);
    }

    ////////////////////////////////////////
    /// Scene
    ////////////////////////////////////////

    private static GameObject Add(string name, Transform parent, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        // Objects built inactive stay in the tree: Show skips them, but Call still finds them.
        gameObject.SetActive(active);
        return gameObject;
    }

    private static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Add(name, parent, active).AddComponent<T>();
    }

    private static TextMeshProUGUI Text(string name, Transform parent, string text = null)
    {
        TextMeshProUGUI textMesh = Add<TextMeshProUGUI>(name, parent);
        textMesh.text = text;
        return textMesh;
    }

    private static Button AddButton(string name, Transform parent)
    {
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        return button;
    }

    private static Transform Panel(MenuManager menuManager, string description)
    {
        // Panels are built inactive, so the search includes inactive children. It throws when the
        // menu settings have no panel with that description, so they must contain "Play" and
        // "Options".
        return menuManager.GetComponentsInChildren<MenuPanel>(true).First(panel => panel.description == description).transform;
    }

    private static void BuildScene()
    {
        // The settings are read first so that the panel tree mirrors them, one inactive panel per
        // menu set.
        NordemexInstaller.Settings settings = NordemexInstaller.LoadSettings();
        Add<NordemexInstaller>("Installer", null);
        GameObject game = Add("Game", null);
        game.AddComponent<SceneStateManager>();
        game.AddComponent<MenuEvents>();
        PlayManager playManager = game.AddComponent<PlayManager>();
        TaskManager taskManager = game.AddComponent<TaskManager>();

        AudioManager audioManager = Add<AudioManager>("Audio", null);
        audioManager.musicSource = Add<AudioSource>("Music", audioManager.transform);
        audioManager.ambientSource = Add<AudioSource>("Ambient", audioManager.transform);
        audioManager.effectSource = Add<AudioSource>("Effects", audioManager.transform);
        audioManager.uiSource = Add<AudioSource>("UI", audioManager.transform);

        // menu panels and their items from the menu settings
        Transform canvas = Add("Canvas", null).transform;
        MenuManager menuManager = Add<MenuManager>("MenuManager", canvas);
        menuManager.menuBlocker = Add<Image>("MenuBlocker", menuManager.transform, false).gameObject;
        foreach (MenuPanel.MenuSet menuSet in settings.menuManager.menuSets)
        {
            MenuPanel panel = Add<MenuPanel>(menuSet.description, menuManager.transform, false);
            panel.description = menuSet.description;
            panel.background = Add<Image>("Background", panel.transform);
            foreach (MenuPanelItem.Settings itemSettings in menuSet.menuItemSettings)
            {
                // Items whose description ends with "Button" become buttons, all others plain
                // images; either way a Text child holds the item's text.
                GameObject item = itemSettings.description.EndsWith("Button") ? AddButton(itemSettings.description, panel.transform).gameObject : Add<Image>(itemSettings.description, panel.transform).gameObject;
                item.AddComponent<MenuPanelItem>().description = itemSettings.description;
                Text("Text", item.transform, itemSettings.text);
            }
            if (menuSet.menuDialog != null)
            {
                MenuDialog menuDialog = Add<MenuDialog>("Dialog", panel.transform, false);
                menuDialog.dialogTxt = Text("Text", menuDialog.transform);
            }
        }

        // play panel: level GUI, answers, time up, interaction blocker
        Transform play = Panel(menuManager, "Play");
        playManager.playPanel = play.gameObject;
        LevelGUI levelGUI = Add<LevelGUI>("LevelGUI", play);
        levelGUI.avatarImage = Add<Image>("Avatar", levelGUI.transform);
        levelGUI.avatarImage.gameObject.AddComponent<Outline>();
        OutlineEffects outlineEffects = levelGUI.avatarImage.gameObject.AddComponent<OutlineEffects>();
        outlineEffects.settings = new OutlineEffects.Settings { fadeSpeed = 0.5f, minAlpha = 0.2f, maxAlpha = 0.6f };
        outlineEffects.active = true;
        levelGUI.titleTxt = Text("Title", levelGUI.transform);
        levelGUI.questionTxt = Text("Question", levelGUI.transform);
        Timer timer = Add<Timer>("Timer", levelGUI.transform);
        // The timer and the level GUI share one text component, so both write to the same label.
        timer.timerTxt = levelGUI.timerTxt = timer.gameObject.AddComponent<TextMeshProUGUI>();
        playManager.timerParticleTarget = timer.transform;
        // TaskManager fills as many of these four slots as a task has answers and deactivates the
        // rest.
        for (int i = 0; i < 4; i++)
        {
            AnswerItem answerItem = Add<AnswerItem>("Answer" + i, play, false);
            answerItem.answerButton = answerItem.gameObject.AddComponent<Button>();
            answerItem.gameObject.AddComponent<Image>();
            answerItem.answerTxt = Text("Text", answerItem.transform);
            // The slots are listed before the installer runs, because TaskManager.Construct adds
            // click listeners only for items already in this list.
            taskManager.answerItems.Add(answerItem);
        }
        taskManager.timeUpPanel = Add("TimeUp", play, false);
        Text("Text", taskManager.timeUpPanel.transform, "Time is up!");
        playManager.interactionBlocker = Add<Image>("InteractionBlocker", play, false);

        // options panel
        Transform options = Panel(menuManager, "Options");
        OptionsGUI optionsGUI = options.gameObject.AddComponent<OptionsGUI>();
        optionsGUI.musicToggle = Add<Toggle>("MusicToggle", options);
        optionsGUI.sfxToggle = Add<Toggle>("SfxToggle", options);
        optionsGUI.musicSlider = Add<Slider>("MusicSlider", options);
        optionsGUI.sfxSlider = Add<Slider>("SfxSlider", options);
        // These listeners stand in for the inspector's wiring; the toggle listeners drop the new
        // value because the handlers take none.
        optionsGUI.musicToggle.onValueChanged.AddListener(on => optionsGUI.MusicToggleClicked());
        optionsGUI.sfxToggle.onValueChanged.AddListener(on => optionsGUI.SfxToggleClicked());
        optionsGUI.musicSlider.onValueChanged.AddListener(optionsGUI.MusicSliderValueChanged);
        optionsGUI.sfxSlider.onValueChanged.AddListener(optionsGUI.SfxSliderValueChanged);
        optionsGUI.versionTxt = Text("Version", options);

        // player HUD
        PlayerGUI playerGUI = Add<PlayerGUI>("HUD", canvas);
        playerGUI.backPanel = playerGUI.gameObject.AddComponent<Image>();
        foreach (RewardType rewardType in new[] { RewardType.score, RewardType.coins, RewardType.gems, RewardType.life })
        {
            Transform scoreSet = Add(rewardType.ToString(), playerGUI.transform).transform;
            playerGUI.scoreSets.Add(new PlayerGUI.ScoreSet { description = rewardType.ToString(), rewardType = rewardType, icon = Add<Image>("Icon", scoreSet), textMesh = Text("Text", scoreSet) });
        }

        // avatar panel and the avatar item prefab
        AvatarPanel avatarPanel = Add<AvatarPanel>("AvatarPanel", canvas, false);
        avatarPanel.itemParent = Add("Items", avatarPanel.transform).transform;
        avatarPanel.clearChildren = avatarPanel.itemParent.gameObject.AddComponent<ClearChildren>();
        avatarPanel.pageTxt = Text("Page", avatarPanel.transform);
        avatarPanel.okButton = AddButton("OkButton", avatarPanel.transform);
        avatarPanel.cancelButton = AddButton("CancelButton", avatarPanel.transform);
        AvatarItem avatarItem = AddButton("AvatarItem", null).gameObject.AddComponent<AvatarItem>();
        avatarItem.button = avatarItem.GetComponent<Button>();
        avatarItem.avatarImage = Add<Image>("Avatar", avatarItem.transform);
        avatarItem.selectImage = Add<Image>("Selected", avatarItem.transform);
        // Registering it as a resource under the prefab's name detaches it from the scene, so it
        // serves only as the prefab loaded by that name.
        Resources.Add(settings.avatarPanel.avatarItemPrefab.name, avatarItem.gameObject);

        // connection panels
        Text("Text", Add<ConnectingPanel>("ConnectingPanel", canvas, false).transform, "Connecting...");
        NetStatusPanel netStatusPanel = Add<NetStatusPanel>("NetStatusPanel", canvas, false);
        Text("Text", netStatusPanel.transform, "No connection");
        netStatusPanel.retryNetworkButton = AddButton("RetryNetworkButton", netStatusPanel.transform);
        netStatusPanel.logoutNetworkButton = AddButton("LogoutNetworkButton", netStatusPanel.transform);
    }
}
