/*
 * Adds DranoniaCandyStripe, DranoniaBlade, DranoniaDevotedMarigold and DranoniaLoyalBellflower
 * looks to the MercBody character through RoR2's skin system. Each Add method looks up the
 * MercBody prefab and finds its model and ModelSkinController. It has the matching Create method
 * build a SkinDef and its SkinDefParams from assets in the shared assetBundle, appends that
 * SkinDef to the controller's skins array, and then calls the matching Added method. Where shown,
 * the Added method stores the SkinDef in a fixed slot of the shared bladeSkins array and raises an
 * event whose sender is Instance. Create must run before the array is resized, because it reads
 * the controller's existing skins[0] as the base skin. Failures are written through InstanceLogger
 * and are not rethrown.
 */
using BepInEx;
using RoR2;
using UnityEngine;
using System;
using System.Linq;

namespace TorveVan
{
    public partial class TorveVanPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Adds the DranoniaCandyStripe look to MercBody. A missing body or component only logs a
        /// warning, and anything thrown inside the try is logged rather than passed on, so the
        /// method returns normally in those cases.
        /// </summary>
        private static void AddMercBodyDranoniaCandyStripeSkin()
        {
            // The body name is used twice, for the catalog lookup and inside every log message, so
            // the warnings always name the body that was asked for.
            const string requestedBody = "MercBody";
            const string skinName = "DranoniaCandyStripe";

            // This lookup runs before the try, so a missing body ends with one warning and never
            // reaches the catch blocks. The test uses Unity's overloaded bool conversion, so a
            // destroyed prefab counts as missing just as null does.
            GameObject requestedBodyPrefab = BodyCatalog.FindBodyPrefab(requestedBody);
            if (!requestedBodyPrefab)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{requestedBody}\" doesn't exist");
                return;
            }

            // Everything from the component lookup through the Added call sits inside this try. An
            // exception from building, registering or announcing the skin is therefore logged by
            // one of the two catch blocks below.
            try
            {
                // get the game object with the mesh renderers
                ModelLocator requestedBodyModelLocator = requestedBodyPrefab.GetComponent<ModelLocator>();
                // A prefab without a ModelLocator returns before anything is built, so the
                // controller's skins array is left unchanged.
                if (!requestedBodyModelLocator)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\" because it doesn't have \"ModelLocator\" component");
                    return;
                }

                // modelTransform is read with no check of its own, so a locator without a model
                // transform throws here and the general Exception catch logs it.
                GameObject mdl = requestedBodyModelLocator.modelTransform.gameObject;
                // The ternary skips GetComponent when mdl tests false. That case and a model
                // without a controller both reach the single warning below.
                ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
                if (!skinController)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\" because it doesn't have \"ModelSkinController\" component");
                    return;
                }

                // prepare SkinDef
                SkinDef skin = CreateMercBodyDranoniaCandyStripeSkin(mdl, skinController);

                // register our skin into the ModelSkinController
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                // Array.Resize copies the old entries into an array one longer, so the new skin
                // lands at the old length. For example, a controller with 3 skins ends up with 4,
                // and this SkinDef sits at index 3. The base skin, read in Create, was taken from
                // index 0 before the resize.
                skinController.skins[skinController.skins.Length - 1] = skin;

                // call the event that has your skindef
                MercBodyDranoniaCandyStripeSkinAdded(skin, requestedBodyPrefab);
            }
            catch (FieldException exception)
            {
                // The FieldException's Message is logged as the field that failed. When its inner
                // exception is an ElementException, the Index of that exception is logged as well.
                // For the array fields, Create passes the position of each entry (0 or 1) to
                // ThrowIfNull.
                if (exception.InnerException is ElementException elementException)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {exception.Message}, element: {elementException.Index}");
                    InstanceLogger.LogWarning(elementException.Message);
                    // The inner exception, not the FieldException itself, is passed to LogError,
                    // so the stack trace shown is the one from the code that failed.
                    InstanceLogger.LogError(exception.InnerException);
                    return;
                }
                else
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {exception.Message}");
                    InstanceLogger.LogError(exception.InnerException);
                    return;
                }
            }
            catch (Exception exception)
            {
                // Anything that is not a FieldException ends up here and is logged whole. Examples
                // are a missing model transform or an exception raised while the Added method
                // runs, which happens after the skin is already in the controller.
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\"");
                InstanceLogger.LogError(exception);
                return;
            }
            
        }

        /// <summary>
        /// Called by AddMercBodyDranoniaBladeSkin only after the SkinDef has been appended to the
        /// controller, and inside that method's try. If this call throws, the skin stays registered
        /// even though the catch logs that adding it failed.
        /// </summary>
        static void MercBodyDranoniaBladeSkinAdded(SkinDef skinDef, GameObject bodyPrefab)
        {
            // Slot 0 belongs to DranoniaBlade, while DranoniaDevotedMarigold, DranoniaLoyalBellflower and
            // DranoniaSincerePrimrose use slots 1, 2 and 3. The slot is filled before the event is
            // raised, so handlers already see it set.
            bladeSkins[0] = skinDef;
            // Handlers receive Instance as the sender, and the SkinDef and body prefab travel in
            // the SkinAddedArgs, so a handler does not need to look the body up again.
            MercBodyDranoniaBladeSkinAddedEvent(Instance, new SkinAddedArgs(skinDef, bodyPrefab));
        }

        /// <summary>
        /// Builds a SkinDef for the model but does not register it; AddMercBodyDranoniaBladeSkin appends
        /// it to the controller. Each field is set through Helpers.TryCatchThrow with a label
        /// naming that field.
        /// </summary>
        private static SkinDef CreateMercBodyDranoniaBladeSkin(GameObject mdl, ModelSkinController skinController)
        {
            // cache the components in the GameObject that we will be modifying
            Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);

            // create a new skin
            SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();

            // The renderer, mesh, activation, light, minion and projectile data live on a separate
            // SkinDefParams object. The SkinDef only keeps a reference to it, so both objects must
            // be created and linked before any of those fields are filled.
            SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
            skin.skinDefParams = skinParams;

            // assign skin properties
            skin.name = "DranoniaBlade";
            // nameToken is a language token, looked up elsewhere to get the displayed name.
            // skin.name above is only the Unity object name.
            skin.nameToken = "JALLANOR_SKIN_NIABLADE_NAME";
            // rootObject is the same model GameObject whose controller receives the skin, so the
            // renderers found by name below belong to this root.
            skin.rootObject = mdl;

            // Each TryCatchThrow call carries a label, and a failure is logged under that label as
            // the field causing the issue. The icon and mesh paths use backslashes, while the
            // material paths use forward slashes.
            Helpers.TryCatchThrow("Icon", () => skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TorveVan\\Icons\\DranoniaBladeIcon.png"));
            // No unlockable is attached to this skin.
            Helpers.TryCatchThrow("Unlockable Name", () => skin.unlockableDef = null);
            // skins[0] of the controller, taken before this skin is appended, becomes the single
            // base skin. The index and message passed to ThrowIfOutOfBounds cover a controller
            // whose skins array is empty.
            Helpers.TryCatchThrow("Base Skins", () => skin.baseSkins = new SkinDef[] { Helpers.ThrowIfOutOfBounds(0, "Index 0 is out of bounds of skins array", skinController.skins) });
            // The order of entries matters here: ThrowIfNull receives 0 for the MercMesh entry and
            // 1 for the MercSwordMesh entry, and those numbers are what the catch logs as the
            // element. Renderers were gathered including inactive children, and FirstOrDefault
            // takes the first one with a matching name.
            Helpers.TryCatchThrow("Renderer Infos", () => skinParams.rendererInfos = new CharacterModel.RendererInfo[]
            {
                new CharacterModel.RendererInfo
                {
                    // Only this body material differs between DranoniaBlade, DranoniaDevotedMarigold and
                    // DranoniaLoyalBellflower. The sword material and both replacement meshes below are
                    // the same in each.
                    defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaBlade/Skin/BladeDranoniaMat.mat"),
                    defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                    ignoreOverlays = false,
                    renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault((Renderer r) => r.name == "MercMesh")),
                    hideOnDeath = false,
                    ignoresMaterialOverrides = false
                },
                new CharacterModel.RendererInfo
                {
                    defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matScimitar.mat"),
                    defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                    ignoreOverlays = false,
                    renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault((Renderer r) => r.name == "MercSwordMesh")),
                    hideOnDeath = false,
                    ignoresMaterialOverrides = false
                }
            });
            // The same two renderers are searched for again by name, so a missing renderer would
            // already have failed under Renderer Infos before this label is reached. Only
            // LoadAsset results for meshes and materials are stored without a null check; the
            // renderers go through ThrowIfNull.
            Helpers.TryCatchThrow("MeshReplacements", () => skinParams.meshReplacements = new SkinDefParams.MeshReplacement[]
            {
                new SkinDefParams.MeshReplacement
                {
                    // This replacement mesh for the body renderer is shared by DranoniaBlade,
                    // DranoniaDevotedMarigold and DranoniaLoyalBellflower.
                    mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\DranoniaBladeBody.mesh"),
                    renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault((Renderer r) => r.name == "MercMesh"))
                },
                new SkinDefParams.MeshReplacement
                {
                    mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\CatalystScimitarBlade.mesh"),
                    renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault((Renderer r) => r.name == "MercSwordMesh"))
                }
            });
            // The remaining four arrays are each set explicitly to zero entries. Anything reading
            // the params then sees empty arrays rather than whatever CreateInstance left in those
            // fields.
            Helpers.TryCatchThrow("Game Object Activations", () => skinParams.gameObjectActivations = Array.Empty<SkinDefParams.GameObjectActivation>());
            Helpers.TryCatchThrow("Light Infos", () => skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>());
            Helpers.TryCatchThrow("Minion Skin Replacements", () => skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>());
            Helpers.TryCatchThrow("Projectile Ghost Replacements", () => skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>());

            // The SkinDef is returned without being registered. Appending it to the controller and
            // storing it in bladeSkins are left to the calling Add method.
            return skin;
        }

        /// <summary>
        /// Same steps as AddMercBodyDranoniaCandyStripeSkin, for the DranoniaBlade look, whose SkinDef ends
        /// up in bladeSkins[0].
        /// </summary>
        private static void AddMercBodyDranoniaBladeSkin()
        {
            const string requestedBody = "MercBody";
            // Only this constant and the Create and Added methods called below set this method
            // apart from the other Add methods.
            const string skinName = "DranoniaBlade";


            // The catalog is queried once on each call to an Add method, so every Add method does
            // its own lookup and its own null check.
            GameObject requestedBodyPrefab = BodyCatalog.FindBodyPrefab(requestedBody);
            if (!requestedBodyPrefab)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{requestedBody}\" doesn't exist");
                return;
            }

            try
            {
                // get the game object with the mesh renderers
                ModelLocator requestedBodyModelLocator = requestedBodyPrefab.GetComponent<ModelLocator>();
                if (!requestedBodyModelLocator)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\" because it doesn't have \"ModelLocator\" component");
                    return;
                }

                // Like the first Add method, an unchecked modelTransform throws here into the
                // general catch.
                GameObject mdl = requestedBodyModelLocator.modelTransform.gameObject;
                ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
                if (!skinController)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\" because it doesn't have \"ModelSkinController\" component");
                    return;
                }

                // prepare SkinDef
                SkinDef skin = CreateMercBodyDranoniaBladeSkin(mdl, skinController);

                // register our skin into the ModelSkinController
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                // Appending at the end keeps the indexes of existing skins. If this method runs
                // after the other Add methods, the order of the controller's entries follows the
                // order of the calls.
                skinController.skins[skinController.skins.Length - 1] = skin;

                // call the event that has your skindef
                MercBodyDranoniaBladeSkinAdded(skin, requestedBodyPrefab);
            }
            catch (FieldException exception)
            {
                // This handler matches the one in AddMercBodyDranoniaCandyStripeSkin line for
                // line, and only the skin name in the messages differs.
                if (exception.InnerException is ElementException elementException)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {exception.Message}, element: {elementException.Index}");
                    InstanceLogger.LogWarning(elementException.Message);
                    InstanceLogger.LogError(exception.InnerException);
                    return;
                }
                else
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {exception.Message}");
                    InstanceLogger.LogError(exception.InnerException);
                    return;
                }
            }
            catch (Exception exception)
            {
                // A failure here still leaves the skin appended if it came after the resize,
                // because nothing removes the entry again.
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\"");
                InstanceLogger.LogError(exception);
                return;
            }

        }

        /// <summary>
        /// Stores DranoniaDevotedMarigold in slot 1 before raising its event. Like
        /// MercBodyDranoniaBladeSkinAdded, it runs inside the caller's try.
        /// </summary>
        static void MercBodyDranoniaDevotedMarigoldSkinAdded(SkinDef skinDef, GameObject bodyPrefab)
        {
            // Writing to slot 1 requires bladeSkins to hold at least two entries. A repeated call
            // to AddMercBodyDranoniaDevotedMarigoldSkin overwrites this slot, while the controller
            // keeps every appended copy.
            bladeSkins[1] = skinDef;
            // Raised only after slot 1 is set, and only when the Add method got this far, so a
            // failed build never raises this event.
            MercBodyDranoniaDevotedMarigoldSkinAddedEvent(Instance, new SkinAddedArgs(skinDef, bodyPrefab));
        }

        /// <summary>
        /// Same layout as CreateMercBodyDranoniaBladeSkin. Only the name, token, icon and body material
        /// differ.
        /// </summary>
        private static SkinDef CreateMercBodyDranoniaDevotedMarigoldSkin(GameObject mdl, ModelSkinController skinController)
        {
            // cache the components in the GameObject that we will be modifying
            Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);

            // create a new skin
            SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();

            // A fresh SkinDefParams is created for each skin. The four skins share no params
            // object, even where their meshes and sword material are the same.
            SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
            skin.skinDefParams = skinParams;

            // assign skin properties
            skin.name = "DranoniaDevotedMarigold";
            // The token differs from the DranoniaBlade token only in the part after NIA.
            skin.nameToken = "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME";
            skin.rootObject = mdl;

            // The icon is loaded from the same folder as the DranoniaBlade icon, with the skin
            // name as the file name.
            Helpers.TryCatchThrow("Icon", () => skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TorveVan\\Icons\\DranoniaDevotedMarigoldIcon.png"));
            Helpers.TryCatchThrow("Unlockable Name", () => skin.unlockableDef = null);
            // The base skin is again the controller's skins[0] as it stands when this method runs.
            // Even if DranoniaBlade was appended earlier, index 0 is still the first existing
            // entry.
            Helpers.TryCatchThrow("Base Skins", () => skin.baseSkins = new SkinDef[] { Helpers.ThrowIfOutOfBounds(0, "Index 0 is out of bounds of skins array", skinController.skins) });
            Helpers.TryCatchThrow("Renderer Infos", () => skinParams.rendererInfos = new CharacterModel.RendererInfo[]
            {
                new CharacterModel.RendererInfo
                {
                    // This body material, with the DM suffix, is the only material that differs
                    // from DranoniaBlade. It is loaded from the DranoniaBlade Skin folder.
                    defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaBlade/Skin/BladeDranoniaMatDM.mat"),
                    defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                    ignoreOverlays = false,
                    renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault((Renderer r) => r.name == "MercMesh")),
                    hideOnDeath = false,
                    ignoresMaterialOverrides = false
                },
                new CharacterModel.RendererInfo
                {
                    defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matScimitar.mat"),
                    defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                    ignoreOverlays = false,
                    renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault((Renderer r) => r.name == "MercSwordMesh")),
                    hideOnDeath = false,
                    ignoresMaterialOverrides = false
                }
            });
            // The MercMesh and MercSwordMesh renderers are matched by name a second time, in the
            // same 0 and 1 order as the renderer infos.
            Helpers.TryCatchThrow("MeshReplacements", () => skinParams.meshReplacements = new SkinDefParams.MeshReplacement[]
            {
                new SkinDefParams.MeshReplacement
                {
                    // This is the same body mesh asset as DranoniaBlade's, so only the material
                    // above changes how this skin looks.
                    mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\DranoniaBladeBody.mesh"),
                    renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault((Renderer r) => r.name == "MercMesh"))
                },
                new SkinDefParams.MeshReplacement
                {
                    mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\CatalystScimitarBlade.mesh"),
                    renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault((Renderer r) => r.name == "MercSwordMesh"))
                }
            });
            // Empty arrays, as in the DranoniaBlade build: this skin turns no objects on or off
            // and replaces no lights, minion skins or projectile ghosts.
            Helpers.TryCatchThrow("Game Object Activations", () => skinParams.gameObjectActivations = Array.Empty<SkinDefParams.GameObjectActivation>());
            Helpers.TryCatchThrow("Light Infos", () => skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>());
            Helpers.TryCatchThrow("Minion Skin Replacements", () => skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>());
            Helpers.TryCatchThrow("Projectile Ghost Replacements", () => skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>());

            // The caller appends this SkinDef and then passes it to
            // MercBodyDranoniaDevotedMarigoldSkinAdded, which stores it in slot 1.
            return skin;
        }

        /// <summary>
        /// Same steps as AddMercBodyDranoniaBladeSkin, for DranoniaDevotedMarigold.
        /// </summary>
        private static void AddMercBodyDranoniaDevotedMarigoldSkin()
        {
            const string requestedBody = "MercBody";
            const string skinName = "DranoniaDevotedMarigold";


            // When MercBody is not in the catalog, this method only warns. Slot 1 of bladeSkins
            // then keeps whatever it held before.
            GameObject requestedBodyPrefab = BodyCatalog.FindBodyPrefab(requestedBody);
            if (!requestedBodyPrefab)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{requestedBody}\" doesn't exist");
                return;
            }

            try
            {
                // get the game object with the mesh renderers
                ModelLocator requestedBodyModelLocator = requestedBodyPrefab.GetComponent<ModelLocator>();
                if (!requestedBodyModelLocator)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\" because it doesn't have \"ModelLocator\" component");
                    return;
                }

                // The model is looked up again rather than shared with the other Add methods, so
                // each method works on its own even when run alone.
                GameObject mdl = requestedBodyModelLocator.modelTransform.gameObject;
                ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
                if (!skinController)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\" because it doesn't have \"ModelSkinController\" component");
                    return;
                }

                // prepare SkinDef
                SkinDef skin = CreateMercBodyDranoniaDevotedMarigoldSkin(mdl, skinController);

                // register our skin into the ModelSkinController
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                // With DranoniaBlade already appended to a controller of 3 skins, the array grows
                // from 4 to 5, and this skin sits at index 4.
                skinController.skins[skinController.skins.Length - 1] = skin;

                // call the event that has your skindef
                MercBodyDranoniaDevotedMarigoldSkinAdded(skin, requestedBodyPrefab);
            }
            catch (FieldException exception)
            {
                // The element index logged here comes from the ThrowIfNull or ThrowIfOutOfBounds
                // argument inside whichever TryCatchThrow label failed.
                if (exception.InnerException is ElementException elementException)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {exception.Message}, element: {elementException.Index}");
                    InstanceLogger.LogWarning(elementException.Message);
                    InstanceLogger.LogError(exception.InnerException);
                    return;
                }
                else
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {exception.Message}");
                    InstanceLogger.LogError(exception.InnerException);
                    return;
                }
            }
            catch (Exception exception)
            {
                // Exceptions outside any TryCatchThrow, such as one raised from the Added method,
                // are logged here without a field label.
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\"");
                InstanceLogger.LogError(exception);
                return;
            }

        }

        /// <summary>
        /// Stores DranoniaLoyalBellflower in slot 2 before raising its event.
        /// </summary>
        static void MercBodyDranoniaLoyalBellflowerSkinAdded(SkinDef skinDef, GameObject bodyPrefab)
        {
            // Slot 2 must exist in bladeSkins. A repeated call to
            // AddMercBodyDranoniaLoyalBellflowerSkin replaces the stored SkinDef here, while the
            // controller keeps both appended entries.
            bladeSkins[2] = skinDef;
            // Handlers of this event can read bladeSkins[2] and get the same SkinDef that arrives
            // in the args.
            MercBodyDranoniaLoyalBellflowerSkinAddedEvent(Instance, new SkinAddedArgs(skinDef, bodyPrefab));
        }

        /// <summary>
        /// Same layout as CreateMercBodyDranoniaBladeSkin, with its own icon, token and body material.
        /// </summary>
        private static SkinDef CreateMercBodyDranoniaLoyalBellflowerSkin(GameObject mdl, ModelSkinController skinController)
        {
            // cache the components in the GameObject that we will be modifying
            Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);

            // create a new skin
            SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();

            // Created and linked to the SkinDef before any TryCatchThrow runs. A failure partway
            // through therefore leaves a partly filled params object, and it is never appended to
            // the controller.
            SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
            skin.skinDefParams = skinParams;

            // assign skin properties
            skin.name = "DranoniaLoyalBellflower";
            // This token is the one for DranoniaLoyalBellflower; skin.name above only names the
            // Unity object.
            skin.nameToken = "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME";
            skin.rootObject = mdl;

            // A missing icon asset is not checked here. Only exceptions thrown inside the lambda
            // are reported under the Icon label.
            Helpers.TryCatchThrow("Icon", () => skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TorveVan\\Icons\\DranoniaLoyalBellflowerIcon.png"));
            Helpers.TryCatchThrow("Unlockable Name", () => skin.unlockableDef = null);
            // As in the other Create methods, the base skin is the controller's first entry, read
            // before this skin is appended.
            Helpers.TryCatchThrow("Base Skins", () => skin.baseSkins = new SkinDef[] { Helpers.ThrowIfOutOfBounds(0, "Index 0 is out of bounds of skins array", skinController.skins) });
            Helpers.TryCatchThrow("Renderer Infos", () => skinParams.rendererInfos = new CharacterModel.RendererInfo[]
            {
                new CharacterModel.RendererInfo
                {
                    // The LB-suffixed body material is the only asset in this build that
                    // DranoniaLoyalBellflower does not share with DranoniaBlade and
                    // DranoniaDevotedMarigold.
                    defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaBlade/Skin/BladeDranoniaMatLB.mat"),
                    defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                    ignoreOverlays = false,
                    renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault((Renderer r) => r.name == "MercMesh")),
                    hideOnDeath = false,
                    ignoresMaterialOverrides = false
                },
                new CharacterModel.RendererInfo
                {
                    defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Skins/DranoniaMerc/DranoniaDriver/Skin/matScimitar.mat"),
                    defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                    ignoreOverlays = false,
                    renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault((Renderer r) => r.name == "MercSwordMesh")),
                    hideOnDeath = false,
                    ignoresMaterialOverrides = false
                }
            });
            // Both meshes are the shared body and scimitar assets. The renderer at position 0 is
            // MercMesh and the one at position 1 is MercSwordMesh, as in the renderer infos.
            Helpers.TryCatchThrow("MeshReplacements", () => skinParams.meshReplacements = new SkinDefParams.MeshReplacement[]
            {
                new SkinDefParams.MeshReplacement
                {
                    // This is the same body mesh path as the other two Create methods.
                    mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\DranoniaBladeBody.mesh"),
                    renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MercMesh\"", renderers.FirstOrDefault((Renderer r) => r.name == "MercMesh"))
                },
                new SkinDefParams.MeshReplacement
                {
                    mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TorveVan\\Meshes\\CatalystScimitarBlade.mesh"),
                    renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MercSwordMesh\"", renderers.FirstOrDefault((Renderer r) => r.name == "MercSwordMesh"))
                }
            });
            // The four empty arrays are the same as in the other Create methods.
            Helpers.TryCatchThrow("Game Object Activations", () => skinParams.gameObjectActivations = Array.Empty<SkinDefParams.GameObjectActivation>());
            Helpers.TryCatchThrow("Light Infos", () => skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>());
            Helpers.TryCatchThrow("Minion Skin Replacements", () => skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>());
            Helpers.TryCatchThrow("Projectile Ghost Replacements", () => skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>());

            // Returned unregistered; AddMercBodyDranoniaLoyalBellflowerSkin appends it and then
            // stores it in slot 2 through MercBodyDranoniaLoyalBellflowerSkinAdded.
            return skin;
        }

        /// <summary>
        /// Same steps as AddMercBodyDranoniaBladeSkin, for DranoniaLoyalBellflower.
        /// </summary>
        private static void AddMercBodyDranoniaLoyalBellflowerSkin()
        {
            const string requestedBody = "MercBody";
            const string skinName = "DranoniaLoyalBellflower";


            // This lookup runs outside the try, like in every Add method here, so it can only warn
            // and never throw into the catch blocks.
            GameObject requestedBodyPrefab = BodyCatalog.FindBodyPrefab(requestedBody);
            if (!requestedBodyPrefab)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{requestedBody}\" doesn't exist");
                return;
            }

            try
            {
                // get the game object with the mesh renderers
                ModelLocator requestedBodyModelLocator = requestedBodyPrefab.GetComponent<ModelLocator>();
                if (!requestedBodyModelLocator)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\" because it doesn't have \"ModelLocator\" component");
                    return;
                }

                // A null model transform throws here and is logged by the general catch, with no
                // "ModelLocator" or "ModelSkinController" warning.
                GameObject mdl = requestedBodyModelLocator.modelTransform.gameObject;
                ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
                if (!skinController)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\" because it doesn't have \"ModelSkinController\" component");
                    return;
                }

                // prepare SkinDef
                SkinDef skin = CreateMercBodyDranoniaLoyalBellflowerSkin(mdl, skinController);

                // register our skin into the ModelSkinController
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                // The new entry's index equals the old length. The controller gets one more skin
                // on each successful call, even for a skin name that was already added.
                skinController.skins[skinController.skins.Length - 1] = skin;

                // call the event that has your skindef
                MercBodyDranoniaLoyalBellflowerSkinAdded(skin, requestedBodyPrefab);
            }
            catch (FieldException exception)
            {
                // When the inner exception is not an ElementException, only the field label and
                // the inner exception are logged.
                if (exception.InnerException is ElementException elementException)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {exception.Message}, element: {elementException.Index}");
                    InstanceLogger.LogWarning(elementException.Message);
                    InstanceLogger.LogError(exception.InnerException);
                    return;
                }
                else
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {exception.Message}");
                    InstanceLogger.LogError(exception.InnerException);
                    return;
                }
            }
            catch (Exception exception)
            {
                // This is the last handler for this skin. The method returns normally after
                // logging, so the caller cannot tell success from failure.
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{requestedBody}\"");
                InstanceLogger.LogError(exception);
                return;
            }

        }

        /// <summary>
        /// Stores DranoniaSincerePrimrose in slot 3 before raising its event.
        /// </summary>
        static void MercBodyDranoniaSincerePrimroseSkinAdded(SkinDef skinDef, GameObject bodyPrefab)
        {
            // Slot 3 must exist in bladeSkins, and setting it does not touch slots 0 to 2. An Add
            // method that fails before its Added call leaves its own slot as it was.
            bladeSkins[3] = skinDef;
            // The event carries the DranoniaSincerePrimrose SkinDef, and by the time it is raised,
            // bladeSkins[3] already holds that SkinDef.
            MercBodyDranoniaSincerePrimroseSkinAddedEvent(Instance, new SkinAddedArgs(skinDef, bodyPrefab));
        }
    }
}
