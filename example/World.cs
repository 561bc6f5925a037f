// The host's part, done here in place of the game: builds MercBody and its lobby display, loads the
// plug-ins through the BepInEx stand-in and raises what the game raises. The example and the tests
// both build their world through it.
using BepInEx.Bootstrap;
using MwSkinAdditions;
using RiskOfOptions;
using RoR2;
using System.Collections.Generic;
using System.Linq;
using TorveVan;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Example
{
    public static class World
    {
        public const string ChestPath = "MercArmature/ROOT/base/stomach/chest";
        /// <summary>Bones enough for the highest piece number, with the named bones first.</summary>
        public const int MercMeshBoneCount = 121;
        private static readonly string[] bonePaths =
        [
            ChestPath + "/clavicle.l/upper_arm.l/lower_arm.l/hand.l",
            ChestPath + "/clavicle.r/upper_arm.r/lower_arm.r/hand.r",
            ChestPath + "/head",
            ChestPath + "/SwingCenter/SwordBase",
            "MercArmature/ROOT/base/pelvis/thigh.l",
            "MercArmature/ROOT/base/pelvis/thigh.r",
        ];

        public static GameObject MercBody { get; private set; }
        public static Language Language { get; private set; }

        /// <summary>Starts the game as far as the plug-in sees it, with RiskOfOptions installed or not.</summary>
        public static void Load(bool withRiskOfOptions)
        {
            Addressables.Register("RoR2/Base/Shaders/HGStandard.shader", new Shader { name = "HGStandard" });
            MercBody = BuildMercBody();
            if (withRiskOfOptions)
            {
                Chainloader.LoadPlugin(typeof(RiskOfOptionsPlugin));
            }
            Chainloader.LoadPlugin(typeof(TorveVanPlugin));
            BodyCatalog.SetBodyPrefabs([MercBody]);
            Language = new Language("en", new Dictionary<string, string> { ["MERC_DEFAULT_SKIN_NAME"] = "Default" });
            Language.LoadStrings();
            RoR2Application.onLoadFinished?.Invoke();
        }

        /// <summary>The body prefab: armature, MercMesh and MercSwordMesh, the point lights, and a
        /// ModelSkinController with one default skin.</summary>
        public static GameObject BuildMercBody()
        {
            GameObject body = new GameObject("MercBody");
            body.AddComponent<CharacterBody>();
            HealthComponent healthComponent = body.AddComponent<HealthComponent>();
            healthComponent.fullHealth = healthComponent.health = 400f;
            Transform model = Path(body.transform, "ModelBase/mdlMerc");
            body.AddComponent<ModelLocator>().modelTransform = model;
            model.gameObject.AddComponent<CharacterModel>();

            foreach (string path in bonePaths)
            {
                Path(model, path);
            }
            List<Transform> bones = model.Find("MercArmature").GetComponentsInChildren<Transform>().Skip(1).ToList();
            while (bones.Count < MercMeshBoneCount)
            {
                bones.Add(Path(model, $"MercArmature/ROOT/bone.{bones.Count}"));
            }
            Path(model, ChestPath + "/Point Light").gameObject.AddComponent<Light>();
            Path(model, ChestPath + "/SwingCenter/SwordBase/Point Light").gameObject.AddComponent<Light>();
            SkinnedMeshRenderer mercMesh = Path(model, "MercMesh").gameObject.AddComponent<SkinnedMeshRenderer>();
            mercMesh.bones = bones.ToArray();
            SkinnedMeshRenderer swordMesh = Path(model, "MercSwordMesh").gameObject.AddComponent<SkinnedMeshRenderer>();
            swordMesh.bones = [Path(model, ChestPath + "/SwingCenter/SwordBase")];

            SkinDef defaultSkin = ScriptableObject.CreateInstance<SkinDef>();
            defaultSkin.name = "skinMercDefault";
            defaultSkin.nameToken = "MERC_DEFAULT_SKIN_NAME";
            defaultSkin.rootObject = model.gameObject;
            defaultSkin.skinDefParams = ScriptableObject.CreateInstance<SkinDefParams>();
            defaultSkin.skinDefParams.rendererInfos =
            [
                new CharacterModel.RendererInfo { renderer = mercMesh, defaultMaterial = new Material { name = "matMerc" } },
                new CharacterModel.RendererInfo { renderer = swordMesh, defaultMaterial = new Material { name = "matMercSword" } },
            ];
            defaultSkin.skinDefParams.meshReplacements =
            [
                new SkinDefParams.MeshReplacement { renderer = mercMesh, mesh = new Mesh { name = "MercMesh" } },
                new SkinDefParams.MeshReplacement { renderer = swordMesh, mesh = new Mesh { name = "MercSwordMesh" } },
            ];
            model.gameObject.AddComponent<ModelSkinController>().skins = [defaultSkin];
            model.GetComponent<ModelSkinController>().ApplySkin(0);
            return body;
        }

        /// <summary>The lobby's display: a copy of MercBody's model, whose chest light is "Point Light (1)".</summary>
        public static GameObject BuildDisplay()
        {
            GameObject display = Object.Instantiate(SkinEvents.GetModelFromEventBody(MercBody));
            display.name = "MercDisplay";
            display.transform.Find(ChestPath + "/Point Light").name = "Point Light (1)";
            return display;
        }

        /// <summary>A MercBody in a run; the stage is loaded first.</summary>
        public static GameObject SpawnBody()
        {
            if (!Stage.instance)
            {
                new GameObject("Stage").AddComponent<Stage>();
            }
            return Object.Instantiate(MercBody);
        }

        /// <summary>The model of a body, or the display itself.</summary>
        public static Transform Model(GameObject bodyOrDisplay) => (SkinEvents.GetModelFromEventBody(bodyOrDisplay) ?? bodyOrDisplay).transform;

        /// <summary>Applies a skin, by its index in MercBody's skins, to a body or a display.</summary>
        public static void ApplySkin(GameObject bodyOrDisplay, int skinIndex) => Model(bodyOrDisplay).GetComponent<ModelSkinController>().ApplySkin(skinIndex);

        /// <summary>Finds the transform at the path below root, making what is missing.</summary>
        private static Transform Path(Transform root, string path)
        {
            foreach (string part in path.Split('/'))
            {
                Transform child = root.Find(part);
                if (!child)
                {
                    child = new GameObject(part).transform;
                    child.SetParent(root);
                }
                root = child;
            }
            return root;
        }
    }
}
