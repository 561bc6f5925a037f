using BepInEx.Logging;
using RoR2;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DynamicSkins
{
    /// <summary>
    /// Puts each outfit's physics pieces on a model when the outfit is applied, and takes them off
    /// again when the next outfit is applied to that model.
    /// </summary>
    public class DynamicSkinManager
    {
        public ManualLogSource InstanceLogger;
        /// <summary>
        /// Pieces per outfit name token, kept in rising order of their numbers.
        /// </summary>
        private readonly Dictionary<string, SortedDictionary<int, Modification>> modifications = new Dictionary<string, SortedDictionary<int, Modification>>();
        private readonly HashSet<SkinDef> skinDefs = new HashSet<SkinDef>();
        /// <summary>
        /// Per model, what was put on it, as steps that take it off again. They run last first.
        /// </summary>
        private readonly Dictionary<GameObject, List<Action>> undoSteps = new Dictionary<GameObject, List<Action>>();

        public void AddModification(string skinNameToken, int number, Modification modification)
        {
            if (!modifications.TryGetValue(skinNameToken, out SortedDictionary<int, Modification> pieces))
            {
                modifications[skinNameToken] = pieces = new SortedDictionary<int, Modification>();
            }
            pieces[number] = modification;
        }

        /// <summary>
        /// Only SkinDefs handed in here get pieces. It may come before or after their pieces are
        /// added, because they are matched by token when the SkinDef is applied.
        /// </summary>
        public void AddSkinDef(SkinDef skinDef)
        {
            skinDefs.Add(skinDef);
        }

        /// <summary>
        /// Hook of SkinDef.ApplyAsync. Runs the original to its end, takes off what an earlier
        /// outfit put on the model, then puts on this outfit's pieces, spliced in rising order so
        /// that each lands at its number.
        /// </summary>
        public IEnumerator SkinDefApply(Func<SkinDef, GameObject, IEnumerator> orig, SkinDef self, GameObject model)
        {
            IEnumerator original = orig(self, model);
            while (original.MoveNext())
            {
                yield return original.Current;
            }

            if (undoSteps.TryGetValue(model, out List<Action> steps))
            {
                steps.Reverse();
                steps.ForEach(step => step());
                undoSteps.Remove(model);
            }

            if (!skinDefs.Contains(self) || !modifications.TryGetValue(self.nameToken, out SortedDictionary<int, Modification> pieces))
            {
                yield break;
            }

            steps = undoSteps[model] = new List<Action>();
            foreach (KeyValuePair<int, Modification> piece in pieces)
            {
                Attach(model, self, piece.Key, piece.Value, steps);
            }
        }

        private void Attach(GameObject model, SkinDef skinDef, int number, Modification modification, List<Action> steps)
        {
            Transform parentBone = FindByName(model.transform, modification.parentBoneName);
            // The body renderer is the one whose bones hold the piece's parent bone.
            SkinnedMeshRenderer bodyRenderer = model.GetComponentsInChildren<SkinnedMeshRenderer>(true).FirstOrDefault(renderer => parentBone && renderer.bones.Contains(parentBone));
            string problem = !modification.prefab ? "its prefab is not in the bundle"
                : !parentBone ? $"the model has no bone \"{modification.parentBoneName}\""
                : modification.affectsBaseModel && number > (bodyRenderer ? bodyRenderer.bones.Length : 0) ? $"number {number} lies past the end of the bones"
                : null;
            if (problem != null)
            {
                InstanceLogger.LogWarning($"Skipped piece \"{modification.prefabName}\" of \"{skinDef.name}\": {problem}");
                return;
            }

            GameObject instance = UnityEngine.Object.Instantiate(modification.prefab, parentBone);
            instance.name = modification.prefab.name;
            steps.Add(() => UnityEngine.Object.Destroy(instance));
            AddDynamicBone(model, instance, modification.dynamicBoneData, steps);

            if (modification.affectsBaseModel)
            {
                Transform[] pieceBones = instance.GetComponentsInChildren<Transform>(true);
                List<Transform> bones = bodyRenderer.bones.ToList();
                bones.InsertRange(number, pieceBones);
                bodyRenderer.bones = bones.ToArray();
                steps.Add(() =>
                {
                    List<Transform> splicedBones = bodyRenderer.bones.ToList();
                    splicedBones.RemoveRange(number, pieceBones.Length);
                    bodyRenderer.bones = splicedBones.ToArray();
                });
            }
        }

        private static void AddDynamicBone(GameObject model, GameObject instance, DynamicBoneData data, List<Action> steps)
        {
            DynamicBone dynamicBone = instance.AddComponent<DynamicBone>();
            dynamicBone.m_Root = FindByName(instance.transform, data.rootName);
            dynamicBone.m_Damping = data.damping;
            dynamicBone.m_DampingDistrib = data.dampingDistrib;
            dynamicBone.m_Elasticity = data.elasticity;
            dynamicBone.m_ElasticityDistrib = data.elasticityDistrib;
            dynamicBone.m_Stiffness = data.stiffness;
            dynamicBone.m_StiffnessDistrib = data.stiffnessDistrib;
            dynamicBone.m_Inert = data.inert;
            dynamicBone.m_InertDistrib = data.inertDistrib;
            dynamicBone.m_Radius = data.radius;
            dynamicBone.m_RadiusDistrib = data.radiusDistrib;
            dynamicBone.m_EndLength = data.endLength;
            dynamicBone.m_EndOffset = data.endOffset;
            dynamicBone.m_Gravity = data.gravity;
            dynamicBone.m_Force = data.force;
            dynamicBone.m_FreezeAxis = data.freezeAxis;
            dynamicBone.m_Exclusions = data.exclusions.Select(name => FindByName(instance.transform, name)).Where(exclusion => exclusion).ToList();

            // The colliders sit on the model's bones, so they are taken off with the piece.
            foreach (DynamicBoneColliderData colliderData in data.colliders)
            {
                DynamicBoneCollider collider = FindByName(model.transform, colliderData.boneName).gameObject.AddComponent<DynamicBoneCollider>();
                collider.m_Direction = colliderData.direction;
                collider.m_Center = colliderData.center;
                collider.m_Bound = colliderData.bound;
                collider.m_Radius = colliderData.radius;
                collider.m_Height = colliderData.height;
                dynamicBone.m_Colliders.Add(collider);
                steps.Add(() => UnityEngine.Object.Destroy(collider));
            }
        }

        /// <summary>
        /// The first transform of that name at or below root, or null.
        /// </summary>
        private static Transform FindByName(Transform root, string name)
        {
            return root.GetComponentsInChildren<Transform>(true).FirstOrDefault(transform => transform.name == name);
        }
    }
}
