/*
 * Adds Dranonia outfits to the Risk of Rain 2 Mercenary body as a BepInEx plugin. Start loads the
 * embedded asset bundle into a shared static field, puts the game's HGStandard shader on the
 * bundle's materials, hooks Language.LoadStrings to supply display names, and defers skin creation
 * until the body catalog is available. When the catalog is ready, each outfit goes through a
 * Create method, which builds a SkinDef and SkinDefParams from bundle assets and the Mercenary
 * model's renderers. An Add method then appends that skin to the model's ModelSkinController, and
 * a SkinAdded method records it in driverSkins and raises its event. Hook steps around Start and
 * catalog setup run delegate chains that end with _DynamicSkinExtension, and the after-catalog
 * step passes the skin arrays to driverEventSub and bladeEventSub.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using MonoMod.RuntimeDetour.HookGen;
using MwSkinAdditions;
using RiskOfOptions;
using RiskOfOptions.Options;
using RoR2;
using RoR2.ContentManagement;
using RoR2.Skills;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace TorveVan
{
    [BepInPlugin("com.Jallanor.TorveVan", "TorveVan", "2.1.0")]
    public partial class TorveVanPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Read from the assembly's embedded resource in Start; every asset load in this class goes
        /// through it, so it must be set before ReplaceShaders runs or BodyCatalogInit fires.
        /// </summary>
        private static AssetBundle assetBundle;
        /// <summary>
        /// Paging object for the driver outfits; Options.Init receives it in AfterStart, and
        /// AfterBodyCatalogInit gives it driverSkins, so it must be assigned before either step
        /// runs.
        /// </summary>
        private static EventSub driverEventSub;
        /// <summary>
        /// Paging object for the blade outfits; AfterStart writes into its options, so it must be
        /// non-null by then.
        /// </summary>
        private static EventSub bladeEventSub;
        private static GameObject bowStringModificationsPrefab;
        /// <summary>
        /// Multicast hooks run around Start and catalog setup. Each hook method adds the
        /// _DynamicSkinExtension handler just before invoking, so handlers subscribed earlier
        /// elsewhere run first and that handler runs last.
        /// </summary>
        private static VoidDelegate BeforeStartDelegate;
        private static VoidDelegate AfterStartDelegate;
        private static VoidDelegate BeforeBodyCatalogDelegate;
        private static VoidDelegate AfterBodyCatalogDelegate;

        /// <summary>
        /// The static skin methods reach the plugin's Logger through this, and the SkinAdded events
        /// use it as their sender.
        /// </summary>
        internal static TorveVanPlugin Instance { get; private set; }
        /// <summary>
        /// Null until Start has run, because the ?. stops at a missing Instance instead of
        /// throwing.
        /// </summary>
        internal static ManualLogSource InstanceLogger => Instance?.Logger;

        private void Start()
        {
            // Assigned first because BodyCatalogInit and the static Add methods log through
            // Instance.Logger.
            Instance = this;
            BeforeStart();
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TorveVan.miyowitorvevan"))
            {
                // The bundle is loaded before the catalog registration and ReplaceShaders, both of
                // which read assetBundle.
                assetBundle = AssetBundle.LoadFromStream(stream);
            }
            // BodyCatalogInit needs the catalog ready so FindBodyPrefab can resolve MercBody.
            BodyCatalog.availability.CallWhenAvailable(BodyCatalogInit);
            // Detours Language.LoadStrings through LanguageLoadStrings, so the skin name tokens
            // are set whenever a language loads its strings.
            HookEndpointManager.Add(typeof(Language).GetMethod("LoadStrings"), new Action<Action<Language>, Language>(LanguageLoadStrings));
            // Runs after the bundle load because it pulls its materials from the bundle.
            ReplaceShaders();
            // Runs last; it loads icons from the bundle and reads bladeEventSub.
            AfterStart();
        }

        private void BeforeStart()
        {
            // A second call to BeforeStart would add this handler again and run it twice, because
            // += keeps duplicates.
            BeforeStartDelegate += _DynamicSkinExtension.BeforeStart;
            BeforeStartDelegate?.Invoke();
        }

        private void AfterStart()
        {
            // Options.Init receives only the driver paging object and the bundle; the blade
            // object's icons are set separately below.
            Options.Init(driverEventSub, assetBundle);
            // Four icons loaded by bundle name, in the order default, DM, LB, SP, the same suffix
            // order as the blade materials listed in ReplaceShaders.
            bladeEventSub.options.customIcons = new Texture[]
            {
                assetBundle.LoadAsset<Texture>("texDranoniaBladeIconDefault.png"),
                assetBundle.LoadAsset<Texture>("texDranoniaBladeIconDM.png"),
                assetBundle.LoadAsset<Texture>("texDranoniaBladeIconLB.png"),
                assetBundle.LoadAsset<Texture>("texDranoniaBladeIconSP.png")
            };
            AfterStartDelegate += _DynamicSkinExtension.AfterStart;
            AfterStartDelegate?.Invoke();
        }

        private static void BeforeBodyCatalogInit()
        {
            BeforeBodyCatalogDelegate += _DynamicSkinExtension.BeforeBodyCatalogInit;
            BeforeBodyCatalogDelegate?.Invoke();
        }

        private static void AfterBodyCatalogInit()
        {
            //Driver Pages
            {
                // SkinAdded methods fill driverSkins during BodyCatalogInit, so Init sees
                // whichever slots they set; if an outfit's Add fails, its slot is left as it was.
                driverEventSub.skinDefs = driverSkins;
                driverEventSub.Init();
            }
            //Blade Pages
            {
                // Same hand-off for the blade group, using bladeSkins.
                bladeEventSub.skinDefs = bladeSkins;
                bladeEventSub.Init();
            }
            AfterBodyCatalogDelegate += _DynamicSkinExtension.AfterBodyCatalogInit;
            AfterBodyCatalogDelegate?.Invoke();
        }

        private static void ReplaceShaders()
        {
            // Addressables key for the game's standard shader; it comes from the game's content,
            // not from the bundle.
            string hgStandardPath = "RoR2/Base/Shaders/HGStandard.shader";

            // Paths inside the bundle. Each must exist there, because the loop below assigns the
            // shader without a null check.
            string[] hgStandardMaterials = new string[]
            {
                "Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matDranoniaDriver.mat",
                "Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matScimitar.mat",
                "Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matDranoniaBloodWitch.mat",
                "Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matDranoniaCandyStripe.mat",
                "Assets/Skins/DranoniaMerc/DranoniaBlade/Skin/BladeDranoniaMat.mat",
                "Assets/Skins/DranoniaMerc/DranoniaBlade/Skin/BladeDranoniaMatDM.mat",
                "Assets/Skins/DranoniaMerc/DranoniaBlade/Skin/BladeDranoniaMatLB.mat",
                "Assets/Skins/DranoniaMerc/DranoniaBlade/Skin/BladeDranoniaMatSP.mat"
            };

            LoadMaterialsWithReplacedShader(hgStandardPath, hgStandardMaterials);
        }

        private static void LoadMaterialsWithReplacedShader(string shaderPath, params string[] materialPaths)
        {
            // WaitForCompletion blocks until the shader is loaded, so the loop can use it right
            // away; one shader instance is shared by every material in the list.
            Shader hgStandardShader = Addressables.LoadAssetAsync<Shader>(shaderPath).WaitForCompletion();
            foreach (string path in materialPaths)
            {
                // If a path is missing from the bundle, LoadAsset gives null and the next line
                // throws, which skips the remaining materials and the rest of Start, AfterStart
                // included.
                Material material = assetBundle.LoadAsset<Material>(path);
                material.shader = hgStandardShader;
                materialsWithRoRShader.Add(material);
            }
        }

        private static void LanguageLoadStrings(Action<Language> orig, Language self)
        {
            // The original loader runs first, so these tokens are set after the language's own
            // strings and keep the values given here.
            orig.Invoke(self);

            // These tokens match the nameToken values the Create methods put on each SkinDef; the
            // English strings are set for every language, since no language is checked.
            self.SetStringByToken("JALLANOR_SKIN_NIADRIVER_NAME", "Dranonia (Driver)");
            self.SetStringByToken("JALLANOR_SKIN_NIABLOODWITCH_NAME", "Dranonia (Blood Witch)");
            self.SetStringByToken("JALLANOR_SKIN_NIACANDYSTRIPE_NAME", "Dranonia (Candy Stripe)");

            // Blade-group outfit names, set the same way.
            self.SetStringByToken("JALLANOR_SKIN_NIABLADE_NAME", "Dranonia (Blade)");
            self.SetStringByToken("JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", "Dranonia (Devoted Marigold)");
            self.SetStringByToken("JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", "Dranonia (Loyal Bellflower)");
            self.SetStringByToken("JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", "Dranonia (Sincere Primrose)");
        }

        #region Body Catalog
        private static void BodyCatalogInit()
        {
            // Fixed order: before-hooks, seven outfit additions, then after-hooks.
            // AddMercBodyDranoniaDriverSkin and AddMercBodyDranoniaBloodWitchSkin log their own
            // failures instead of throwing, so a failure in either lets the sequence continue to
            // AfterBodyCatalogInit.
            BeforeBodyCatalogInit();
            AddMercBodyDranoniaDriverSkin();
            AddMercBodyDranoniaBloodWitchSkin();
            AddMercBodyDranoniaCandyStripeSkin();
            AddMercBodyDranoniaBladeSkin();
            AddMercBodyDranoniaDevotedMarigoldSkin();
            AddMercBodyDranoniaLoyalBellflowerSkin();
            AddMercBodyDranoniaSincerePrimroseSkin();
            AfterBodyCatalogInit();
        }
        #endregion

        #region MercBody
        private static void MercBodyDranoniaDriverSkinAdded(SkinDef skinDef, GameObject bodyPrefab)
        {
            // Slot 0 of driverSkins holds the Driver outfit, with BloodWitch in 1 and CandyStripe
            // in 2; AfterBodyCatalogInit passes this array to driverEventSub.
            driverSkins[0] = skinDef;
            // Raised only after the skin is appended, so handlers get a SkinDef that is already in
            // the controller's skins array.
            MercBodyDranoniaDriverSkinAddedEvent.Invoke(Instance, new SkinAddedArgs(skinDef, bodyPrefab));
        }

        private static SkinDef CreateMercBodyDranoniaDriverSkin(GameObject mdl, ModelSkinController skinController)
        {
            // Passing true includes inactive renderers, so MercMesh and MercSwordMesh are found
            // even when disabled on the prefab.
            Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);

            // The SkinDefParams object carries the renderer, mesh and other replacement lists
            // filled below; the SkinDef only links to it.
            SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
            SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
            skin.skinDefParams = skinParams;

            skin.name = "DranoniaDriver";
            skin.nameToken = "JALLANOR_SKIN_NIADRIVER_NAME";
            // rootObject is the same model the renderers were collected from.
            skin.rootObject = mdl;

            // Each field is set inside TryCatchThrow with a label. On failure, that label comes
            // back as the FieldException message logged by the catch in AddMercBodyDranoniaDriverSkin.
            Helpers.TryCatchThrow("Icon", () =>
            {
                skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TorveVan\\Icons\\DranoniaDriverIcon.png");
            });
            Helpers.TryCatchThrow("Unlockable Name", () =>
            {
                // Null leaves the skin with no unlockable attached.
                skin.unlockableDef = null;
            });
            Helpers.TryCatchThrow("Base Skins", () =>
            {
                // The base is element 0 of the controller's current skins array; an empty array is
                // reported with the message "Index 0 is out of bounds of skins array".
                skin.baseSkins = new SkinDef[]
                {
                    Helpers.ThrowIfOutOfBounds(0, "Index 0 is out of bounds of skins array", skinController.skins, 0),
                };
            });
            Helpers.TryCatchThrow("Renderer Infos", () =>
            {
                // Two entries: the body renderer gets the Driver material and the sword renderer
                // the scimitar material. The 0 and 1 passed to ThrowIfNull are the element
                // positions; for example, a missing MercSwordMesh is logged as "Field causing
                // issue: Renderer Infos, element: 1".
                skinParams.rendererInfos = new CharacterModel.RendererInfo[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matDranoniaDriver.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault(r => r.name == "MercMesh")),
                        hideOnDeath = false,
                        ignoresMaterialOverrides = false
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matScimitar.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault(r => r.name == "MercSwordMesh")),
                        hideOnDeath = false,
                        ignoresMaterialOverrides = false
                    }
                };
            });
            Helpers.TryCatchThrow("MeshReplacements", () =>
            {
                // Targets the same two renderers, looked up again by name: the body gets
                // DranoniaBody and the sword gets CatalystScimitar.
                skinParams.meshReplacements = new SkinDefParams.MeshReplacement[]
                {
                    new SkinDefParams.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\DranoniaBody.mesh"),
                        renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault(r => r.name == "MercMesh")),
                    },
                    new SkinDefParams.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\CatalystScimitar.mesh"),
                        renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault(r => r.name == "MercSwordMesh")),
                    }
                };
            });
            Helpers.TryCatchThrow("Game Object Activations", () =>
            {
                // The remaining lists are empty arrays, so this skin adds no object toggles,
                // lights, minion skins or projectile ghost changes.
                skinParams.gameObjectActivations = Array.Empty<SkinDefParams.GameObjectActivation>();
            });
            Helpers.TryCatchThrow("Light Infos", () =>
            {
                skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
            });
            Helpers.TryCatchThrow("Minion Skin Replacements", () =>
            {
                skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
            });
            Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
            {
                skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
            });

            // A failing field throws before this return, so the Add method never appends a partly
            // built skin.
            return skin;
        }

        private static void AddMercBodyDranoniaDriverSkin()
        {
            // Used for the catalog lookup and in every log message below.
            string bodyName = "MercBody";
            string skinName = "DranoniaDriver";
            GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
            // Unity's bool conversion also treats a destroyed prefab as missing; a missing body is
            // logged and skipped without throwing.
            if (!bodyPrefab)
            {
                Instance.Logger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
                return;
            }

            try
            {
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                if (!modelLocator)
                {
                    Instance.Logger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                    return;
                }
                // modelTransform is read without a check, so a null there becomes a
                // NullReferenceException handled by the general catch below.
                GameObject model = modelLocator.modelTransform.gameObject;
                // The ternary tests the model through Unity's bool conversion before GetComponent
                // is called on it.
                ModelSkinController skinController = model ? model.GetComponent<ModelSkinController>() : null;
                if (!skinController)
                {
                    Instance.Logger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                    return;
                }

                SkinDef skinDef = CreateMercBodyDranoniaDriverSkin(model, skinController);

                // Array.Resize puts a new array in the field, so the new outfit goes at the old
                // length: 4 skins become 5, and this one sits at index 4. Anything still holding
                // the old array will not see it. CreateMercBodyDranoniaDriverSkin runs before the
                // resize, so its base skin comes from the original array.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                // Reached only after the append, so driverSkins[0] and the event are set only for
                // a skin the controller holds.
                MercBodyDranoniaDriverSkinAdded(skinDef, bodyPrefab);
            }
            catch (FieldException ex)
            {
                // An ElementException inside means one array element failed, so its Index is
                // logged after the field label; otherwise only the label is logged. Both branches
                // log the inner exception, which holds the original stack trace.
                if (ex.InnerException is ElementException innerException)
                {
                    Instance.Logger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                    Instance.Logger.LogWarning($"Field causing issue: {ex.Message}, element: {innerException.Index}");
                    Instance.Logger.LogWarning(innerException.Message);
                    Instance.Logger.LogError(ex.InnerException);
                }
                else
                {
                    Instance.Logger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                    Instance.Logger.LogWarning($"Field causing issue: {ex.Message}");
                    Instance.Logger.LogError(ex.InnerException);
                }
            }
            catch (Exception ex)
            {
                Instance.Logger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                Instance.Logger.LogError(ex);
            }
        }
        #endregion

        #region MercBody
        private static void MercBodyDranoniaBloodWitchSkinAdded(SkinDef skinDef, GameObject bodyPrefab)
        {
            // Slot 1 of driverSkins, next to the Driver outfit in slot 0.
            driverSkins[1] = skinDef;
            MercBodyDranoniaBloodWitchSkinAddedEvent.Invoke(Instance, new SkinAddedArgs(skinDef, bodyPrefab));
        }

        /// <summary>
        /// Builds the same structure as CreateMercBodyDranoniaDriverSkin. Only the name, token,
        /// icon and body material differ; the scimitar material and both meshes are shared.
        /// </summary>
        private static SkinDef CreateMercBodyDranoniaBloodWitchSkin(GameObject mdl, ModelSkinController skinController)
        {
            Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);

            SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
            SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
            skin.skinDefParams = skinParams;

            skin.name = "DranoniaBloodWitch";
            skin.nameToken = "JALLANOR_SKIN_NIABLOODWITCH_NAME";
            skin.rootObject = mdl;

            Helpers.TryCatchThrow("Icon", () =>
            {
                skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TorveVan\\Icons\\DranoniaBloodWitchIcon.png");
            });
            Helpers.TryCatchThrow("Unlockable Name", () =>
            {
                skin.unlockableDef = null;
            });
            Helpers.TryCatchThrow("Base Skins", () =>
            {
                skin.baseSkins = new SkinDef[]
                {
                    Helpers.ThrowIfOutOfBounds(0, "Index 0 is out of bounds of skins array", skinController.skins, 0),
                };
            });
            Helpers.TryCatchThrow("Renderer Infos", () =>
            {
                skinParams.rendererInfos = new CharacterModel.RendererInfo[]
                {
                    new CharacterModel.RendererInfo
                    {
                        // The only renderer material that differs from the Driver outfit; the
                        // sword keeps matScimitar.
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matDranoniaBloodWitch.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault(r => r.name == "MercMesh")),
                        hideOnDeath = false,
                        ignoresMaterialOverrides = false
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matScimitar.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault(r => r.name == "MercSwordMesh")),
                        hideOnDeath = false,
                        ignoresMaterialOverrides = false
                    }
                };
            });
            Helpers.TryCatchThrow("MeshReplacements", () =>
            {
                skinParams.meshReplacements = new SkinDefParams.MeshReplacement[]
                {
                    new SkinDefParams.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\DranoniaBody.mesh"),
                        renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault(r => r.name == "MercMesh")),
                    },
                    new SkinDefParams.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\CatalystScimitar.mesh"),
                        renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault(r => r.name == "MercSwordMesh")),
                    }
                };
            });
            Helpers.TryCatchThrow("Game Object Activations", () =>
            {
                skinParams.gameObjectActivations = Array.Empty<SkinDefParams.GameObjectActivation>();
            });
            Helpers.TryCatchThrow("Light Infos", () =>
            {
                skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
            });
            Helpers.TryCatchThrow("Minion Skin Replacements", () =>
            {
                skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
            });
            Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
            {
                skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
            });

            return skin;
        }

        /// <summary>
        /// Same lookup, append and error logging as AddMercBodyDranoniaDriverSkin.
        /// </summary>
        private static void AddMercBodyDranoniaBloodWitchSkin()
        {
            string bodyName = "MercBody";
            // Affects only the log messages; the SkinDef's own name is set in
            // CreateMercBodyDranoniaBloodWitchSkin.
            string skinName = "DranoniaBloodWitch";
            GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
            if (!bodyPrefab)
            {
                Instance.Logger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
                return;
            }

            try
            {
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                if (!modelLocator)
                {
                    Instance.Logger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                    return;
                }
                GameObject model = modelLocator.modelTransform.gameObject;
                ModelSkinController skinController = model ? model.GetComponent<ModelSkinController>() : null;
                if (!skinController)
                {
                    Instance.Logger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                    return;
                }

                // Appends always go to the end, so element 0, the base skin, is still the original
                // one even after the Driver outfit was appended.
                SkinDef skinDef = CreateMercBodyDranoniaBloodWitchSkin(model, skinController);

                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                // If the Driver outfit was added first, the controller grows from 5 skins to 6 and
                // this one sits at index 5.
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                MercBodyDranoniaBloodWitchSkinAdded(skinDef, bodyPrefab);
            }
            catch (FieldException ex)
            {
                if (ex.InnerException is ElementException innerException)
                {
                    Instance.Logger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                    Instance.Logger.LogWarning($"Field causing issue: {ex.Message}, element: {innerException.Index}");
                    Instance.Logger.LogWarning(innerException.Message);
                    Instance.Logger.LogError(ex.InnerException);
                }
                else
                {
                    Instance.Logger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                    Instance.Logger.LogWarning($"Field causing issue: {ex.Message}");
                    Instance.Logger.LogError(ex.InnerException);
                }
            }
            catch (Exception ex)
            {
                Instance.Logger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                Instance.Logger.LogError(ex);
            }
        }
        #endregion

        #region MercBody
        private static void MercBodyDranoniaCandyStripeSkinAdded(SkinDef skinDef, GameObject bodyPrefab)
        {
            // Slot 2 of driverSkins, the third driver-group outfit handed to driverEventSub.
            driverSkins[2] = skinDef;
            MercBodyDranoniaCandyStripeSkinAddedEvent.Invoke(Instance, new SkinAddedArgs(skinDef, bodyPrefab));
        }

        /// <summary>
        /// Same layout as the other driver-group Create methods, with the CandyStripe name, token,
        /// icon and body material.
        /// </summary>
        private static SkinDef CreateMercBodyDranoniaCandyStripeSkin(GameObject mdl, ModelSkinController skinController)
        {
            Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);

            SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
            SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
            skin.skinDefParams = skinParams;

            skin.name = "DranoniaCandyStripe";
            skin.nameToken = "JALLANOR_SKIN_NIACANDYSTRIPE_NAME";
            skin.rootObject = mdl;

            Helpers.TryCatchThrow("Icon", () =>
            {
                skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TorveVan\\Icons\\DranoniaCandyStripeIcon.png");
            });
            Helpers.TryCatchThrow("Unlockable Name", () =>
            {
                skin.unlockableDef = null;
            });
            Helpers.TryCatchThrow("Base Skins", () =>
            {
                // The base is again element 0, which stays the same however many Dranonia outfits
                // were appended before this one.
                skin.baseSkins = new SkinDef[]
                {
                    Helpers.ThrowIfOutOfBounds(0, "Index 0 is out of bounds of skins array", skinController.skins, 0),
                };
            });
            Helpers.TryCatchThrow("Renderer Infos", () =>
            {
                skinParams.rendererInfos = new CharacterModel.RendererInfo[]
                {
                    new CharacterModel.RendererInfo
                    {
                        // CandyStripe body material; like the others, it received the HGStandard
                        // shader in ReplaceShaders during Start.
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matDranoniaCandyStripe.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault(r => r.name == "MercMesh")),
                        hideOnDeath = false,
                        ignoresMaterialOverrides = false
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matScimitar.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault(r => r.name == "MercSwordMesh")),
                        hideOnDeath = false,
                        ignoresMaterialOverrides = false
                    }
                };
            });
            Helpers.TryCatchThrow("MeshReplacements", () =>
            {
                skinParams.meshReplacements = new SkinDefParams.MeshReplacement[]
                {
                    new SkinDefParams.MeshReplacement
                    {
                        // The body and scimitar meshes are the same assets all three driver
                        // outfits use, so only materials tell them apart.
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\DranoniaBody.mesh"),
                        renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault(r => r.name == "MercMesh")),
                    },
                    new SkinDefParams.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\CatalystScimitar.mesh"),
                        renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault(r => r.name == "MercSwordMesh")),
                    }
                };
            });
            // The lists below are empty, so this skin changes only materials and meshes.
            Helpers.TryCatchThrow("Game Object Activations", () =>
            {
                skinParams.gameObjectActivations = Array.Empty<SkinDefParams.GameObjectActivation>();
            });
            Helpers.TryCatchThrow("Light Infos", () =>
            {
                skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
            });
            Helpers.TryCatchThrow("Minion Skin Replacements", () =>
            {
                skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
            });
            Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
            {
                skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
            });

            // Returned unappended; the caller must add it to the controller's skins array to make
            // it selectable.
            return skin;
        }
        #endregion
    }
}
