/*
 * Sets up facial blend-shape expressions on "MercMesh" by filling an EventSub's options and
 * attaching handlers to its gameplay events. Blinking and two conditional idles are declared once:
 * an angry face in combat and a sad face at low health. One-shot reactions play through
 * ExpressionController.TryPlayAnimation when the body is hit, dies, fails a shrine, levels up,
 * defeats Mithrix, charges a holdout zone or picks up an item. Across all calls, the third
 * constructor argument groups shapes by region: 0 for eyes, 1 for brows and 2 for mouth. The
 * fourth argument is -2 for combat, -1 for low health, 0 for reactions and 2 for death.
 */
using MwSkinAdditions;
using RoR2;
using UnityEngine;

namespace MioHuntress
{
    public static class Expressions
    {
        public static void Init(EventSub eventSub)
        {
            // This is the only blink entry; its region argument is -1, unlike the 0 to 2 used
            // everywhere else.
            eventSub.options.blinkAnimations = new BlendShapeAnimation[]
            {
                new BlinkBlendShapeAnimation("MercMesh", "LowBlink", -1, 0, 0.1f, 0f, 0.1f)
            };
            // Both idles give an infinite middle timing value, as the death reaction does, while
            // the one-shot reactions give 0.3 or 0.8.
            eventSub.options.conditionalIdleAnimations = new IdleAnimation[]
            {
                // angry face on combat
                new IdleAnimation
                (
                    new BlendShapeAnimation[]
                    {
                        new BlendShapeAnimation("MercMesh", "BrowAngry", 1, -2, 0.3f, float.PositiveInfinity, 0.3f),
                        new BlendShapeAnimation("MercMesh", "MouthFrown", 2, -2, 0.3f, float.PositiveInfinity, 0.3f),
                    },
                    InCombat,
                    true
                ),
                // sad face on low health
                new IdleAnimation
                (
                    new BlendShapeAnimation[]
                    {
                        new BlendShapeAnimation("MercMesh", "EyesDepressed", 0, -1, 0.3f, float.PositiveInfinity, 0.3f, true),
                        new BlendShapeAnimation("MercMesh", "BrowsConcerned", 1, -1, 0.3f, float.PositiveInfinity, 0.3f),
                        new BlendShapeAnimation("MercMesh", "MouthFrown", 2, -1, 0.3f, float.PositiveInfinity, 0.3f)
                    },
                    IsLowHealth,
                    true
                )
            };
            // This flag is set only after both animation arrays above have been assigned.
            eventSub.options.useAnimations = true;

            eventSub.TakeDamage += ExpressionOnHit;
            eventSub.Death += ExpressionOnDeath;
            eventSub.ShrineFailure += ExpressionOnShrineFailure;
            // Level-up, Mithrix defeat and holdout charge all share one handler, so they all show
            // the same smile.
            eventSub.LevelUp += ExpressionOnHoldoutOnLevelOnMithrix;
            eventSub.MithrixDefeat += ExpressionOnHoldoutOnLevelOnMithrix;
            eventSub.HoldoutZoneCharged += ExpressionOnHoldoutOnLevelOnMithrix;
            eventSub.GetItem += ExpressionOnItem;
        }

        private static bool InCombat(ExpressionController expressionController)
        {
            CharacterBody body = expressionController.characterBody;
            // A missing body counts as not in combat.
            return body && !body.outOfCombat;
        }

        // custom condition to check when the body's health is at or below 25%
        private static bool IsLowHealth(ExpressionController expressionController)
        {
            CharacterBody body = expressionController.characterBody;
            // The threshold is inclusive, for example 100 combined health out of 400 gives 0.25,
            // which counts as low.
            return body && body.healthComponent && body.healthComponent.combinedHealthFraction <= 0.25f;
        }

        // animate expression when body takes a hit
        private static void ExpressionOnHit(GameObject body, DamageReport damageReport)
        {
            // A null report ends the handler before any field is read.
            if (damageReport == null) return;

            // only animate if there is a victim body that doesn't have low health (to not overpower idle)
            if
            (
                damageReport.victimBody &&
                damageReport.victimBody.healthComponent &&
                damageReport.victimBody.healthComponent.combinedHealthFraction > 0.25f &&
                body.TryGetComponent(out ExpressionController expressionController)
            )
            {
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "EyesHurt", 0, 0, 0.1f, 0.3f, 0.1f, true)
                );
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "BrowHurt", 1, 0, 0.1f, 0.3f, 0.1f)
                );
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "MouthGrimace", 2, 0, 0.1f, 0.3f, 0.1f)
                );
            }
        }

        private static void ExpressionOnShrineFailure(GameObject body)
        {
            if (body.TryGetComponent(out ExpressionController expressionController))
            {
                // The shrine-failure face sets only eyes and mouth, so no brow shape is requested.
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "EyesGlare", 0, 0, 0.2f, 0.8f, 0.2f, true)
                );
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "MouthPuff", 2, 0, 0.2f, 0.8f, 0.2f)
                );
            }
        }

        private static void ExpressionOnHoldoutOnLevelOnMithrix(GameObject body)
        {
            if (body.TryGetComponent(out ExpressionController expressionController))
            {
                // This smile has no eye shape, whereas ExpressionOnItem also adds HighBlink.
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "BrowHappy", 1, 0, 0.2f, 0.8f, 0.2f)
                );
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "MouthSmile", 2, 0, 0.2f, 0.8f, 0.2f)
                );
            }
        }

        private static void ExpressionOnItem(GameObject body, ItemIndex itemIndex)
        {
            if (body.TryGetComponent(out ExpressionController expressionController))
            {
                // The item index is ignored, so every pickup plays the same face.
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "HighBlink", 0, 0, 0.2f, 0.8f, 0.2f, true)
                );
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "BrowHappy", 1, 0, 0.2f, 0.8f, 0.2f)
                );
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "MouthSmile", 2, 0, 0.2f, 0.8f, 0.2f)
                );
            }
        }

        private static void ExpressionOnDeath(GameObject body)
        {
            if (body.TryGetComponent(out ExpressionController expressionController))
            {
                // The death face reuses BrowsConcerned from the low-health idle, but with the
                // higher fourth argument of 2.
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "EyesDeath", 0, 2, 0.2f, float.PositiveInfinity, 0.2f, true)
                );
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "BrowsConcerned", 1, 2, 0.2f, float.PositiveInfinity, 0.2f)
                );
                expressionController.TryPlayAnimation
                (
                    new BlendShapeAnimation("MercMesh", "MouthDeath", 2, 2, 0.2f, float.PositiveInfinity, 0.2f)
                );
            }
        }
    }
}
