/*
 * Holds this mod's config for a voice-volume setting and a choice of driver icon set, and applies
 * each value to the game. Init must run first, because it stores the EventSub and loads both icon
 * arrays that the change handlers later read. Each entry's SettingChanged event re-applies its
 * value. OnLoadFinished applies both values once when loading finishes, since SettingChanged fires
 * only when a value changes. If the Risk of Options plugin is loaded, both entries are also
 * registered in its settings menu.
 */
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using MwSkinAdditions;
using RiskOfOptions;
using RiskOfOptions.OptionConfigs;
using RiskOfOptions.Options;
using RoR2;
using System;
using UnityEngine;

namespace TorveVan
{
    public class Options
    {
        public static AssetBundle assetBundle;
        private static bool? _rooEnabled;
        /// <summary>
        /// The plugin lookup runs on first access, and its result is cached for later calls.
        /// </summary>
        public static bool rooEnabled
        {
            get
            {
                if (!_rooEnabled.HasValue)
                {
                    _rooEnabled = Chainloader.PluginInfos.ContainsKey("com.rune580.riskofoptions");
                }
                return _rooEnabled.Value;
            }
        }

        public static ConfigEntry<float> dranoniaVoiceVolume { get; set; }
        public static ConfigEntry<bool> useAltDriverIcons { get; set; }

        private static EventSub driverEventSub;
        private static Texture[] defaultDriverIcons;
        private static Texture[] altDriverIcons;

        private static void DranoniaVoiceVolumeSettingChanged()
        {
            // The config value is scaled by 50, so the default of 1 gives 50 and the slider
            // maximum of 2 gives 100.
            AkSoundEngine.SetRTPCValue("DranoniaMercVoiceVolume", dranoniaVoiceVolume.Value * 50);
        }

        private static void DranoniaDriverIconsSettingChanged()
        {
            // The whole icon array is swapped, and both arrays list Default, BloodWitch and
            // CandyStripe in the same order.
            if (useAltDriverIcons.Value)
            {
                driverEventSub.options.customIcons = altDriverIcons;
            }
            else
            {
                driverEventSub.options.customIcons = defaultDriverIcons;
            }
        }

        public static void Init(EventSub driverEventSub, AssetBundle assetBundle)
        {
            Options.assetBundle = assetBundle;
            Options.driverEventSub = driverEventSub;

            // Unity's LoadAsset returns null for a name it cannot find, so a wrong name leaves a
            // null slot in the array.
            defaultDriverIcons = new Texture[]
            {
                assetBundle.LoadAsset<Texture>("texDranoniaIconDefault.png"),
                assetBundle.LoadAsset<Texture>("texDranoniaIconBloodWitch.png"),
                assetBundle.LoadAsset<Texture>("texDranoniaIconCandyStripe.png")
            };
            altDriverIcons = new Texture[]
            {
                assetBundle.LoadAsset<Texture>("texDranoniaIconDefaultAlt.png"),
                assetBundle.LoadAsset<Texture>("texDranoniaIconBloodWitchAlt.png"),
                assetBundle.LoadAsset<Texture>("texDranoniaIconCandyStripeAlt.png")
            };

            dranoniaVoiceVolume = TorveVanPlugin.Instance.Config.Bind
            (
                "Sound",
                "Dranonia Voice Volume",
                1f,

                "How loud Dranonia's voice is relative to other sound effects."
            );
            // The sender and arguments are discarded, and the handler re-reads the entry itself.
            dranoniaVoiceVolume.SettingChanged += (object obj, EventArgs args) => DranoniaVoiceVolumeSettingChanged();

            useAltDriverIcons = TorveVanPlugin.Instance.Config.Bind
            (
                "Icons",
                "Alt Driver Icons",
                false,

                "Whether or not the alt icon portraits for the Driver skins should be used, which give Dranonia a soft smirk instead of a wide grin. (Requires restart)"
            );
            useAltDriverIcons.SettingChanged += (object obj, EventArgs args) => DranoniaDriverIconsSettingChanged();

            // Risk of Options types are referenced only inside RoOInit, which runs only when that
            // plugin is present.
            if (rooEnabled)
            {
                RoOInit();
            }

            // Values loaded from the config file do not raise SettingChanged, so they are applied
            // here once loading finishes.
            RoR2Application.onLoadFinished += OnLoadFinished;
        }

        public static void OnLoadFinished()
        {
            DranoniaVoiceVolumeSettingChanged();
            DranoniaDriverIconsSettingChanged();
        }

        private static void RoOInit()
        {
            ModSettingsManager.AddOption
            (
                new StepSliderOption
                (
                    dranoniaVoiceVolume,
                    new StepSliderConfig
                    {
                        min = 0f,
                        max = 2f,
                        increment = 0.01f
                    }
                )
            );

            ModSettingsManager.AddOption
            (
                new CheckBoxOption(useAltDriverIcons)
            );

            ModSettingsManager.SetModDescription
            (
                "Config options relating to the DranoniaMerc skin mod."
            );

            ModSettingsManager.SetModIcon
            (
                assetBundle.LoadAsset<Sprite>(@"Assets\SkinMods\TorveVan\Icons\DranoniaDriverIcon.png")
            );
        }
    }
}
