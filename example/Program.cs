// Starts the plug-in as the game would and plays a short session: the lobby, then a run with one
// body in a Dranonia outfit and one in the default outfit. "--without-riskofoptions" leaves the
// RiskOfOptions stand-in out.
using BepInEx;
using MwSkinAdditions;
using RiskOfOptions;
using RiskOfOptions.Options;
using RoR2;
using System;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // A fixed seed makes every draw from UnityEngine.Random repeat from run to run, so any
            // random choice made during the session prints the same result each time.
            UnityEngine.Random.InitState(7);
            // The option must match an argument exactly, because Contains compares whole strings;
            // with no arguments, RiskOfOptions is loaded.
            World.Load(withRiskOfOptions: !args.Contains("--without-riskofoptions"));

            // Index 0 is the default outfit, and the slices below read indexes 1 to 7, so this
            // array needs at least eight entries or the range access throws.
            SkinDef[] skins = SkinEvents.GetModelFromEventBody(World.MercBody).GetComponent<ModelSkinController>().skins;
            Console.WriteLine("Outfits on MercBody:");
            for (int i = 0; i < skins.Length; i++)
            {
                Console.WriteLine($"  {i} {skins[i].name}: {World.Language.GetLocalizedStringByToken(skins[i].nameToken)}");
            }
            // Skip(1) leaves out the default outfit, and Distinct lists a material only once even
            // when several outfits share it.
            var materials = skins.Skip(1).SelectMany(skin => skin.skinDefParams.rendererInfos).Select(info => info.defaultMaterial).Distinct();
            Console.WriteLine($"Materials: {string.Join(", ", materials.Select(material => $"{material.name} ({material.shader})"))}");
            Console.WriteLine($"Config file: {System.IO.Path.Combine(Paths.ConfigPath, "com.Jallanor.TorveVan.cfg")}");
            Console.WriteLine($"RTPC DranoniaMercVoiceVolume: {AkSoundEngine.rtpcValues["DranoniaMercVoiceVolume"]}");
            // A range ends before its upper bound: 1..4 gives indexes 1, 2 and 3, and 4..8 gives
            // indexes 4 to 7.
            Console.WriteLine($"Driver pages: {string.Join(", ", skins[1..4].Select(SkinEvents.GetSkinIcon))}");
            Console.WriteLine($"Blade pages: {string.Join(", ", skins[4..8].Select(SkinEvents.GetSkinIcon))}");
            Console.WriteLine(ModSettingsManager.options.Count == 0 ? "RiskOfOptions: nothing registered" : $"RiskOfOptions: {string.Join(", ", ModSettingsManager.options.Select(Describe))}; \"{ModSettingsManager.description}\"; icon {ModSettingsManager.icon}");

            GameObject display = World.BuildDisplay();
            World.ApplySkin(display, 1);
            Report("Lobby display in Dranonia (Driver)", display, "Point Light (1)");

            GameObject dranonia = World.SpawnBody();
            GameObject other = World.SpawnBody();
            World.ApplySkin(dranonia, 4);
            World.ApplySkin(other, 0);
            Report("Run body in Dranonia (Blade)", dranonia, "Point Light");

            HealthComponent health = dranonia.GetComponent<HealthComponent>();
            Play("Leaves the pod", () => SkinEvents.LeavePod(dranonia));
            // The heal titles name a maximum of 400, and 80 of 400 is the 20% named in this step;
            // the DamageReport carries only the victim body.
            health.health = 80f;
            Play("Hit down to 20%", () => SkinEvents.TakeDamage(dranonia, new DamageReport { victimBody = dranonia.GetComponent<CharacterBody>() }));
            Time.Advance(0.1f);
            Faces("Faces at 20%", dranonia);
            Time.Advance(20f);
            // Health is set to 150 once here; the three heals that follow only pass an amount, so
            // all their titles assume 150 of 400, which is 37.5%.
            health.health = 150f;
            Play("Heal of 150 at 150 of 400", () => SkinEvents.Heal(dranonia, 150f));
            Play("Heal of 250 at 150 of 400", () => SkinEvents.Heal(dranonia, 250f));
            // The same heal is repeated at once and again after 20 s, so the two printouts show
            // whether the time between repeats changes the line that is played.
            Play("The same heal at once", () => SkinEvents.Heal(dranonia, 250f));
            Time.Advance(20f);
            Play("The same heal 20 s later", () => SkinEvents.Heal(dranonia, 250f));
            dranonia.GetComponent<CharacterBody>().outOfCombat = false;
            Time.Advance(0.1f);
            Faces("Faces in combat", dranonia);
            // The other body wears outfit 0, so this step shows what a death prints for a body
            // that is not in a Dranonia outfit.
            Play("The body in the default outfit dies", () => SkinEvents.Death(other));
            Play("Death", () => SkinEvents.Death(dranonia));
            Faces("Faces on death", dranonia);

            World.ApplySkin(dranonia, 0);
            Report("Run body back in the default outfit", dranonia, "Point Light");
        }

        private static string Describe(BaseOption option) => option switch
        {
            StepSliderOption slider => $"step slider \"{slider.ConfigEntry.Key}\" {slider.Config.min} to {slider.Config.max}, step {slider.Config.increment}",
            CheckBoxOption checkBox => $"checkbox \"{checkBox.ConfigEntry.Key}\"",
            _ => option.ToString(),
        };

        /// <summary>
        /// Transform.Find returns null for a missing path, so a wrong light or bone name ends in a
        /// NullReferenceException; GetComponentsInChildren(true) also counts pieces on inactive
        /// objects, and the bool cast is false when no LightHider exists.
        /// </summary>
        private static void Report(string title, GameObject bodyOrDisplay, string chestLight)
        {
            Transform model = World.Model(bodyOrDisplay);
            Transform chest = model.Find(World.ChestPath);
            DynamicBone[] pieces = model.GetComponentsInChildren<DynamicBone>(true);
            Console.WriteLine($"{title}: {pieces.Length} pieces ({string.Join(", ", pieces.Select(piece => $"{piece.name} on {piece.transform.parent.name}"))})");
            Console.WriteLine($"  {chestLight} on: {chest.Find(chestLight).gameObject.activeSelf}, sword-base light on: {chest.Find("SwingCenter/SwordBase/Point Light").gameObject.activeSelf}, LightHider: {(bool)bodyOrDisplay.GetComponent<TorveVan.LightHider>()}");
            Console.WriteLine($"  clavicle.l {chest.Find("clavicle.l").localScale} at {chest.Find("clavicle.l").localPosition}, clavicle.r {chest.Find("clavicle.r").localScale} at {chest.Find("clavicle.r").localPosition}, sword base {chest.Find("SwingCenter/SwordBase").localScale}");
        }

        private static void Faces(string title, GameObject body)
        {
            ExpressionController expressionController = body.GetComponent<ExpressionController>();
            // Layers 0 to 2 are read, and the null-conditional leaves an empty entry for a layer
            // with nothing playing.
            Console.WriteLine($"{title}: {string.Join(", ", Enumerable.Range(0, 3).Select(layer => expressionController.GetPlayingAnimation(layer)?.blendShapeName))}");
        }

        private static void Play(string title, Action gameEvent)
        {
            // Counting events before the call and skipping that many afterwards keeps only the
            // lines this one event posted; if entries were ever removed from the list, the count
            // would no longer mark where the step begins.
            int posted = AkSoundEngine.postedEvents.Count;
            gameEvent();
            var lines = AkSoundEngine.postedEvents.Skip(posted).Select(line => line.eventName);
            Console.WriteLine($"{title}: {(lines.Any() ? string.Join(", ", lines) : "no line")}");
        }
    }
}
