/*
 * Each test spawns a body or display through World, applies a skin by index, sets health or combat
 * state, then drives SkinEvents and Time.Advance and checks what the skin library did: posted
 * sound events, expression layers, light activity, bone transforms and icon names. Sound checks go
 * through Posted, which captures only the events an action adds. All tests share the "Plugin"
 * collection fixture, whose Skins array supplies the icons.
 */
using Example;
using MwSkinAdditions;
using RoR2;
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace TorveVan.Tests
{
    /// <summary>
    /// Voice lines, expressions, lights, bone tweaks and icons, as the skin library runs them.
    /// </summary>
    [Collection("Plugin")]
    public class SkinAdditionTests(PluginFixture fixture)
    {
        /// <summary>
        /// Posts are read by slicing the engine's event list from its prior count, so events from
        /// setup or earlier tests never leak into the result.
        /// </summary>
        private static string[] Posted(Action gameEvent)
        {
            int before = AkSoundEngine.postedEvents.Count;
            gameEvent();
            return AkSoundEngine.postedEvents.Skip(before).Select(posted => posted.eventName).ToArray();
        }

        /// <summary>
        /// Health is set after the skin is applied, so each test reads exactly the value it passed
        /// in.
        /// </summary>
        private static GameObject BodyAt(int skinIndex, float health)
        {
            GameObject body = World.SpawnBody();
            World.ApplySkin(body, skinIndex);
            body.GetComponent<HealthComponent>().health = health;
            return body;
        }

        /// <summary>
        /// The DamageReport carries only the victim body, which is all these hits need.
        /// </summary>
        private static void Hit(GameObject body) => SkinEvents.TakeDamage(body, new DamageReport { victimBody = body.GetComponent<CharacterBody>() });

        /// <summary>
        /// Returns null instead of throwing when nothing plays on that layer.
        /// </summary>
        private static string Face(GameObject body, int layer) => body.GetComponent<ExpressionController>().GetPlayingAnimation(layer)?.blendShapeName;

        [Fact]
        public void Events_play_the_lines_of_a_Dranonia_body_only()
        {
            // Index 2 counts as a Dranonia outfit and index 0 does not, as the two asserts
            // require.
            GameObject dranonia = BodyAt(2, 400f);
            GameObject other = BodyAt(0, 400f);

            Assert.Empty(Posted(() => SkinEvents.Death(other)));
            // The pattern accepts any of five death lines, since one is picked at random, and
            // Assert.Single demands exactly one post.
            Assert.Matches("^Play_DranoniaMerc_Death_[1-5]$", Assert.Single(Posted(() => SkinEvents.Death(dranonia))));
        }

        [Fact]
        public void The_low_health_line_and_the_hit_face_part_at_a_quarter_of_health()
        {
            // 100 sits at the quarter mark named by the test and 101 just above it.
            GameObject quarter = BodyAt(1, 100f);
            GameObject above = BodyAt(1, 101f);
            bool quarterSpoke = false;
            // The low-health line may not fire on every hit, so the test retries up to 60 times.
            // Each 100-second advance clears any cooldown, and the body above a quarter must stay
            // silent in every round.
            for (int i = 0; i < 60 && !quarterSpoke; i++)
            {
                Time.Advance(100f);
                quarterSpoke = Posted(() => Hit(quarter)).Any(line => line.Contains("Low_Health"));
                Assert.DoesNotContain(Posted(() => Hit(above)), line => line.Contains("Low_Health"));
            }
            // Gives the expression controller one update before the faces are read.
            Time.Advance(0.1f);

            Assert.True(quarterSpoke);
            Assert.Equal("EyesDepressed", Face(quarter, 0));
            Assert.Equal("EyesHurt", Face(above, 0));
        }

        [Fact]
        public void A_heal_line_needs_half_of_full_health_healed_below_half_health()
        {
            // Traced: 150 healed by 150 is too small an amount, 200 healed by 250 does not start
            // below half, and 150 healed by 200 meets both conditions.
            Assert.Empty(Posted(() => SkinEvents.Heal(BodyAt(1, 150f), 150f)));
            Assert.Empty(Posted(() => SkinEvents.Heal(BodyAt(1, 200f), 250f)));
            Assert.Matches("^Play_DranoniaMerc_Heal_[1-3]$", Assert.Single(Posted(() => SkinEvents.Heal(BodyAt(1, 150f), 200f))));
        }

        [Fact]
        public void A_voice_group_holds_back_its_other_arrays_while_it_cools_down()
        {
            // Index 4 is the first Blade outfit, as the icon test below shows.
            GameObject body = BodyAt(4, 400f);

            // The teleporter line starts the group's cooldown, which mutes the boss line until 14
            // seconds have passed.
            Assert.Single(Posted(() => SkinEvents.TeleporterStart(body)));
            Assert.Empty(Posted(() => SkinEvents.DefeatBossGroup(body)));
            Time.Advance(14f);
            Assert.Single(Posted(() => SkinEvents.DefeatBossGroup(body)));
        }

        [Fact]
        public void Faces_show_combat_low_health_blinks_and_events()
        {
            GameObject body = BodyAt(5, 400f);
            // While in combat the frown plays at priority -2, and at low health it rises to -1.
            body.GetComponent<CharacterBody>().outOfCombat = false;
            Time.Advance(0.1f);
            Assert.Equal(["BrowAngry", "MouthFrown"], new[] { Face(body, 1), Face(body, 2) });
            Assert.Equal(-2, body.GetComponent<ExpressionController>().GetPlayingAnimation(2).priority);

            body.GetComponent<HealthComponent>().health = 100f;
            Time.Advance(0.1f);
            Assert.Equal(["EyesDepressed", "BrowsConcerned", "MouthFrown"], new[] { Face(body, 0), Face(body, 1), Face(body, 2) });
            Assert.Equal(-1, body.GetComponent<ExpressionController>().GetPlayingAnimation(2).priority);

            body.GetComponent<HealthComponent>().health = 400f;
            body.GetComponent<CharacterBody>().outOfCombat = true;
            // The blink can take up to 40 quarter-second steps, 10 seconds in all, to show on
            // layer -1.
            bool blinked = false;
            for (int i = 0; i < 40 && !blinked; i++)
            {
                Time.Advance(0.25f);
                blinked = Face(body, -1) == "LowBlink";
            }
            Assert.True(blinked);

            // Death replaces all three layers at once, with no time advance.
            SkinEvents.Death(body);
            Assert.Equal(["EyesDeath", "BrowsConcerned", "MouthDeath"], new[] { Face(body, 0), Face(body, 1), Face(body, 2) });
        }

        [Fact]
        public void A_Dranonia_outfit_hides_the_lights_until_another_outfit_comes()
        {
            // On the display the chest light is "Point Light (1)", while on the body it is "Point
            // Light".
            GameObject display = World.BuildDisplay();
            World.ApplySkin(display, 1);
            Transform displayChest = display.transform.Find(World.ChestPath);
            Assert.False(displayChest.Find("Point Light (1)").gameObject.activeSelf);
            Assert.False(displayChest.Find("SwingCenter/SwordBase/Point Light").gameObject.activeSelf);

            GameObject body = BodyAt(4, 400f);
            Transform chest = SkinEvents.GetModelFromEventBody(body).transform.Find(World.ChestPath);
            Assert.False(chest.Find("Point Light").gameObject.activeSelf);
            Assert.False(chest.Find("SwingCenter/SwordBase/Point Light").gameObject.activeSelf);

            World.ApplySkin(body, 0);
            Assert.True(chest.Find("Point Light").gameObject.activeSelf);
            Assert.True(chest.Find("SwingCenter/SwordBase/Point Light").gameObject.activeSelf);
            // Unity's bool conversion of a component is false when the component is missing or
            // destroyed, so the body loses its LightHider while the display keeps its own.
            Assert.False(body.GetComponent<LightHider>());
            Assert.True(display.GetComponent<LightHider>());
        }

        [Fact]
        public void Driver_and_Blade_outfits_tweak_the_bones_and_others_restore_them()
        {
            GameObject display = World.BuildDisplay();
            Transform chest = display.transform.Find(World.ChestPath);
            // Recorded before any outfit is applied, so the restore at the end can be compared
            // against it.
            Vector3 leftPosition = chest.Find("clavicle.l").localPosition;

            World.ApplySkin(display, 3);
            Assert.All(new[] { "clavicle.l", "clavicle.r", "SwingCenter/SwordBase" }, path => Assert.Equal(Vector3.one * 0.806f, chest.Find(path).localScale));

            World.ApplySkin(display, 7);
            Assert.Equal(Vector3.one * 0.84f, chest.Find("clavicle.l").localScale);
            // The left clavicle shifts 0.04 below its recorded position, while the right is set to
            // an absolute position.
            Assert.Equal(leftPosition + new Vector3(0f, -0.04f, 0f), chest.Find("clavicle.l").localPosition);
            Assert.Equal(new Vector3(0f, -0.02f, 0f), chest.Find("clavicle.r").localPosition);
            Assert.Equal(Vector3.one * 0.806f, chest.Find("SwingCenter/SwordBase").localScale);

            World.ApplySkin(display, 0);
            Assert.Equal((Vector3.one, leftPosition), (chest.Find("clavicle.l").localScale, chest.Find("clavicle.l").localPosition));
        }

        [Fact]
        public void The_pages_show_the_outfits_icons_in_order()
        {
            // Skins[1..4] covers indices 1 to 3 and Skins[4..] runs from 4 to the end, so four
            // Blade icons mean eight skins, matching index 7 used above.
            Assert.Equal(["texDranoniaIconDefault", "texDranoniaIconBloodWitch", "texDranoniaIconCandyStripe"], fixture.Skins[1..4].Select(skin => SkinEvents.GetSkinIcon(skin).name));
            Assert.Equal(["texDranoniaBladeIconDefault", "texDranoniaBladeIconDM", "texDranoniaBladeIconLB", "texDranoniaBladeIconSP"], fixture.Skins[4..].Select(skin => SkinEvents.GetSkinIcon(skin).name));
        }
    }
}
