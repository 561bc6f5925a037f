/*
 * Tests the helper layer on bare GameObjects. ClonePrefab parks inactive templates under one
 * shared holder. The component extensions add components, either always or only when one is
 * missing. InsertBones and AddDynamicColliders act when an instance is created under a model that
 * carries a ModelSkinController. The checks either return their value or throw an ElementException
 * that carries the given index. Each test builds its own objects, and Child parents new empty
 * objects by name so that paths such as "bone1" or "Strand" resolve.
 */
using RoR2;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

namespace TorveVan.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so they can share the plugin's global
    /// state.
    /// </summary>
    [Collection("Plugin")]
    public class HelperTests
    {
        [Fact]
        public void ClonePrefab_parks_an_inactive_template_whose_instances_lose_Clone()
        {
            GameObject source = new GameObject("Piece");

            // Cloning the same source twice shows that every template goes under one holder, not
            // one holder per call.
            GameObject template = Helpers.ClonePrefab(source);
            GameObject second = Helpers.ClonePrefab(source);
            GameObject instance = UnityEngine.Object.Instantiate(template);

            Assert.Equal("Piece", template.name);
            Assert.False(template.activeInHierarchy);
            Assert.Same(template.transform.parent, second.transform.parent);
            Assert.Equal("PrefabHolder", template.transform.parent.name);
            // The template's name is kept, so an instance is expected to come out as "Piece"
            // rather than "Piece(Clone)".
            Assert.Equal("Piece", instance.name);
            // The second clone was added after the template, so the template is the second-to-last
            // child. Counting from the end still holds when other tests have parked templates in
            // the holder first.
            Assert.Same(template, template.transform.parent.GetChild(template.transform.parent.childCount - 2, out Transform child).gameObject);
            Assert.Same(template.transform, child);
        }

        [Fact]
        public void WithComponent_always_adds_and_WithTryComponent_only_where_it_is_missing()
        {
            GameObject gameObject = new GameObject("Holder");
            GameObject destroyed = new GameObject("Gone");
            // The destroyed object shows that WithTryComponent neither calls back nor adds
            // anything on a destroyed target.
            UnityEngine.Object.Destroy(destroyed);
            int modified = 0;

            // The two WithComponent calls add two Lights and count 2. WithTryComponent<Light> then
            // finds a Light and does not call back, while WithTryComponent<ModelLocator> adds one
            // and counts 3.
            gameObject.WithComponent<Light>(_ => modified++).WithComponent<Light>(_ => modified++);
            gameObject.WithTryComponent<Light>(_ => modified++).WithTryComponent<ModelLocator>(_ => modified++);
            destroyed.WithTryComponent<Light>(_ => modified++);

            Assert.Equal(3, modified);
            Assert.Equal(2, gameObject.GetComponentsInChildren<Light>().Length);
            Assert.True(gameObject.GetComponent<ModelLocator>());
            Assert.False(destroyed.GetComponent<Light>());
        }

        [Fact]
        public void InsertBones_splices_after_the_anchor_in_the_listed_renderers_and_gives_them_back()
        {
            GameObject model = new GameObject("Model");
            model.AddComponent<ModelSkinController>();
            // Five bones, bone0 to bone4, sit directly under the model, so each resolves by its
            // bare name.
            Transform[] bones = Enumerable.Range(0, 5).Select(i => Child(model.transform, "bone" + i)).ToArray();
            SkinnedMeshRenderer listed = Child(model.transform, "Listed").gameObject.AddComponent<SkinnedMeshRenderer>();
            SkinnedMeshRenderer unlisted = Child(model.transform, "Unlisted").gameObject.AddComponent<SkinnedMeshRenderer>();
            SkinnedMeshRenderer withoutAnchor = Child(model.transform, "WithoutAnchor").gameObject.AddComponent<SkinnedMeshRenderer>();
            // Both renderers start with the same bones, but only "Listed" is named in
            // rendererPaths, so only it may change.
            listed.bones = unlisted.bones = bones;
            // This renderer lacks the anchor bone1, so it is expected to keep its two bones.
            withoutAnchor.bones = [bones[0], bones[2]];
            GameObject template = Helpers.ClonePrefab(new GameObject("Piece"));
            Transform tip = Child(template.transform, "Tip");
            template.WithComponent<InsertBones>(insert =>
            {
                insert.afterPath = "bone1";
                // "Missing" matches no child and must be skipped without affecting the others.
                insert.rendererPaths = ["Listed", "WithoutAnchor", "Missing"];
                // The new bones point at the template and its Tip, and on an instance they are
                // expected to map to the instance's own transforms.
                insert.newBones = [template.transform, tip];
            });

            GameObject piece = UnityEngine.Object.Instantiate(template, model.transform);

            // The two new bones go right after bone1, so five bones grow to seven.
            Assert.Equal([bones[0], bones[1], piece.transform, piece.transform.Find("Tip"), bones[2], bones[3], bones[4]], listed.bones);
            Assert.Equal(bones, unlisted.bones);
            Assert.Equal(2, withoutAnchor.bones.Length);
            UnityEngine.Object.Destroy(piece);
            // Destroying the piece is expected to take its bones back out and restore the original
            // list.
            Assert.Equal(bones, listed.bones);
        }

        [Fact]
        public void AddDynamicColliders_adds_the_named_colliders_and_skips_missing_paths()
        {
            GameObject model = new GameObject("Model");
            model.AddComponent<ModelSkinController>();
            DynamicBoneCollider collider = Child(model.transform, "stomach").gameObject.AddComponent<DynamicBoneCollider>();
            GameObject template = Helpers.ClonePrefab(new GameObject("Piece"));
            template.AddComponent<DynamicBone>();
            Child(template.transform, "Strand").gameObject.AddComponent<DynamicBone>();
            // An empty path1 means the piece root itself. Pairs with a missing path on either side
            // add nothing.
            template.WithComponent<AddDynamicColliders>(add => add.pathPairs =
            [
                new PathPair { path1 = "", path2 = "stomach" },
                new PathPair { path1 = "Strand", path2 = "stomach" },
                new PathPair { path1 = "Missing", path2 = "stomach" },
                new PathPair { path1 = "Strand", path2 = "missing" },
            ]);

            GameObject piece = UnityEngine.Object.Instantiate(template, model.transform);

            Assert.Equal([collider], piece.GetComponent<DynamicBone>().m_Colliders);
            Assert.Equal([collider], piece.transform.Find("Strand").GetComponent<DynamicBone>().m_Colliders);
        }

        [Fact]
        public void The_checks_throw_with_the_element_index_or_pass_the_value_through()
        {
            SkinDef[] skins = [ScriptableObject.CreateInstance<SkinDef>()];

            // The value passes through because it differs from the forbidden value Off.
            Assert.Equal(ShadowCastingMode.On, Helpers.ThrowIfEquals(3, "m", ShadowCastingMode.On, ShadowCastingMode.Off));
            // Without an index the check reads element 0 of the one-element array and returns it.
            Assert.Same(skins[0], Helpers.ThrowIfOutOfBounds(3, "m", skins));
            Assert.Same(skins, Helpers.ThrowIfNull(3, "m", skins));
            Assert.All(new Action[]
            {
                () => Helpers.ThrowIfEquals(4, "m", ShadowCastingMode.Off, ShadowCastingMode.Off),
                () => Helpers.ThrowIfOutOfBounds(4, "m", skins, 1),
                () => Helpers.ThrowIfOutOfBounds<SkinDef>(4, "m", null),
                () => Helpers.ThrowIfNull<SkinDef>(4, "m", null),
            }, check => Assert.Equal(4, Assert.Throws<ElementException>(check).Index));
        }

        /// <summary>
        /// Creates an empty object under the parent so that Transform.Find resolves it by name.
        /// </summary>
        private static Transform Child(Transform parent, string name)
        {
            Transform child = new GameObject(name).transform;
            child.SetParent(parent);
            return child;
        }
    }
}
