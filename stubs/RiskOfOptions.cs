// Stand-in for RiskOfOptions, the plug-in that shows other plug-ins' settings in the game's menu.
// Registered options, description and icon are kept for the host to read, and setting an option
// does what its menu control would: the slider snaps to its step within its range, then the
// option writes its config entry.
using BepInEx;
using BepInEx.Configuration;
using RiskOfOptions.OptionConfigs;
using RiskOfOptions.Options;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RiskOfOptions
{
    [BepInPlugin("com.rune580.riskofoptions", "RiskOfOptions", "2.8.2")]
    public class RiskOfOptionsPlugin : BaseUnityPlugin { }

    public static class ModSettingsManager
    {
        public static readonly List<BaseOption> options = new List<BaseOption>();
        public static string description;
        public static Sprite icon;

        public static void AddOption(BaseOption option) => options.Add(option);

        public static void SetModDescription(string modDescription) => description = modDescription;

        public static void SetModIcon(Sprite modIcon) => icon = modIcon;
    }
}

namespace RiskOfOptions.OptionConfigs
{
    public class StepSliderConfig
    {
        public float min;
        public float max = 100f;
        public float increment = 1f;
    }
}

namespace RiskOfOptions.Options
{
    public abstract class BaseOption { }

    public class StepSliderOption(ConfigEntry<float> configEntry, StepSliderConfig config) : BaseOption
    {
        public ConfigEntry<float> ConfigEntry { get; } = configEntry;
        public StepSliderConfig Config { get; } = config;

        public void SetValue(float value)
        {
            double steps = Math.Round((value - Config.min) / (double)Config.increment);
            ConfigEntry.Value = Math.Clamp((float)(Config.min + steps * Config.increment), Config.min, Config.max);
        }
    }

    public class CheckBoxOption(ConfigEntry<bool> configEntry) : BaseOption
    {
        public ConfigEntry<bool> ConfigEntry { get; } = configEntry;

        public void SetValue(bool value) => ConfigEntry.Value = value;
    }
}

namespace RiskOfOptions.Components.Options
{
    public class ModOptionPanelController : MonoBehaviour { }
}
