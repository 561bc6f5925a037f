// Stand-in for the game itself (RoR2 and EntityStates): the catalog, skin, body and language types
// the plug-in touches, doing the little the plug-in relies on. The host builds bodies and reports
// what happens. Namespaces the plug-in imports without taking anything from hold one plain type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    public class ResourceAvailability
    {
        private bool available;
        private Action onAvailable;

        /// <summary>Calls at once when available, else when it becomes so.</summary>
        public void CallWhenAvailable(Action callback)
        {
            if (available) callback();
            else onAvailable += callback;
        }

        public void MakeAvailable()
        {
            available = true;
            Action callbacks = onAvailable;
            onAvailable = null;
            callbacks?.Invoke();
        }
    }

    public static class BodyCatalog
    {
        private static GameObject[] bodyPrefabs = Array.Empty<GameObject>();

        public static readonly ResourceAvailability availability = new ResourceAvailability();

        /// <summary>Fills the catalog, as the game does at start, and makes it available.</summary>
        public static void SetBodyPrefabs(GameObject[] newBodyPrefabs)
        {
            bodyPrefabs = newBodyPrefabs;
            availability.MakeAvailable();
        }

        public static GameObject FindBodyPrefab(string bodyName) => bodyPrefabs.FirstOrDefault(prefab => prefab.name == bodyName);
    }

    public static class RoR2Application
    {
        public static Action onLoadFinished;
    }

    public class Language(string name, Dictionary<string, string> strings)
    {
        private readonly Dictionary<string, string> loaded = new Dictionary<string, string>();

        public string name { get; } = name;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadStrings()
        {
            foreach (KeyValuePair<string, string> pair in strings) loaded[pair.Key] = pair.Value;
        }

        public void SetStringByToken(string token, string localizedString) => loaded[token] = localizedString;

        public string GetLocalizedStringByToken(string token) => loaded.TryGetValue(token, out string value) ? value : token;
    }

    public class UnlockableDef : ScriptableObject { }

    public class SkinDef : ScriptableObject
    {
        public Sprite icon;
        public string nameToken;
        public UnlockableDef unlockableDef;
        public GameObject rootObject;
        public SkinDef[] baseSkins = Array.Empty<SkinDef>();
        public SkinDefParams skinDefParams;

        /// <summary>Applies the base skins, then this skin's materials and meshes, to the model.
        /// The renderers named here sit under rootObject; the same paths are used in the model.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator ApplyAsync(GameObject model)
        {
            Apply(model);
            yield break;
        }

        private void Apply(GameObject model)
        {
            foreach (SkinDef baseSkin in baseSkins) baseSkin.Apply(model);
            // Only materials and mesh replacements are applied, whereas the game also applies game
            // object activations, lights, and minion and projectile ghost replacements.
            if (!skinDefParams) return;
            foreach (CharacterModel.RendererInfo rendererInfo in skinDefParams.rendererInfos)
            {
                Renderer renderer = InModel(rendererInfo.renderer, model);
                if (renderer) renderer.sharedMaterial = rendererInfo.defaultMaterial;
            }
            foreach (SkinDefParams.MeshReplacement meshReplacement in skinDefParams.meshReplacements)
            {
                if (InModel(meshReplacement.renderer, model) is SkinnedMeshRenderer renderer) renderer.sharedMesh = meshReplacement.mesh;
            }
        }

        private T InModel<T>(T component, GameObject model) where T : Component
        {
            string path = "";
            for (Transform current = component.transform; current != rootObject.transform; current = current.parent)
            {
                path = path.Length == 0 ? current.name : current.name + "/" + path;
            }
            Transform found = path.Length == 0 ? model.transform : model.transform.Find(path);
            return found ? found.GetComponent<T>() : null;
        }
    }

    public class SkinDefParams : ScriptableObject
    {
        public struct MeshReplacement
        {
            public Renderer renderer;
            public Mesh mesh;
        }

        public struct GameObjectActivation { }

        public struct MinionSkinReplacement { }

        public struct ProjectileGhostReplacement { }

        public CharacterModel.RendererInfo[] rendererInfos = Array.Empty<CharacterModel.RendererInfo>();
        public MeshReplacement[] meshReplacements = Array.Empty<MeshReplacement>();
        public GameObjectActivation[] gameObjectActivations;
        public CharacterModel.LightInfo[] lightReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;
    }

    public class CharacterModel : MonoBehaviour
    {
        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
            public bool hideOnDeath;
            public bool ignoresMaterialOverrides;
        }

        public struct LightInfo { }
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins = Array.Empty<SkinDef>();
        public int currentSkinIndex = -1;

        /// <summary>Runs the skin's ApplyAsync on this model to its end.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplySkin(int skinIndex)
        {
            currentSkinIndex = skinIndex;
            IEnumerator routine = skins[skinIndex].ApplyAsync(gameObject);
            // Drives the routine to its end within this call, whereas a Unity coroutine would
            // resume it across frames.
            while (routine.MoveNext()) { }
        }
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
    }

    public class HealthComponent : MonoBehaviour
    {
        public float health;
        public float fullHealth;

        /// <summary>
        /// Counts health alone, whereas in the game combined health also adds shield and barrier,
        /// and full combined health adds full shield.
        /// </summary>
        public float combinedHealth => health;
        public float fullCombinedHealth => fullHealth;
        public float combinedHealthFraction => health / fullHealth;
    }

    public class CharacterBody : MonoBehaviour
    {
        public bool outOfCombat = true;

        public HealthComponent healthComponent => GetComponent<HealthComponent>();
    }

    public class DamageReport
    {
        public CharacterBody victimBody;
    }

    public enum ItemIndex { None = -1 }

    /// <summary>Exists while a run's stage is loaded.</summary>
    public class Stage : MonoBehaviour
    {
        public static Stage instance { get; private set; }

        private void Awake() => instance = this;

        private void OnDestroy() => instance = null;
    }
}

namespace RoR2.ContentManagement { public class ContentPack { } }
namespace RoR2.Skills { public class SkillDef : ScriptableObject { } }
namespace RoR2.CameraModes { public class CameraModeBase { } }
namespace RoR2.Items { public class BaseItemBodyBehavior : MonoBehaviour { } }
namespace RoR2.CharacterSpeech { public class CharacterSpeechController : MonoBehaviour { } }
namespace RoR2.UI { public class HUD : MonoBehaviour { } }
namespace RoR2.UI.SkinControllers { public class BaseSkinController : MonoBehaviour { } }
namespace EntityStates.Merc { public class EvisDash { } }
