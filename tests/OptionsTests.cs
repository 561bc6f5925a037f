/*
 * Tests the two options the plugin registers with RiskOfOptions: a voice-volume slider that drives
 * the DranoniaMercVoiceVolume RTPC and a checkbox that swaps the driver icons. Both changes are
 * expected to apply at once and to be saved to the config file. The second test starts Example.dll
 * in its own process without RiskOfOptions, points it at a prepared config, and reads its standard
 * output to see the saved values applied at load.
 */
using MwSkinAdditions;
using RiskOfOptions;
using RiskOfOptions.Options;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace TorveVan.Tests
{
    [Collection("Plugin")]
    public class OptionsTests(PluginFixture fixture)
    {
        /// <summary>
        /// Skins 1 to 3 are the Driver, Blood Witch and Candy Stripe outfits, which are the ones
        /// whose icons the checkbox swaps.
        /// </summary>
        private string[] DriverIcons() => fixture.Skins[1..4].Select(skin => SkinEvents.GetSkinIcon(skin).name).ToArray();

        [Fact]
        public void The_menu_lists_both_options_and_a_change_applies_at_once()
        {
            StepSliderOption slider = ModSettingsManager.options.OfType<StepSliderOption>().Single();
            CheckBoxOption checkBox = ModSettingsManager.options.OfType<CheckBoxOption>().Single();
            Assert.Equal(("Dranonia Voice Volume", 0f, 2f, 0.01f), (slider.ConfigEntry.Key, slider.Config.min, slider.Config.max, slider.Config.increment));
            Assert.Equal("Alt Driver Icons", checkBox.ConfigEntry.Key);
            Assert.Equal("Config options relating to the DranoniaMerc skin mod.", ModSettingsManager.description);
            Assert.Equal("DranoniaDriverIcon", ModSettingsManager.icon.name);
            // The default slider value of 1 gives an RTPC of 50. The same factor of 50 turns 0.44
            // into 22 and 1.5 into 75.
            Assert.Equal(50f, AkSoundEngine.rtpcValues["DranoniaMercVoiceVolume"]);
            try
            {
                // 0.437 snaps to the 0.01 step, giving 0.44.
                slider.SetValue(0.437f);
                checkBox.SetValue(true);

                Assert.Equal(0.44f, slider.ConfigEntry.Value);
                Assert.Equal(22f, AkSoundEngine.rtpcValues["DranoniaMercVoiceVolume"], 3);
                Assert.Equal(["texDranoniaIconDefaultAlt", "texDranoniaIconBloodWitchAlt", "texDranoniaIconCandyStripeAlt"], DriverIcons());
                Assert.Contains("Dranonia Voice Volume = 0.44", File.ReadAllText(fixture.Plugin.Config.ConfigFilePath));
            }
            finally
            {
                // Restoring the defaults keeps other tests in the collection seeing a volume of 1
                // and the checkbox off.
                slider.SetValue(1f);
                checkBox.SetValue(false);
            }
        }

        [Fact]
        public void Without_RiskOfOptions_nothing_is_registered_and_saved_values_apply_at_load_finished()
        {
            // A unique temporary folder keeps runs apart, and the BepInEx/config layout under the
            // working directory is where the config is read from.
            string folder = Path.Combine(Path.GetTempPath(), "TorveVan.Tests." + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(folder, "BepInEx", "config"));
            File.WriteAllText(Path.Combine(folder, "BepInEx", "config", "com.Jallanor.TorveVan.cfg"), "[Sound]\nDranonia Voice Volume = 1.5\n[Icons]\nAlt Driver Icons = true\n");
            ProcessStartInfo start = new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "Example.dll"), "--without-riskofoptions"])
            {
                WorkingDirectory = folder,
                RedirectStandardOutput = true,
            };
            using Process example = Process.Start(start);
            // Reading all output before WaitForExit avoids a deadlock when the child process fills
            // the redirected pipe.
            string output = example.StandardOutput.ReadToEnd();
            example.WaitForExit();

            Assert.Equal(0, example.ExitCode);
            Assert.Contains("RTPC DranoniaMercVoiceVolume: 75", output);
            Assert.Contains("Driver pages: texDranoniaIconDefaultAlt, texDranoniaIconBloodWitchAlt, texDranoniaIconCandyStripeAlt", output);
            Assert.Contains("RiskOfOptions: nothing registered", output);
        }
    }
}
