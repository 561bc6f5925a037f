/*
 * Registers a Mercenary skin named DranoniaSincerePrimrose and connects the plugin's skin-related
 * startup steps. BeforeStart gives the plugin logger to the shared DynamicSkinManager and detours
 * SkinDef.ApplyAsync into its SkinDefApply handler. AfterStart builds the modifications and
 * dynamic bones and adds them to a list, and BeforeBodyCatalogInit attaches onSkinAdded to seven
 * skin-added events. Awake gives the Driver and Blade groups separate EventSub objects that share
 * voice-line, expression and LightHider setup. AddMercBodyDranoniaSincerePrimroseSkin finds
 * MercBody in the body catalog, builds the SkinDef, appends it to the model's skin list, and logs
 * instead of throwing when any step fails.
 */
using BepInEx;
using RoR2;
using RoR2.CameraModes;
using RoR2.ContentManagement;
using RoR2.Items;
using RoR2.Skills;
using UnityEngine;
using System;
using System.Collections.Generic;
using MonoMod.RuntimeDetour;
using UnityEngine.AddressableAssets;
using DynamicSkins;
using RiskOfOptions.Components.Options;
using System.Linq;
using BepInEx.Configuration;
using RiskOfOptions;
using System.Reflection;
using UnityEngine.Rendering;
using AK.Wwise;

namespace TorveVan
{
    public partial class TorveVanPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Static and shared by every instance of the plugin class. Readonly fixes only the list
        /// reference, so its contents can still be added to or cleared.
        /// </summary>
        private static readonly List<Material> materialsWithRoRShader = new List<Material>();
        public partial class DynamicSkinExtension
        {
            #region Mods

            // Driver
            Modification? DranoniaDriverPouchModification;
            /// <summary>
            /// Each skin gets one nullable Modification per body part. The Driver, Candy Stripe and
            /// Bloodwitch skins each use the same sixteen parts, from pouch through tendrils. These
            /// fields stay null until something assigns them.
            /// </summary>
            Modification? DranoniaDriverKnife1Modification;
            Modification? DranoniaDriverKnife2Modification;
            Modification? DranoniaDriverKnife3Modification;
            Modification? DranoniaDriverCapeLModification;
            Modification? DranoniaDriverCapeRModification;
            Modification? DranoniaDriverChestJewelryModification;
            Modification? DranoniaDriverHoodBackModification;
            Modification? DranoniaDriverBackHairLModification;
            Modification? DranoniaDriverBackHairMModification;
            Modification? DranoniaDriverBackHairRModification;
            Modification? DranoniaDriverEarLModification;
            Modification? DranoniaDriverEarRModification;
            Modification? DranoniaDriverFrontHairModification;
            Modification? DranoniaDriverTendrilLModification;
            Modification? DranoniaDriverTendrilRModification;

            // Candy Stripe

            Modification? DranoniaCandyStripePouchModification;
            Modification? DranoniaCandyStripeKnife1Modification;
            Modification? DranoniaCandyStripeKnife2Modification;
            Modification? DranoniaCandyStripeKnife3Modification;
            Modification? DranoniaCandyStripeCapeLModification;
            Modification? DranoniaCandyStripeCapeRModification;
            Modification? DranoniaCandyStripeChestJewelryModification;
            Modification? DranoniaCandyStripeHoodBackModification;
            Modification? DranoniaCandyStripeBackHairLModification;
            Modification? DranoniaCandyStripeBackHairMModification;
            Modification? DranoniaCandyStripeBackHairRModification;
            Modification? DranoniaCandyStripeEarLModification;
            Modification? DranoniaCandyStripeEarRModification;
            Modification? DranoniaCandyStripeFrontHairModification;
            Modification? DranoniaCandyStripeTendrilLModification;
            Modification? DranoniaCandyStripeTendrilRModification;

            // Bloodwitch

            Modification? DranoniaBloodWitchPouchModification;
            Modification? DranoniaBloodWitchKnife1Modification;
            Modification? DranoniaBloodWitchKnife2Modification;
            Modification? DranoniaBloodWitchKnife3Modification;
            Modification? DranoniaBloodWitchCapeLModification;
            Modification? DranoniaBloodWitchCapeRModification;
            Modification? DranoniaBloodWitchChestJewelryModification;
            Modification? DranoniaBloodWitchHoodBackModification;
            Modification? DranoniaBloodWitchBackHairLModification;
            Modification? DranoniaBloodWitchBackHairMModification;
            Modification? DranoniaBloodWitchBackHairRModification;
            Modification? DranoniaBloodWitchEarLModification;
            Modification? DranoniaBloodWitchEarRModification;
            Modification? DranoniaBloodWitchFrontHairModification;
            Modification? DranoniaBloodWitchTendrilLModification;
            Modification? DranoniaBloodWitchTendrilRModification;

            // Blade
            Modification? DranoniaBladeBeltLeftModification;
            /// <summary>
            /// The Blade, Devoted Marigold, Loyal Bellflower and Sincere Primrose skins each use a
            /// fifteen-part set of belts, skirts, sleeves, ears, hair and ribbons. That makes four
            /// skins with this set and three with the sixteen-part set.
            /// </summary>
            Modification? DranoniaBladeBeltRightModification;
            Modification? DranoniaBladeSkirtLeftModification;
            Modification? DranoniaBladeSkirtRightModification;
            Modification? DranoniaBladeArmSleeveLeftModification;
            Modification? DranoniaBladeArmSleeveRightModification;
            Modification? DranoniaBladeEarLeftModification;
            Modification? DranoniaBladeEarRightModification;
            Modification? DranoniaBladeHairBackLeftModification;
            Modification? DranoniaBladeHairBackRightModification;
            Modification? DranoniaBladeHairFrontLeftModification;
            Modification? DranoniaBladeHairFrontMiddleModification;
            Modification? DranoniaBladeHairFrontRightModification;
            Modification? DranoniaBladeRibbonBackModification;
            Modification? DranoniaBladeRibbonFrontModification;

            // Devoted Marigold
            Modification? DranoniaDevotedMarigoldBeltLeftModification;
            Modification? DranoniaDevotedMarigoldBeltRightModification;
            Modification? DranoniaDevotedMarigoldSkirtLeftModification;
            Modification? DranoniaDevotedMarigoldSkirtRightModification;
            Modification? DranoniaDevotedMarigoldArmSleeveLeftModification;
            Modification? DranoniaDevotedMarigoldArmSleeveRightModification;
            Modification? DranoniaDevotedMarigoldEarLeftModification;
            Modification? DranoniaDevotedMarigoldEarRightModification;
            Modification? DranoniaDevotedMarigoldHairBackLeftModification;
            Modification? DranoniaDevotedMarigoldHairBackRightModification;
            Modification? DranoniaDevotedMarigoldHairFrontLeftModification;
            Modification? DranoniaDevotedMarigoldHairFrontMiddleModification;
            Modification? DranoniaDevotedMarigoldHairFrontRightModification;
            Modification? DranoniaDevotedMarigoldRibbonBackModification;
            Modification? DranoniaDevotedMarigoldRibbonFrontModification;

            // Loyal Bellflower
            Modification? DranoniaLoyalBellflowerBeltLeftModification;
            Modification? DranoniaLoyalBellflowerBeltRightModification;
            Modification? DranoniaLoyalBellflowerSkirtLeftModification;
            Modification? DranoniaLoyalBellflowerSkirtRightModification;
            Modification? DranoniaLoyalBellflowerArmSleeveLeftModification;
            Modification? DranoniaLoyalBellflowerArmSleeveRightModification;
            Modification? DranoniaLoyalBellflowerEarLeftModification;
            Modification? DranoniaLoyalBellflowerEarRightModification;
            Modification? DranoniaLoyalBellflowerHairBackLeftModification;
            Modification? DranoniaLoyalBellflowerHairBackRightModification;
            Modification? DranoniaLoyalBellflowerHairFrontLeftModification;
            Modification? DranoniaLoyalBellflowerHairFrontMiddleModification;
            Modification? DranoniaLoyalBellflowerHairFrontRightModification;
            Modification? DranoniaLoyalBellflowerRibbonBackModification;
            Modification? DranoniaLoyalBellflowerRibbonFrontModification;

            // Sincere Primrose
            Modification? DranoniaSincerePrimroseBeltLeftModification;
            Modification? DranoniaSincerePrimroseBeltRightModification;
            Modification? DranoniaSincerePrimroseSkirtLeftModification;
            Modification? DranoniaSincerePrimroseSkirtRightModification;
            Modification? DranoniaSincerePrimroseArmSleeveLeftModification;
            Modification? DranoniaSincerePrimroseArmSleeveRightModification;
            Modification? DranoniaSincerePrimroseEarLeftModification;
            Modification? DranoniaSincerePrimroseEarRightModification;
            Modification? DranoniaSincerePrimroseHairBackLeftModification;
            Modification? DranoniaSincerePrimroseHairBackRightModification;
            Modification? DranoniaSincerePrimroseHairFrontLeftModification;
            Modification? DranoniaSincerePrimroseHairFrontMiddleModification;
            Modification? DranoniaSincerePrimroseHairFrontRightModification;
            Modification? DranoniaSincerePrimroseRibbonBackModification;
            Modification? DranoniaSincerePrimroseRibbonFrontModification;
            #endregion


            /// <summary>
            /// The logger is assigned before the hook is applied, so SkinDefApply already has a
            /// logger when the first detoured ApplyAsync call reaches it. The Hook object is not
            /// stored, so nothing in this file can undo the detour.
            /// </summary>
            internal void BeforeStart()
            {
                _DynamicSkinManager.InstanceLogger = Instance.Logger;
                new Hook(typeof(SkinDef).GetMethod(nameof(SkinDef.ApplyAsync)), _DynamicSkinManager.SkinDefApply).Apply();
            }
            /// <summary>
            /// Runs the two initializers first and AddModificationsToList last, after both have
            /// finished.
            /// </summary>
            internal void AfterStart()
            {
                InitializeModifications();
                InitializeDynamicBones();

                AddModificationsToList();
            }
            /// <summary>
            /// All seven skin events share one handler, onSkinAdded. Each call adds another set of
            /// subscriptions, so calling this method twice would make onSkinAdded run twice for
            /// every event.
            /// </summary>
            internal void BeforeBodyCatalogInit()
            {
                MercBodyDranoniaDriverSkinAddedEvent += onSkinAdded;
                MercBodyDranoniaCandyStripeSkinAddedEvent += onSkinAdded;
                MercBodyDranoniaBloodWitchSkinAddedEvent += onSkinAdded;
                MercBodyDranoniaBladeSkinAddedEvent += onSkinAdded;
                MercBodyDranoniaDevotedMarigoldSkinAddedEvent += onSkinAdded;
                MercBodyDranoniaLoyalBellflowerSkinAddedEvent += onSkinAdded;
                MercBodyDranoniaSincerePrimroseSkinAddedEvent += onSkinAdded;
            }

            internal void AfterBodyCatalogInit()
            {
            }
        }

        /// <summary>
        /// Both static instances are created when the plugin type is first initialized, before
        /// Awake or any lifecycle method uses them.
        /// </summary>
        static DynamicSkinExtension _DynamicSkinExtension = new DynamicSkinExtension();

        static DynamicSkins.DynamicSkinManager _DynamicSkinManager = new DynamicSkins.DynamicSkinManager();

        /// <summary>
        /// Unity calls Awake when the plugin component is created. The Driver and Blade groups each
        /// get their own EventSub, so handlers added for one group do not fire for the other. The
        /// shared setup runs before each BoneTransformations.Init, so any handlers it adds sit
        /// earlier on the same events, and multicast events invoke handlers in subscription order.
        /// </summary>
        private void Awake()
        {
            driverEventSub = new MwSkinAdditions.EventSub();
            SetupDranoniaEventSubCommons(driverEventSub);
            Driver.BoneTransformations.Init(driverEventSub);

            bladeEventSub = new MwSkinAdditions.EventSub();
            SetupDranoniaEventSubCommons(bladeEventSub);
            Blade.BoneTransformations.Init(bladeEventSub);
        }

        /// <summary>
        /// Attaches the same setup to an EventSub: voice lines, expressions, and AddLightHider on
        /// both the lobby and the in-run skin-applied events.
        /// </summary>
        private static void SetupDranoniaEventSubCommons(MwSkinAdditions.EventSub eventSub)
        {
            VoiceLines.Init(eventSub);
            MioHuntress.Expressions.Init(eventSub);
            eventSub.SkinAppliedLobby += AddLightHider;
            eventSub.SkinAppliedRun += AddLightHider;
        }

        /// <summary>
        /// Unity's overloaded bool test is false both for null and for a destroyed GameObject, so
        /// neither case gets a component. Each call adds a new LightHider, so a body that receives
        /// both the lobby and the run event ends up with one per call.
        /// </summary>
        private static void AddLightHider(GameObject body)
        {
            if (body)
            {
                body.AddComponent<LightHider>();
            }
        }

        #region skins
        /// <summary>
        /// Builds the SkinDef and its SkinDefParams as new ScriptableObjects and fills each section
        /// inside its own TryCatchThrow. The label string passed to each call is what the caller's
        /// FieldException handler logs as the failing field.
        /// </summary>
        private static SkinDef CreateMercBodyDranoniaSincerePrimroseSkin(GameObject mdl, ModelSkinController skinController)
        {
            // Passing true includes renderers on inactive child objects, so MercMesh and
            // MercSwordMesh are found even if they are currently hidden.
            Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);
            SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
            SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
            skin.skinDefParams = skinParams;
            skin.name = "DranoniaSincerePrimrose";
            skin.nameToken = "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME";
            skin.rootObject = mdl;

            Helpers.TryCatchThrow("Icon", () =>
            {
                skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TorveVan\\Icons\\DranoniaSincerePrimroseIcon.png");
            });

            Helpers.TryCatchThrow("Unlockable Name", () =>
            {
                // A null unlockableDef means no unlockable is attached to this skin.
                skin.unlockableDef = null;
            });

            Helpers.TryCatchThrow("Base Skins", () =>
            {
                // Uses the model's first skin, at index 0, as the only base skin.
                // ThrowIfOutOfBounds guards the case where the skins array is empty.
                skin.baseSkins = new SkinDef[] {
                    Helpers.ThrowIfOutOfBounds<SkinDef>(0, "Index 0 is out of bounds of skins array", skinController.skins, 0)
                };
            });

            Helpers.TryCatchThrow("Renderer Infos", () =>
            {
                // Two entries: element 0 targets the renderer named MercMesh and element 1 targets
                // MercSwordMesh. The element numbers passed to ThrowIfNull match these positions,
                // so a missing renderer can be reported by its index.
                skinParams.rendererInfos = new CharacterModel.RendererInfo[] {
                    new CharacterModel.RendererInfo {
                        // The body and sword materials come from the DranoniaBlade and DranoniaDriver asset
                        // folders.
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaBlade/Skin/BladeDranoniaMatSP.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault( r => r.name == "MercMesh")),
                        hideOnDeath = false,
                        ignoresMaterialOverrides = false
                    },
                    new CharacterModel.RendererInfo {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matScimitar.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault( r => r.name == "MercSwordMesh")),
                        hideOnDeath = false,
                        ignoresMaterialOverrides = false
                    }
                };
            });
            Helpers.TryCatchThrow("MeshReplacements", () =>
            {
                // Uses the same two renderers in the same element order as the renderer infos:
                // MercMesh receives the body mesh and MercSwordMesh receives the scimitar mesh.
                skinParams.meshReplacements = new SkinDefParams.MeshReplacement[] {
                    new SkinDefParams.MeshReplacement {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\DranoniaBladeBody.mesh"),
                        renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault( r => r.name == "MercMesh"))
                    },
                    new SkinDefParams.MeshReplacement {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\CatalystScimitarBlade.mesh"),
                        renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault( r => r.name == "MercSwordMesh"))
                    }
                };
            });

            Helpers.TryCatchThrow("Game Object Activations", () =>
            {
                // The remaining four sections are set to empty arrays rather than left unset, so
                // this skin defines no object toggles, lights, minion skins or projectile ghosts.
                skinParams.gameObjectActivations = new SkinDefParams.GameObjectActivation[] { };
            });

            Helpers.TryCatchThrow("Light Infos", () =>
            {
                skinParams.lightReplacements = new CharacterModel.LightInfo[] { };
            });

            Helpers.TryCatchThrow("Minion Skin Replacements", () =>
            {
                skinParams.minionSkinReplacements = new SkinDefParams.MinionSkinReplacement[] { };
            });

            Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
            {
                skinParams.projectileGhostReplacements = new SkinDefParams.ProjectileGhostReplacement[] { };
            });

            return skin;
        }


        /// <summary>
        /// One private static event per Dranonia skin, each carrying SkinAddedArgs. In this file,
        /// handlers are attached only in BeforeBodyCatalogInit.
        /// </summary>
        private static event EventHandler<SkinAddedArgs> MercBodyDranoniaDriverSkinAddedEvent;
        private static event EventHandler<SkinAddedArgs> MercBodyDranoniaBloodWitchSkinAddedEvent;
        private static event EventHandler<SkinAddedArgs> MercBodyDranoniaCandyStripeSkinAddedEvent;
        private static event EventHandler<SkinAddedArgs> MercBodyDranoniaBladeSkinAddedEvent;
        private static event EventHandler<SkinAddedArgs> MercBodyDranoniaDevotedMarigoldSkinAddedEvent;
        private static event EventHandler<SkinAddedArgs> MercBodyDranoniaLoyalBellflowerSkinAddedEvent;
        private static event EventHandler<SkinAddedArgs> MercBodyDranoniaSincerePrimroseSkinAddedEvent;
        /// <summary>
        /// Fixed-length holders: three slots for driverSkins and four for bladeSkins. These counts
        /// match the three sixteen-part skins and the four fifteen-part skins above.
        /// </summary>
        private static SkinDef[]driverSkins = new SkinDef[3];
        private static SkinDef[] bladeSkins = new SkinDef[4];
        /// <summary>
        /// Guard checks return early with a warning when the body, ModelLocator or
        /// ModelSkinController is missing. Any exception thrown after those checks is caught and
        /// logged, so a failing skin never stops plugin loading.
        /// </summary>
        private static void AddMercBodyDranoniaSincerePrimroseSkin()
        {
            string bodyName = "MercBody";
            string skinName = "DranoniaSincerePrimrose";
            GameObject? bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
            // Unity's overloaded operator makes this check true both when FindBodyPrefab returns
            // null and when it returns a destroyed object.
            if (!bodyPrefab)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
                return;
            }

            try
            {
                ModelLocator? modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                if (!modelLocator)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                    return;
                }
                // If modelTransform is null, this line throws a NullReferenceException, which the
                // general catch below reports.
                GameObject? model = modelLocator.modelTransform.gameObject;
                ModelSkinController? skinController = model ? model.GetComponent<ModelSkinController>() : null;
                if (!skinController)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                    return;
                }
                SkinDef skin = CreateMercBodyDranoniaSincerePrimroseSkin(model, skinController);
                // Appending at the end keeps the indices of the existing skins unchanged. The new
                // skin takes the last index, and index 0 stays the base skin used by
                // CreateMercBodyDranoniaSincerePrimroseSkin.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                // For example, with three existing skins the array grows to length 4 and the new
                // skin goes into index 3.
                skinController.skins[skinController.skins.Length - 1] = skin;

                // Runs only after the append has succeeded. An exception at any earlier step skips
                // this call entirely.
                MercBodyDranoniaSincerePrimroseSkinAdded(skin, bodyPrefab);
            }
            catch (FieldException e)
            {
                // The FieldException message carries the section label given to TryCatchThrow.
                // When the inner exception is an ElementException, its Index identifies which
                // entry failed, such as 1 for MercSwordMesh.
                if (e.InnerException is ElementException ex)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {ex.Index}");
                    InstanceLogger.LogWarning(ex.Message);
                    InstanceLogger.LogError(e.InnerException);
                }
                else
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                    InstanceLogger.LogError(e.InnerException);
                }

            }
            catch (Exception e)
            {
                // This catches everything that is not a FieldException. It has to come after the
                // FieldException catch, because C# rejects a catch for a derived exception placed
                // after one for its base type.
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogError(e);
            }
        }



    }

    #endregion
}
