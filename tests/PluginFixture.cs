using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Logging;
using Example;
using MwSkinAdditions;
using RoR2;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace TorveVan.Tests
{
    /// <summary>
    /// The plug-in holds static state and installs detours, so it is loaded once, by the example's
    /// host code, with its config folder in a temporary place and RiskOfOptions installed.
    /// </summary>
    public class PluginFixture
    {
        public PluginFixture()
        {
            Paths.ConfigPath = Path.Combine(Path.GetTempPath(), "TorveVan.Tests." + Guid.NewGuid(), "config");
            World.Load(withRiskOfOptions: true);
            Plugin.Logger.LogEvent += (_, log) => Logs.Add(log);
        }

        public BaseUnityPlugin Plugin => Chainloader.PluginInfos["com.Jallanor.TorveVan"].Instance;
        public List<LogEventArgs> Logs { get; } = [];
        public SkinDef[] Skins => SkinEvents.GetModelFromEventBody(World.MercBody).GetComponent<ModelSkinController>().skins;
    }

    [CollectionDefinition("Plugin")]
    public class PluginCollection : ICollectionFixture<PluginFixture> { }
}
