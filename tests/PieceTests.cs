/*
 * Tests the physics pieces an outfit attaches at skin-apply time. Each piece is a DynamicBone
 * object placed under a model bone, with its bones spliced into MercMesh's bone list and its
 * colliders added. Switching outfits is expected to remove the earlier pieces and colliders and
 * restore the bone list, and a piece whose bone is missing is skipped with a warning. The tests
 * use World helpers to build a display or spawn a body and to apply a skin by index.
 */
using BepInEx.Logging;
using Example;
using RoR2;
using System.Linq;
using UnityEngine;
using Xunit;

namespace TorveVan.Tests
{
    [Collection("Plugin")]
    public class PieceTests(PluginFixture fixture)
    {
        /// <summary>
        /// Reads the bone list of the body mesh, which grows as pieces splice their bones in.
        /// </summary>
        private static Transform[] MercMeshBones(GameObject bodyOrDisplay) => World.Model(bodyOrDisplay).Find("MercMesh").GetComponent<SkinnedMeshRenderer>().bones;

        [Fact]
        public void A_Driver_outfit_on_the_display_attaches_its_sixteen_pieces_with_their_settings()
        {
            GameObject display = World.BuildDisplay();
            Transform[] originalBones = MercMeshBones(display);

            World.ApplySkin(display, 1);

            // Inactive objects are included so that pieces on disabled objects are counted too.
            DynamicBone[] pieces = World.Model(display).GetComponentsInChildren<DynamicBone>(true);
            Assert.Equal(16, pieces.Length);
            DynamicBone capeL = pieces.Single(piece => piece.name == "CapeL");
            Assert.Equal("chest", capeL.transform.parent.name);
            // Each piece's DynamicBone starts its chain at itself.
            Assert.Same(capeL.transform, capeL.m_Root);
            Assert.Equal((0.379f, 0.05f, 0.243f, 0.5f, 0.065f), (capeL.m_Damping, capeL.m_Elasticity, capeL.m_Stiffness, capeL.m_Inert, capeL.m_Radius));
            Assert.Equal(new Vector3(0f, -0.01f, 0f), capeL.m_Force);
            DynamicBoneCollider collider = Assert.Single(capeL.m_Colliders);
            Assert.Equal("stomach", collider.name);
            Assert.Equal((DynamicBoneCollider.Direction.Y, new Vector3(0f, 0f, 0.06f), DynamicBoneCollider.Bound.Outside, 0.19f, 0.87f), (collider.m_Direction, collider.m_Center, collider.m_Bound, collider.m_Radius, collider.m_Height));
            Transform[] bones = MercMeshBones(display);
            // One bone per piece, so the list grows by exactly 16.
            Assert.Equal(originalBones.Length + 16, bones.Length);
            Assert.Equal("CapeL", bones[88].name);
            // The head pieces sit three indices apart in the spliced list.
            Assert.Equal(["BackHairL", "BackHairM", "BackHairR", "FrontHair", "TendrilL", "TendrilR", "EarL", "EarR"], new[] { 31, 34, 37, 40, 43, 46, 49, 52 }.Select(number => bones[number].name));
            Assert.Equal("Pouch", bones[116].name);
        }

        [Fact]
        public void Switching_outfits_takes_the_earlier_pieces_and_colliders_off()
        {
            GameObject body = World.SpawnBody();
            Transform[] originalBones = MercMeshBones(body);

            World.ApplySkin(body, 3);
            // Only outfit 5's 15 pieces may remain, which shows outfit 3's pieces were removed on
            // the switch.
            World.ApplySkin(body, 5);

            DynamicBone[] pieces = World.Model(body).GetComponentsInChildren<DynamicBone>(true);
            Assert.Equal(15, pieces.Length);
            Assert.Equal(["ArmSleeveLeft", "HairBackLeft", "HairFrontMiddle", "RibbonBack", "SkirtRight"], new[] { 28, 35, 49, 101, 120 }.Select(number => MercMeshBones(body)[number].name));
            Assert.Equal(3, World.Model(body).GetComponentsInChildren<DynamicBoneCollider>(true).Length);

            // The default skin has no pieces, so every piece and collider must be gone and the
            // bones back to the original list.
            World.ApplySkin(body, 0);

            Assert.Empty(World.Model(body).GetComponentsInChildren<DynamicBone>(true));
            Assert.Empty(World.Model(body).GetComponentsInChildren<DynamicBoneCollider>(true));
            Assert.Equal(originalBones, MercMeshBones(body));
        }

        [Fact]
        public void A_piece_whose_bone_is_missing_is_skipped_with_a_warning_and_the_rest_attach()
        {
            GameObject body = World.SpawnBody();
            // The spawned body gets the fixture's skins, so index 1 resolves to the Driver outfit.
            World.Model(body).GetComponent<ModelSkinController>().skins = fixture.Skins;
            // Removing the head leaves 8 of the 16 Driver pieces without a bone. Each is expected
            // to log one warning while the other 8 attach.
            Object.Destroy(World.Model(body).Find(World.ChestPath + "/head").gameObject);
            fixture.Logs.Clear();

            World.ApplySkin(body, 1);

            Assert.Equal(8, World.Model(body).GetComponentsInChildren<DynamicBone>(true).Length);
            string[] warnings = fixture.Logs.Where(log => log.Level == LogLevel.Warning).Select(log => log.Data.ToString()).ToArray();
            Assert.Equal(8, warnings.Length);
            Assert.Contains("Skipped piece \"EarL.prefab\" of \"DranoniaDriver\": the model has no bone \"head\"", warnings);
        }
    }
}
