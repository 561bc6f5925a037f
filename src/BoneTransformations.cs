/*
 * Assigns a fixed bone transformation table to the options of a given EventSub, with one Init for
 * each of two skins, Driver and Blade. Each table has three entries: a bone path under
 * MercArmature, a scale vector, an offset vector and an optional second path. The two clavicle
 * entries pass null as that path, and the sword entry passes the left hand path. Assigning the
 * array replaces whatever table the options held before.
 */
using MwSkinAdditions;
using TorveVan;
using UnityEngine;

namespace TorveVan
{
    namespace Driver
    {
        public static class BoneTransformations
        {
            public static void Init(EventSub eventSub)
            {
                eventSub.options.boneTransformations = new BoneTransformation[]
                {
                    new BoneTransformation("MercArmature/ROOT/base/stomach/chest/clavicle.l", Vector3.one * 0.806f, Vector3.zero, null),
                    new BoneTransformation("MercArmature/ROOT/base/stomach/chest/clavicle.r", Vector3.one * 0.806f, Vector3.zero, null),
                    new BoneTransformation("MercArmature/ROOT/base/stomach/chest/SwingCenter/SwordBase", Vector3.one * 0.806f, Vector3.zero, "MercArmature/ROOT/base/stomach/chest/clavicle.l/upper_arm.l/lower_arm.l/hand.l"),
                };
            }
        }
    }

    namespace Blade
    {
        public static class BoneTransformations
        {
            public static void Init(EventSub eventSub)
            {
                // Same bones as the Driver table, but the clavicles scale by 0.84 instead of 0.806
                // and move down on Y, the left by 0.04 and the right by 0.02. The sword entry
                // matches the Driver table exactly.
                eventSub.options.boneTransformations = new BoneTransformation[]
                {
                    new BoneTransformation("MercArmature/ROOT/base/stomach/chest/clavicle.l", Vector3.one * 0.84f, new Vector3(0.0f, -0.04f, 0.0f), null),
                    new BoneTransformation("MercArmature/ROOT/base/stomach/chest/clavicle.r", Vector3.one * 0.84f, new Vector3(0.0f, -0.02f, 0.0f), null),
                    new BoneTransformation("MercArmature/ROOT/base/stomach/chest/SwingCenter/SwordBase", Vector3.one * 0.806f, Vector3.zero, "MercArmature/ROOT/base/stomach/chest/clavicle.l/upper_arm.l/lower_arm.l/hand.l"),
                };
            }
        }
    }
}
