/*
 * Registers dynamic-skin modifications and forwards newly added skin definitions to the same
 * manager. Also holds small helpers: one clones prefabs into a hidden, persistent holder; the
 * others add components in a chaining style or turn bad input into ElementException and
 * FieldException. Two MonoBehaviours change a character model when they wake. InsertBones splices
 * extra bones into the bone arrays of chosen SkinnedMeshRenderers and takes them out again on
 * destroy. AddDynamicColliders attaches DynamicBoneColliders found on the model to DynamicBones
 * under its own transform. Both components resolve paths from the ModelSkinController found on
 * themselves or a parent, so they must sit under one.
 */
using BepInEx;
using BepInEx.Configuration;
using MwSkinAdditions;
using RoR2;
using RoR2.ContentManagement;
using RoR2.CharacterSpeech;
using RoR2.Skills;
using RoR2.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using TorveVan.Blade;
using RiskOfOptions;
using RiskOfOptions.Options;
using RiskOfOptions.OptionConfigs;
using RoR2.UI.SkinControllers;
using static TorveVan.TorveVanPlugin;
using static TorveVan.Helpers;
using AK.Wwise;

namespace TorveVan
{
    public partial class TorveVanPlugin : BaseUnityPlugin
    {
        public delegate void VoidDelegate();
        /// <summary>
        /// Event payload pairing a skin definition with its body prefab; both values are set once
        /// by the primary constructor and exposed read-only.
        /// </summary>
        public class SkinAddedArgs(SkinDef newSkinDef, GameObject newBodyPrefab) : EventArgs
        {
            public SkinDef skinDef { get; } = newSkinDef;
            public GameObject bodyPrefab { get; } = newBodyPrefab;
        }
        public partial class DynamicSkinExtension
        {
            /// <summary>
            /// Each call binds a skin name token, an integer and a modification member in
            /// _DynamicSkinManager. The integers only mean something alongside their token: 88 goes
            /// with a cape member under the Driver token but with a sleeve member under the Blade
            /// token. Driver, CandyStripe and BloodWitch register sixteen entries each over the
            /// same integer set. Blade, DevotedMarigold, LoyalBellflower and SincerePrimrose
            /// register fifteen each over a second shared set.
            /// </summary>
            private void AddModificationsToList()
            {
                #region Driver

                string driverToken = "JALLANOR_SKIN_NIADRIVER_NAME";
                _DynamicSkinManager.AddModification(driverToken, 116, DranoniaDriverPouchModification);
                _DynamicSkinManager.AddModification(driverToken, 109, DranoniaDriverKnife1Modification);
                _DynamicSkinManager.AddModification(driverToken, 110, DranoniaDriverKnife2Modification);
                _DynamicSkinManager.AddModification(driverToken, 111, DranoniaDriverKnife3Modification);
                _DynamicSkinManager.AddModification(driverToken, 88, DranoniaDriverCapeLModification);
                _DynamicSkinManager.AddModification(driverToken, 95, DranoniaDriverCapeRModification);
                _DynamicSkinManager.AddModification(driverToken, 102, DranoniaDriverChestJewelryModification);
                _DynamicSkinManager.AddModification(driverToken, 103, DranoniaDriverHoodBackModification);
                _DynamicSkinManager.AddModification(driverToken, 31, DranoniaDriverBackHairLModification);
                _DynamicSkinManager.AddModification(driverToken, 34, DranoniaDriverBackHairMModification);
                _DynamicSkinManager.AddModification(driverToken, 37, DranoniaDriverBackHairRModification);
                _DynamicSkinManager.AddModification(driverToken, 49, DranoniaDriverEarLModification);
                _DynamicSkinManager.AddModification(driverToken, 52, DranoniaDriverEarRModification);
                _DynamicSkinManager.AddModification(driverToken, 40, DranoniaDriverFrontHairModification);
                _DynamicSkinManager.AddModification(driverToken, 43, DranoniaDriverTendrilLModification);
                _DynamicSkinManager.AddModification(driverToken, 46, DranoniaDriverTendrilRModification);
                #endregion


                #region CandyStripe

                // Same sixteen integers as the Driver block, each paired with the CandyStripe
                // counterpart of the matching member.
                string candyStripeToken = "JALLANOR_SKIN_NIACANDYSTRIPE_NAME";
                _DynamicSkinManager.AddModification(candyStripeToken, 116, DranoniaCandyStripePouchModification);
                _DynamicSkinManager.AddModification(candyStripeToken, 109, DranoniaCandyStripeKnife1Modification);
                _DynamicSkinManager.AddModification(candyStripeToken, 110, DranoniaCandyStripeKnife2Modification);
                _DynamicSkinManager.AddModification(candyStripeToken, 111, DranoniaCandyStripeKnife3Modification);
                _DynamicSkinManager.AddModification(candyStripeToken, 88, DranoniaCandyStripeCapeLModification);
                _DynamicSkinManager.AddModification(candyStripeToken, 95, DranoniaCandyStripeCapeRModification);
                _DynamicSkinManager.AddModification(candyStripeToken, 102, DranoniaCandyStripeChestJewelryModification);
                _DynamicSkinManager.AddModification(candyStripeToken, 103, DranoniaCandyStripeHoodBackModification);
                _DynamicSkinManager.AddModification(candyStripeToken, 31, DranoniaCandyStripeBackHairLModification);
                _DynamicSkinManager.AddModification(candyStripeToken, 34, DranoniaCandyStripeBackHairMModification);
                _DynamicSkinManager.AddModification(candyStripeToken, 37, DranoniaCandyStripeBackHairRModification);
                _DynamicSkinManager.AddModification(candyStripeToken, 49, DranoniaCandyStripeEarLModification);
                _DynamicSkinManager.AddModification(candyStripeToken, 52, DranoniaCandyStripeEarRModification);
                _DynamicSkinManager.AddModification(candyStripeToken, 40, DranoniaCandyStripeFrontHairModification);
                _DynamicSkinManager.AddModification(candyStripeToken, 43, DranoniaCandyStripeTendrilLModification);
                _DynamicSkinManager.AddModification(candyStripeToken, 46, DranoniaCandyStripeTendrilRModification);
                #endregion

                #region BloodWitch

                string bloodWitchToken = "JALLANOR_SKIN_NIABLOODWITCH_NAME";
                _DynamicSkinManager.AddModification(bloodWitchToken, 116, DranoniaBloodWitchPouchModification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 109, DranoniaBloodWitchKnife1Modification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 110, DranoniaBloodWitchKnife2Modification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 111, DranoniaBloodWitchKnife3Modification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 88, DranoniaBloodWitchCapeLModification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 95, DranoniaBloodWitchCapeRModification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 102, DranoniaBloodWitchChestJewelryModification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 103, DranoniaBloodWitchHoodBackModification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 31, DranoniaBloodWitchBackHairLModification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 34, DranoniaBloodWitchBackHairMModification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 37, DranoniaBloodWitchBackHairRModification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 49, DranoniaBloodWitchEarLModification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 52, DranoniaBloodWitchEarRModification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 40, DranoniaBloodWitchFrontHairModification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 43, DranoniaBloodWitchTendrilLModification);
                _DynamicSkinManager.AddModification(bloodWitchToken, 46, DranoniaBloodWitchTendrilRModification);
                #endregion

                #region Blade

                // Same integer set as the next three blocks, which differs from the Driver set.
                // Only 52, 88, 101 and 102 appear in both sets.
                string bladeToken = "JALLANOR_SKIN_NIABLADE_NAME";
                _DynamicSkinManager.AddModification(bladeToken, 112, DranoniaBladeBeltLeftModification);
                _DynamicSkinManager.AddModification(bladeToken, 114, DranoniaBladeBeltRightModification);
                _DynamicSkinManager.AddModification(bladeToken, 115, DranoniaBladeSkirtLeftModification);
                _DynamicSkinManager.AddModification(bladeToken, 120, DranoniaBladeSkirtRightModification);
                _DynamicSkinManager.AddModification(bladeToken, 28, DranoniaBladeArmSleeveLeftModification);
                _DynamicSkinManager.AddModification(bladeToken, 88, DranoniaBladeArmSleeveRightModification);
                _DynamicSkinManager.AddModification(bladeToken, 58, DranoniaBladeEarLeftModification);
                _DynamicSkinManager.AddModification(bladeToken, 61, DranoniaBladeEarRightModification);
                _DynamicSkinManager.AddModification(bladeToken, 35, DranoniaBladeHairBackLeftModification);
                _DynamicSkinManager.AddModification(bladeToken, 42, DranoniaBladeHairBackRightModification);
                _DynamicSkinManager.AddModification(bladeToken, 52, DranoniaBladeHairFrontLeftModification);
                _DynamicSkinManager.AddModification(bladeToken, 49, DranoniaBladeHairFrontMiddleModification);
                _DynamicSkinManager.AddModification(bladeToken, 55, DranoniaBladeHairFrontRightModification);
                _DynamicSkinManager.AddModification(bladeToken, 101, DranoniaBladeRibbonBackModification);
                _DynamicSkinManager.AddModification(bladeToken, 102, DranoniaBladeRibbonFrontModification);
                #endregion


                #region DevotedMarigold

                string devotedMarigoldToken = "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME";
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 112, DranoniaDevotedMarigoldBeltLeftModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 114, DranoniaDevotedMarigoldBeltRightModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 115, DranoniaDevotedMarigoldSkirtLeftModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 120, DranoniaDevotedMarigoldSkirtRightModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 28, DranoniaDevotedMarigoldArmSleeveLeftModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 88, DranoniaDevotedMarigoldArmSleeveRightModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 58, DranoniaDevotedMarigoldEarLeftModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 61, DranoniaDevotedMarigoldEarRightModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 35, DranoniaDevotedMarigoldHairBackLeftModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 42, DranoniaDevotedMarigoldHairBackRightModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 52, DranoniaDevotedMarigoldHairFrontLeftModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 49, DranoniaDevotedMarigoldHairFrontMiddleModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 55, DranoniaDevotedMarigoldHairFrontRightModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 101, DranoniaDevotedMarigoldRibbonBackModification);
                _DynamicSkinManager.AddModification(devotedMarigoldToken, 102, DranoniaDevotedMarigoldRibbonFrontModification);
                #endregion


                #region LoyalBellflower

                string loyalBellflowerToken = "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME";
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 112, DranoniaLoyalBellflowerBeltLeftModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 114, DranoniaLoyalBellflowerBeltRightModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 115, DranoniaLoyalBellflowerSkirtLeftModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 120, DranoniaLoyalBellflowerSkirtRightModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 28, DranoniaLoyalBellflowerArmSleeveLeftModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 88, DranoniaLoyalBellflowerArmSleeveRightModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 58, DranoniaLoyalBellflowerEarLeftModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 61, DranoniaLoyalBellflowerEarRightModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 35, DranoniaLoyalBellflowerHairBackLeftModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 42, DranoniaLoyalBellflowerHairBackRightModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 52, DranoniaLoyalBellflowerHairFrontLeftModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 49, DranoniaLoyalBellflowerHairFrontMiddleModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 55, DranoniaLoyalBellflowerHairFrontRightModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 101, DranoniaLoyalBellflowerRibbonBackModification);
                _DynamicSkinManager.AddModification(loyalBellflowerToken, 102, DranoniaLoyalBellflowerRibbonFrontModification);
                #endregion


                #region SincerePrimrose

                string sincerePrimroseToken = "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME";
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 112, DranoniaSincerePrimroseBeltLeftModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 114, DranoniaSincerePrimroseBeltRightModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 115, DranoniaSincerePrimroseSkirtLeftModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 120, DranoniaSincerePrimroseSkirtRightModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 28, DranoniaSincerePrimroseArmSleeveLeftModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 88, DranoniaSincerePrimroseArmSleeveRightModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 58, DranoniaSincerePrimroseEarLeftModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 61, DranoniaSincerePrimroseEarRightModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 35, DranoniaSincerePrimroseHairBackLeftModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 42, DranoniaSincerePrimroseHairBackRightModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 52, DranoniaSincerePrimroseHairFrontLeftModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 49, DranoniaSincerePrimroseHairFrontMiddleModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 55, DranoniaSincerePrimroseHairFrontRightModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 101, DranoniaSincerePrimroseRibbonBackModification);
                _DynamicSkinManager.AddModification(sincerePrimroseToken, 102, DranoniaSincerePrimroseRibbonFrontModification);
                #endregion

            }
            /// <summary>
            /// Has the (sender, args) shape of an EventHandler of SkinAddedArgs. Only the skin
            /// definition reaches the manager; the sender and the body prefab are ignored.
            /// </summary>
            private static void onSkinAdded(object sender, SkinAddedArgs e)
            {
                _DynamicSkinManager.AddSkinDef(e.skinDef);
            }

        }
    }

    public static class Helpers
    {
        /// <summary>
        /// Created lazily on the first clone and shared by every clone made afterwards.
        /// </summary>
        private static GameObject prefabHolder;

        public static GameObject ClonePrefab(GameObject gameObject)
        {
            // Unity's overloaded bool test also counts a destroyed holder as missing, so a new one
            // is built in that case.
            if (!prefabHolder)
            {
                prefabHolder = new("PrefabHolder");
                // Keeps the holder, and so every clone parented under it, alive across scene
                // loads.
                UnityEngine.Object.DontDestroyOnLoad(prefabHolder);
                // Because the holder is inactive, its clones are inactive in the hierarchy. They
                // never show in the scene, and their components' Awake is deferred until a copy is
                // instantiated somewhere active.
                prefabHolder.SetActive(false);
            }

            // Instantiate appends "(Clone)" to the copy's name, so a source named "Body" yields
            // "Body(Clone)".
            GameObject clone = UnityEngine.Object.Instantiate(gameObject, prefabHolder.transform);
            // The clone is inactive, so this component's Awake does not run now. It runs on each
            // active copy later made from the clone, and each such copy again gets a "(Clone)"
            // suffix.
            clone.AddComponent<RemoveClone>();
            // Restores the source name directly, since RemoveClone cannot strip the suffix while
            // the clone stays inactive.
            clone.name = gameObject.name;
            return clone;
        }

        /// <summary>
        /// Returns the child and also writes it to the out variable, so a caller can capture it in
        /// the middle of an expression.
        /// </summary>
        public static Transform GetChild(this Transform transform, int index, out Transform child) => child = transform.GetChild(index);

        /// <summary>
        /// Always adds a new T, even if one is already attached. The modifier runs on the new
        /// instance before the same GameObject is returned for chaining.
        /// </summary>
        public static GameObject WithComponent<T>(this GameObject gameObject, Action<T> modifier = null) where T : UnityEngine.Component
        {
            T instance = gameObject.AddComponent<T>();
            modifier?.Invoke(instance);

            return gameObject;
        }

        /// <summary>
        /// Adds T only when the object exists and has no T yet. An existing component is left
        /// untouched and the modifier is not called on it; a null or destroyed object is returned
        /// unchanged.
        /// </summary>
        public static GameObject WithTryComponent<T>(this GameObject gameObject, Action<T> modifier = null) where T : UnityEngine.Component
        {
            if (gameObject && !gameObject.GetComponent<T>())
            {
                T instance = gameObject.AddComponent<T>();
                modifier?.Invoke(instance);
            }

            return gameObject;
        }

        /// <summary>
        /// Returns the value unchanged unless it equals the forbidden enum member. The index is
        /// carried into the exception so callers can report which element failed.
        /// </summary>
        public static T ThrowIfEquals<T>(int index, string message, T value, T expected) where T : Enum
        {
            if (value.Equals(expected))
            {
                throw new ElementException(index, message);
            }

            return value;
        }

        /// <summary>
        /// Returns the element at elementIndex, or throws when the array is null or too short. With
        /// a two-element array, elementIndex 1 returns the second item and elementIndex 2 throws.
        /// </summary>
        public static T ThrowIfOutOfBounds<T>(int index, string message, T[] array, int elementIndex = 0) where T : class
        {
            if (array == null || array.Length <= elementIndex)
            {
                throw new ElementException(index, message);
            }

            return array[elementIndex];
        }

        /// <summary>
        /// With only a class constraint, == here is a plain reference comparison, so only a true
        /// null reference throws.
        /// </summary>
        public static T ThrowIfNull<T>(int index, string message, T value) where T : class
        {
            if (value == null)
            {
                throw new ElementException(index, message);
            }

            return value;
        }

        /// <summary>
        /// Any exception thrown by the action is rethrown as a FieldException carrying the message,
        /// with the original kept as the inner exception. A null action does nothing.
        /// </summary>
        public static void TryCatchThrow(string message, Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception exception)
            {
                throw new FieldException(message, exception);
            }
        }
    }

    public class RemoveClone : UnityEngine.MonoBehaviour
    {
        public void Awake()
        {
            // Drops the last seven characters, the length of the "(Clone)" suffix Instantiate
            // adds, so "Body(Clone)" becomes "Body". A name shorter than seven characters makes
            // the range throw.
            base.name = base.name[..^7];
        }
    }

    public class FieldException(string message, Exception innerException) : Exception(message, innerException) { }
    /// <summary>
    /// Message-only exception that also records the integer index passed by the Throw helpers
    /// above.
    /// </summary>
    public class ElementException(int index, string message) : Exception(message)
    {
        public int Index { get; } = index;
    }

    /// <summary>
    /// Splices extra bone transforms into the bones arrays of chosen renderers right after a given
    /// bone, and undoes the splice when destroyed.
    /// </summary>
    public class InsertBones : MonoBehaviour
    {
        /// <summary>
        /// Path of the existing bone to insert after, resolved from the model root rather than from
        /// this object.
        /// </summary>
        public string afterPath;
        public List<string> rendererPaths = [];
        public List<Transform> newBones = [];
        /// <summary>
        /// Only renderers that were actually changed are recorded, so OnDestroy reverts nothing it
        /// did not insert.
        /// </summary>
        private readonly List<SkinnedMeshRenderer> modifiedRenderers = [];

        public void Awake()
        {
            // GetComponentInParent also checks this object itself. Without a ModelSkinController
            // on it or an ancestor, the .transform access throws.
            Transform modelTransform = GetComponentInParent<ModelSkinController>().transform;
            Transform after = modelTransform.Find(afterPath);
            foreach (string rendererPath in rendererPaths)
            {
                SkinnedMeshRenderer renderer = modelTransform.Find(rendererPath)?.GetComponent<SkinnedMeshRenderer>();
                // Paths that do not resolve, or that resolve to objects without a
                // SkinnedMeshRenderer, are skipped.
                if (!renderer) continue;

                Transform[] bones = renderer.bones;
                // IndexOf returns -1 when the anchor bone is missing, which the +1 turns into 0.
                // For bones [A,B,C] with the anchor at B, afterIndex is 2.
                int afterIndex = Array.IndexOf(bones, after) + 1;
                if (afterIndex == 0) continue;

                // Grows the array, shifts the tail right by the number of new bones, then writes
                // the new bones into the gap. With [A,B,C], afterIndex 2 and new bones N1,N2, this
                // goes [A,B,C,_,_] to [A,B,C,_,C] to [A,B,N1,N2,C].
                Array.Resize(ref bones, bones.Length + newBones.Count);
                Array.Copy(bones, afterIndex, bones, afterIndex + newBones.Count, bones.Length - newBones.Count - afterIndex);
                newBones.CopyTo(bones, afterIndex);
                // The changed local array has to be assigned back through the property before the
                // renderer uses the new order.
                renderer.bones = bones;
                modifiedRenderers.Add(renderer);
            }
        }

        /// <summary>
        /// Locates the inserted block by this component's own transform, so that transform is taken
        /// to be the first of the new bones. The block is removed by shifting the tail left over it
        /// and shrinking the array.
        /// </summary>
        public void OnDestroy()
        {
            foreach (SkinnedMeshRenderer renderer in modifiedRenderers)
            {
                // Renderers destroyed since Awake are skipped.
                if (!renderer) continue;
                Transform[] bones = renderer.bones;
                int transformIndex = Array.IndexOf(bones, base.transform);
                // Continuing the insert example, [A,B,N1,N2,C] with this transform at 2 copies C
                // down to index 2, giving [A,B,C,N2,C]. The resize to 3 then leaves [A,B,C].
                Array.Copy(bones, transformIndex + newBones.Count, bones, transformIndex, bones.Length - transformIndex - newBones.Count);
                Array.Resize(ref bones, bones.Length - newBones.Count);
                renderer.bones = bones;
            }

            modifiedRenderers.Clear();
        }
    }

    /// <summary>
    /// On wake, adds model colliders to the collider lists of DynamicBones under this object, one
    /// pair of paths at a time.
    /// </summary>
    public class AddDynamicColliders : MonoBehaviour
    {
        /// <summary>
        /// In each pair, path1 is relative to this object, with an empty string meaning this object
        /// itself, and path2 is relative to the model root.
        /// </summary>
        public List<PathPair> pathPairs = [];

        public void Awake()
        {
            Transform modelTransform = GetComponentInParent<ModelSkinController>().transform;
            foreach (PathPair pathPair in pathPairs)
            {
                Transform boneTransform = pathPair.path1 == string.Empty ? base.transform : base.transform.Find(pathPair.path1);
                Transform colliderTransform = modelTransform.Find(pathPair.path2);

                // Pairs whose transforms are missing, or lack a DynamicBone or a
                // DynamicBoneCollider, are skipped without error.
                if (boneTransform && colliderTransform && boneTransform.TryGetComponent(out DynamicBone dynamicBone) && colliderTransform.TryGetComponent(out DynamicBoneCollider dynamicBoneCollider))
                {
                    // The list is not checked for an existing entry, so listing the same pair
                    // twice adds the collider twice.
                    dynamicBone.m_Colliders.Add(dynamicBoneCollider);
                }
            }
        }
    }
}
