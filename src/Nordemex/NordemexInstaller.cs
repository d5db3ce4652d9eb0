/*
 * Builds the Zenject container for the scene. InstallBindings reads the settings JSON once, binds
 * each section as an instance and binds the game classes as lazy singletons. It then registers the
 * avatar item factory and finally binds each MonoBehaviour in the scene by its concrete type.
 * Classes receive their settings sections and each other through [Inject] constructors or
 * Construct methods.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using Template.Client;
using Template.Helpers;

namespace Template.Nordemex
{
    /// <summary>
    /// Binds the game's classes with the settings of Resources/Settings.json, and the scene's MonoBehaviours
    /// </summary>
    public class NordemexInstaller : MonoInstaller
    {
        /// <summary>
        /// Field names must match the top-level keys of the JSON; a missing key leaves that field
        /// null.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public MenuManager.Settings menuManager;
            public PlayerGUI.Settings playerGUI;
            public AvatarPanel.Settings avatarPanel;
            public AvatarManager.Settings avatarManager;
            public PlayManager.Settings playManager;
            public SceneStateLevelSelection.Settings sceneStateLevelSelection;
            public SceneStatePlay.Settings sceneStatePlay;
            public SceneStateOptions.Settings sceneStateOptions;
            public SceneStateResults.Settings sceneStateResults;
            public CommManager.Settings commManager;
            public GameSettings gameSettings;
            public HelpersSettings helpersSettings;
            public LevelManager.Settings levelManager;
        }

        /// <summary>
        /// Sprites, clips and prefabs are named in the json and loaded from Resources
        /// </summary>
        private class AssetConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                // Applies to every UnityEngine.Object type, such as Sprite, AudioClip or
                // GameObject.
                return typeof(UnityEngine.Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // The JSON string is a Resources path. A null value stays null, and Resources.Load
                // returns null when no asset is found at the path.
                return reader.Value == null ? null : Resources.Load((string)reader.Value, objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Writes only the asset's name.
                writer.WriteValue(((UnityEngine.Object)value).name);
            }
        }

        public static Settings LoadSettings()
        {
            // Deserializes afresh on every call, so two calls give separate objects.
            return JsonConvert.DeserializeObject<Settings>(Resources.Load<TextAsset>("Settings").text, new AssetConverter());
        }

        public override void InstallBindings()
        {
            Settings settings = LoadSettings();

            Container.BindInstance(settings.menuManager);
            Container.BindInstance(settings.playerGUI);
            Container.BindInstance(settings.avatarPanel);
            Container.BindInstance(settings.avatarManager);
            Container.BindInstance(settings.playManager);
            Container.BindInstance(settings.sceneStateLevelSelection);
            Container.BindInstance(settings.sceneStatePlay);
            Container.BindInstance(settings.sceneStateOptions);
            Container.BindInstance(settings.sceneStateResults);
            Container.BindInstance(settings.commManager);
            Container.BindInstance(settings.gameSettings);
            Container.BindInstance(settings.helpersSettings);
            // These are the same objects held inside helpersSettings. AudioManager, which reads
            // helpersSettings.soundSettings, and any class injected with SoundSettings therefore
            // share one instance.
            Container.BindInstance(settings.helpersSettings.soundSettings);
            Container.BindInstance(settings.helpersSettings.timerSettings);
            Container.BindInstance(settings.levelManager);

            // AsSingle creates one shared instance per container, when it is first requested.
            Container.Bind<GameManager>().AsSingle();
            Container.Bind<StateManager>().AsSingle();
            Container.Bind<LoginManager>().AsSingle();
            Container.Bind<ContentManager>().AsSingle();
            Container.Bind<LevelManager>().AsSingle();
            Container.Bind<AvatarManager>().AsSingle();
            Container.Bind<GameInfo>().AsSingle();
            Container.Bind<GameSavedSettings>().AsSingle();
            Container.Bind<SaveUtillity>().AsSingle();
            Container.Bind<AnimHelper>().AsSingle();
            Container.Bind<CommManager>().AsSingle();
            Container.Bind<OAuthCalls>().AsSingle();
            Container.Bind<ClientManager>().AsSingle();
            Container.Bind<ProgressManager>().AsSingle();
            Container.Bind<Localization>().AsSingle();
            Container.Bind<TaskSelectionUI>().AsSingle();

            // Scene states are singletons too, so every class injected with a given scene state
            // type gets the same instance.
            Container.Bind<SceneStateInit>().AsSingle();
            Container.Bind<SceneStateLevelSelection>().AsSingle();
            Container.Bind<SceneStatePlay>().AsSingle();
            Container.Bind<SceneStateOptions>().AsSingle();
            Container.Bind<SceneStateResults>().AsSingle();

            // Each Create call instantiates the avatar item prefab from the avatarPanel section
            // and returns its AvatarItem component.
            Container.BindFactory<AvatarItem, AvatarItem.Factory>().FromComponentInNewPrefab(settings.avatarPanel.avatarItemPrefab);

            // The true argument includes inactive objects, so disabled panels can still be
            // injected; components of the same type each get their own binding.
            foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>(true))
            {
                Container.Bind(behaviour.GetType()).FromInstance(behaviour);
            }
        }
    }
}
