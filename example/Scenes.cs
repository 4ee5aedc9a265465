/*
 * Registers the game's scenes with EngineHost and builds each one in code: scene 0 the splash, 1
 * the main menu, and from 2 on one per location of the loaded model, in the model's order, with
 * every location sharing the same builder. Builders create objects through Add and Label, and fill
 * serialized fields that have no public setter by reflection through Set. The main menu and each
 * location start with an Init Game object that is given the game configuration asset.
 */
using System.Reflection;
using AntWar;
using AntWar.Model;
using UnityEngine;

namespace AntWar.Example
{
    /// <summary>
    /// The scenes of the game, built in code as Unity would load them: 0 the splash, 1 the main menu, then one scene per location
    /// of the model. Messages are held back while a builder runs, so fields are set before any Awake.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene(0, "Splash", BuildSplash);
            EngineHost.RegisterScene(1, "Main Menu", BuildMainMenu);
            // The first two indices are taken, so with three locations in the model they become
            // scenes 2, 3 and 4.
            int index = 2;
            foreach (LocationRecord location in Resources.Load<AntSystemModel>("AntSystemModel").Locations)
                EngineHost.RegisterScene(index++, location.Name, BuildLocation);
        }

        private static void Set(object target, string field, object value)
        {
            // The field is looked up by name on the target's runtime type, public or not; a name
            // that matches no field makes GetField return null, so the SetValue call then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static GameObject Add(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            // A null parent leaves the object at the scene root.
            go.transform.parent = parent;
            return go;
        }

        private static UILabel Label(string name, Transform parent, string key)
        {
            var label = Add(name, parent).AddComponent<UILabel>();
            // The text is localized once, here, when the scene is built.
            label.text = Localization.Localize(key);
            return label;
        }

        private static void BuildSplash()
        {
            Add("UICamera").AddComponent<UICamera>().gameObject.AddComponent<AntWar.DontDestroyOnLoad>();
            var splash = Add("Splash");
            splash.AddComponent<LoadLevelAfterDelay>();
            Label("Title", splash.transform, "Splash.Title");
        }

        private static void AddInitGame()
        {
            Set(Add("Init Game").AddComponent<InitGame>(), "_configurationPrefab", Resources.Load<GameConfiguration>("Game Configuration"));
        }

        private static void BuildMainMenu()
        {
            AddInitGame();
            var menu = Add("Main Menu").transform;
            Label("Title", menu, "Splash.Title");
            var start = Add("Start Game", menu);
            start.AddComponent<StartGameButton>();
            Label("Caption", start.transform, "Menu.StartGame");
            var resume = Add("Resume Game", menu);
            resume.AddComponent<ResumeGameButton>();
            Label("Caption", resume.transform, "Menu.ResumeGame");
            var audio = Add("Audio", menu);
            audio.AddComponent<UISprite>();
            var toggle = audio.AddComponent<ToggleAudioButton>();
            // The caption starts with the audio-on text; the toggle receives the keys and sprite
            // names of both states.
            Set(toggle, "_captionLabel", Label("Caption", audio.transform, "Menu.AudioOn"));
            Set(toggle, "_audioOnLocalizedKey", "Menu.AudioOn");
            Set(toggle, "_audioOnSpriteName", "audio_on");
            Set(toggle, "_audioOffLocalizedKey", "Menu.AudioOff");
            Set(toggle, "_audioOffSpriteName", "audio_off");
            var website = Add("Website", menu);
            website.AddComponent<WebsiteLinkButton>().url = "https://example.com/antwar";
            Set(website.AddComponent<FilterByPlatform>(), "_platforms", FilterByPlatform.Platform.Desktop);
            Label("Caption", website.transform, "Menu.Website");
            Add("Interstitial", menu).AddComponent<AnarchyCBShowInterstitial>();
            Add("Quit Key", menu).AddComponent<UIButtonKey>().keyCode = KeyCode.Escape;
        }

        private static void BuildLocation()
        {
            AddInitGame();
            var content = Add("Location Content");
            content.AddComponent<LocationContentContainer>();
            var weather = Add("Weather Effects", content.transform);
            var effects = weather.AddComponent<WeatherEffects>();
            foreach (string effect in new[] { "_darkCloudsEffect", "_fluffyCloudsEffect", "_rainbowEffect", "_lightningEffect", "_hailEffect", "_rainEffect", "_iceStormEffect", "_snowEffect" })
            {
                // Drops the leading underscore and the six letters of "Effect":
                // "_darkCloudsEffect" becomes "darkClouds", which is also used as the sprite name.
                var go = Add(effect.Substring(1, effect.Length - 7), weather.transform);
                go.AddComponent<UISprite>().spriteName = go.name;
                // Each child is stored in the WeatherEffects field whose name it came from.
                Set(effects, effect, go);
            }
            var darkSky = Add("Dark Sky", content.transform);
            darkSky.AddComponent<UISprite>().spriteName = "dark_sky";
            darkSky.AddComponent<InitializeDarkSky>();
        }
    }
}
