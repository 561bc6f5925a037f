/*
 * Tests how the plugin registers the outfits: materials switched to the HGStandard shader, seven
 * skins based on the default one, localized names, and failure handling. For each broken body,
 * BodyCatalogInit is called through reflection against a catalog holding only that body. It is
 * expected to log one warning per outfit and add nothing, after which the catalog is restored to
 * the shared merc body.
 */
using BepInEx.Logging;
using Example;
using RoR2;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace TorveVan.Tests
{
    [Collection("Plugin")]
    public class OutfitTests(PluginFixture fixture)
    {
        /// <summary>
        /// The order in which the outfits are expected to follow the default skin at index 0.
        /// </summary>
        private static readonly string[] outfits = ["DranoniaDriver", "DranoniaBloodWitch", "DranoniaCandyStripe", "DranoniaBlade", "DranoniaDevotedMarigold", "DranoniaLoyalBellflower", "DranoniaSincerePrimrose"];

        [Fact]
        public void Load_gives_the_materials_the_game_shader_and_binds_the_options()
        {
            Shader hgStandard = Addressables.LoadAssetAsync<Shader>("RoR2/Base/Shaders/HGStandard.shader").WaitForCompletion();
            Material[] materials = fixture.Skins[1..].SelectMany(skin => skin.skinDefParams.rendererInfos).Select(info => info.defaultMaterial).Distinct().ToArray();

            // The seven outfit materials on the first renderer plus the shared matScimitar make 8
            // distinct materials.
            Assert.Equal(8, materials.Length);
            Assert.All(materials, material => Assert.Same(hgStandard, material.shader));
            // The checkbox defaults to off when the options are bound.
            Assert.Contains("Alt Driver Icons = false", File.ReadAllText(fixture.Plugin.Config.ConfigFilePath));
        }

        [Fact]
        public void The_seven_outfits_follow_the_default_one_with_their_parts()
        {
            SkinDef[] skins = fixture.Skins;
            Transform model = skins[0].rootObject.transform;

            Assert.Equal(outfits, skins[1..].Select(skin => skin.name));
            Assert.All(skins[1..], skin =>
            {
                Assert.Same(skins[0], Assert.Single(skin.baseSkins));
                Assert.Equal(skin.name + "Icon", skin.icon.name);
                Assert.StartsWith("JALLANOR_SKIN_NIA", skin.nameToken);
                // Every outfit covers both renderers in this order: body mesh first, sword second.
                Assert.Equal([model.Find("MercMesh").GetComponent<Renderer>(), model.Find("MercSwordMesh").GetComponent<Renderer>()], skin.skinDefParams.rendererInfos.Select(info => info.renderer));
                Assert.Equal("matScimitar", skin.skinDefParams.rendererInfos[1].defaultMaterial.name);
                // Mesh replacements target the same renderers in the same order as the renderer
                // infos.
                Assert.Equal(skin.skinDefParams.rendererInfos.Select(info => info.renderer), skin.skinDefParams.meshReplacements.Select(replacement => replacement.renderer));
            });
            Assert.Equal(["matDranoniaDriver", "matDranoniaBloodWitch", "matDranoniaCandyStripe", "BladeDranoniaMat", "BladeDranoniaMatDM", "BladeDranoniaMatLB", "BladeDranoniaMatSP"], skins[1..].Select(skin => skin.skinDefParams.rendererInfos[0].defaultMaterial.name));
            // The seven outfits share four meshes in total.
            Assert.Equal(["DranoniaBody", "CatalystScimitar", "DranoniaBladeBody", "CatalystScimitarBlade"], skins[1..].SelectMany(skin => skin.skinDefParams.meshReplacements).Select(replacement => replacement.mesh.name).Distinct());
        }

        [Fact]
        public void Each_loaded_language_gets_the_outfit_names()
        {
            foreach (string name in new[] { "en", "de" })
            {
                // The seeded "?" is expected to be overwritten, and both languages get the same
                // English names.
                Language language = new Language(name, new Dictionary<string, string> { ["JALLANOR_SKIN_NIABLADE_NAME"] = "?" });
                language.LoadStrings();

                Assert.Equal(["Dranonia (Driver)", "Dranonia (Blood Witch)", "Dranonia (Candy Stripe)", "Dranonia (Blade)", "Dranonia (Devoted Marigold)", "Dranonia (Loyal Bellflower)", "Dranonia (Sincere Primrose)"],
                    fixture.Skins[1..].Select(skin => language.GetLocalizedStringByToken(skin.nameToken)));
            }
        }

        /// <summary>
        /// Each case breaks the body in one way and gives the text expected in every outfit's
        /// warning.
        /// </summary>
        public static TheoryData<Action<GameObject>, string> BrokenBodies => new()
        {
            { body => body.name = "OtherBody", "because \"MercBody\" doesn't exist" },
            { body => UnityEngine.Object.Destroy(body.GetComponent<ModelLocator>()), "because it doesn't have \"ModelLocator\" component" },
            { body => UnityEngine.Object.Destroy(Model(body).GetComponent<ModelSkinController>()), "because it doesn't have \"ModelSkinController\" component" },
            { body => UnityEngine.Object.Destroy(Model(body).transform.Find("MercSwordMesh").gameObject), "Field causing issue: Renderer Infos, element: 1" },
            { body => Model(body).GetComponent<ModelSkinController>().skins = [], "Field causing issue: Base Skins, element: 0" },
        };

        [Theory]
        [MemberData(nameof(BrokenBodies))]
        public void A_broken_body_logs_a_warning_for_each_outfit_and_adds_none(Action<GameObject> breakBody, string warning)
        {
            GameObject body = World.BuildMercBody();
            breakBody(body);
            // Clearing the logs leaves only the warnings from this catalog run.
            fixture.Logs.Clear();
            try
            {
                BodyCatalog.SetBodyPrefabs([body]);
                typeof(TorveVanPlugin).GetMethod("BodyCatalogInit", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
            finally
            {
                // The shared merc body is put back even when the call throws, so other tests see a
                // normal catalog.
                BodyCatalog.SetBodyPrefabs([World.MercBody]);
            }

            string[] warnings = fixture.Logs.Where(log => log.Level == LogLevel.Warning).Select(log => log.Data.ToString()).ToArray();
            Assert.All(outfits, outfit => Assert.Contains(warnings, line => line.StartsWith($"Failed to add \"{outfit}\" skin")));
            // Exactly one warning per outfit carries the expected text, so 7 in all.
            Assert.Equal(outfits.Length, warnings.Count(line => line.Contains(warning)));
            // When the ModelLocator is destroyed, Model returns null and the empty fallback lets
            // the check pass.
            Assert.DoesNotContain(Model(body)?.GetComponent<ModelSkinController>()?.skins ?? [], skin => skin.name.StartsWith("Dranonia"));
        }

        private static GameObject Model(GameObject body) => body.GetComponent<ModelLocator>()?.modelTransform.gameObject;
    }
}
