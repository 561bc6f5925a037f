/*
 * Holds, as plain records, the settings needed to build a DynamicBone piece and its colliders; a
 * DynamicBoneData carries a list of DynamicBoneColliderData. Each constructor parameter is stored
 * unchanged in a public readonly field of the same name, with no checks, so null curves or lists
 * are kept as given.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DynamicSkins
{
    /// <summary>
    /// A DynamicBone's settings, in the order of DynamicBone's own fields. rootName and the
    /// exclusions name transforms inside the piece.
    /// </summary>
    public class DynamicBoneData(string rootName, float damping, AnimationCurve dampingDistrib, float elasticity, AnimationCurve elasticityDistrib, float stiffness, AnimationCurve stiffnessDistrib, float inert, AnimationCurve inertDistrib, float radius, AnimationCurve radiusDistrib, float endLength, Vector3 endOffset, Vector3 gravity, Vector3 force, List<DynamicBoneColliderData> colliders, List<string> exclusions, DynamicBone.FreezeAxis freezeAxis)
    {
        public readonly string rootName = rootName;
        public readonly float damping = damping;
        public readonly AnimationCurve dampingDistrib = dampingDistrib;
        public readonly float elasticity = elasticity;
        public readonly AnimationCurve elasticityDistrib = elasticityDistrib;
        public readonly float stiffness = stiffness;
        public readonly AnimationCurve stiffnessDistrib = stiffnessDistrib;
        public readonly float inert = inert;
        public readonly AnimationCurve inertDistrib = inertDistrib;
        public readonly float radius = radius;
        public readonly AnimationCurve radiusDistrib = radiusDistrib;
        public readonly float endLength = endLength;
        /// <summary>
        /// Vector3 is a struct, so these three fields hold their own copies of the values passed
        /// in.
        /// </summary>
        public readonly Vector3 endOffset = endOffset;
        public readonly Vector3 gravity = gravity;
        public readonly Vector3 force = force;
        /// <summary>
        /// readonly fixes only the reference: the list passed in is stored as is, so later changes
        /// to it by the caller or any reader show through here.
        /// </summary>
        public readonly List<DynamicBoneColliderData> colliders = colliders;
        /// <summary>
        /// Both an empty list and null are accepted, and nothing in this class tells them apart.
        /// </summary>
        public readonly List<string> exclusions = exclusions;
        public readonly DynamicBone.FreezeAxis freezeAxis = freezeAxis;
    }

    /// <summary>
    /// A DynamicBoneCollider's settings, in the order of its own fields. boneName names the model
    /// bone that carries the collider.
    /// </summary>
    public class DynamicBoneColliderData(string boneName, DynamicBoneCollider.Direction direction, Vector3 center, DynamicBoneCollider.Bound bound, float radius, float height)
    {
        public readonly string boneName = boneName;
        public readonly DynamicBoneCollider.Direction direction = direction;
        public readonly Vector3 center = center;
        public readonly DynamicBoneCollider.Bound bound = bound;
        public readonly float radius = radius;
        public readonly float height = height;
    }
}
