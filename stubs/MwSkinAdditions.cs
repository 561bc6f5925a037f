// Stand-in for MwSkinAdditions, the skin library that gives outfits voice lines, expressions, bone
// tweaks, icons and events. Written from the plug-in's calls: it learns of applied skins through a
// hook on ModelSkinController.ApplySkin, and of game events from the host, which reports them
// through SkinEvents as the real library learns them through its own hooks on the game.
using MonoMod.RuntimeDetour;
using RoR2;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MwSkinAdditions
{
    public class VoiceInfo(string eventName, float length)
    {
        public string eventName { get; } = eventName;
        public float length { get; } = length;
    }

    public class VoiceArray(VoiceInfo[] voiceInfos)
    {
        public VoiceInfo[] voiceInfos { get; } = voiceInfos;
    }

    /// <summary>Arrays that share one cooldown: the line's length plus a random time between the
    /// two numbers.</summary>
    public class VoiceGroup(VoiceArray[] voiceArrays, float minCooldown, float maxCooldown)
    {
        public VoiceArray[] voiceArrays { get; } = voiceArrays;
        public float minCooldown { get; } = minCooldown;
        public float maxCooldown { get; } = maxCooldown;
    }

    public class BoneTransformation(string bonePath, Vector3 scale, Vector3 positionShift, string secondBonePath)
    {
        public string bonePath { get; } = bonePath;
        public Vector3 scale { get; } = scale;
        public Vector3 positionShift { get; } = positionShift;
        public string secondBonePath { get; } = secondBonePath;
    }

    /// <summary>A blend shape played on a layer; a higher priority wins the layer. It ends after
    /// fade-in, duration and fade-out. While one with preventsBlink plays, no blink comes.</summary>
    public class BlendShapeAnimation(string rendererName, string blendShapeName, int layer, int priority, float fadeIn, float duration, float fadeOut, bool preventsBlink = false)
    {
        public string rendererName { get; } = rendererName;
        public string blendShapeName { get; } = blendShapeName;
        public int layer { get; } = layer;
        public int priority { get; } = priority;
        public float length { get; } = fadeIn + duration + fadeOut;
        public bool preventsBlink { get; } = preventsBlink;
    }

    public class BlinkBlendShapeAnimation(string rendererName, string blendShapeName, int layer, int priority, float fadeIn, float duration, float fadeOut)
        : BlendShapeAnimation(rendererName, blendShapeName, layer, priority, fadeIn, duration, fadeOut);

    /// <summary>Faces that fill their layers while the condition holds.</summary>
    public class IdleAnimation
    {
        /// <summary>The last argument is for the library's own use and does nothing here.</summary>
        public IdleAnimation(BlendShapeAnimation[] animations, Func<ExpressionController, bool> condition, bool continuous)
        {
            this.animations = animations;
            this.condition = condition;
            priority = animations.Max(animation => animation.priority);
        }

        public BlendShapeAnimation[] animations { get; }
        public Func<ExpressionController, bool> condition { get; }
        public int priority { get; }
    }

    public class EventSubOptions
    {
        public Texture[] customIcons;
        public BoneTransformation[] boneTransformations = Array.Empty<BoneTransformation>();
        public VoiceGroup[] voiceGroups = Array.Empty<VoiceGroup>();
        public BlendShapeAnimation[] blinkAnimations = Array.Empty<BlendShapeAnimation>();
        public IdleAnimation[] conditionalIdleAnimations = Array.Empty<IdleAnimation>();
        public bool useAnimations;
    }

    /// <summary>A set of outfits with what they bring. Events reach it for bodies whose current
    /// skin is one of its skinDefs.</summary>
    public class EventSub
    {
        /// <summary>Raised with the body (the model in the lobby) when it gets a different skin.</summary>
        public static Action<GameObject> DifferentSkinAppliedGlobal;

        public EventSubOptions options = new EventSubOptions();
        public SkinDef[] skinDefs = Array.Empty<SkinDef>();

        public Action<GameObject> SkinAppliedLobby, SkinAppliedRun;
        public Action<GameObject> Death, DefeatBossGroup, TeleporterStart, TeleporterEnd, LeavePod, ShrineSuccess, ShrineFailure;
        public Action<GameObject> LevelUp, BearDamageBlock, UseSpecial, UseSecondary, UseUtility, MithrixDefeat, HoldoutZoneCharged;
        public Action<GameObject, DamageReport> TakeDamage;
        public Action<GameObject, float> Heal;
        public Action<GameObject, ItemIndex> GetItem;

        public void Init() => SkinEvents.Add(this);
    }

    public static class SkinEvents
    {
        private static readonly List<EventSub> eventSubs = new List<EventSub>();
        /// <summary>Per body, the bones a sub changed, as they were, with the second bone each names.</summary>
        private static readonly Dictionary<GameObject, List<(Transform bone, Vector3 scale, Vector3 position, Transform secondBone)>> changedBones = new Dictionary<GameObject, List<(Transform, Vector3, Vector3, Transform)>>();

        internal static void Add(EventSub eventSub)
        {
            if (eventSubs.Count == 0)
            {
                new Hook(typeof(ModelSkinController).GetMethod(nameof(ModelSkinController.ApplySkin)), new Action<Action<ModelSkinController, int>, ModelSkinController, int>(ApplySkin)).Apply();
            }
            if (!eventSubs.Contains(eventSub)) eventSubs.Add(eventSub);
        }

        public static GameObject GetModelFromEventBody(GameObject body) => body.GetComponent<ModelLocator>()?.modelTransform.gameObject;

        /// <summary>The icon the loadout shows for a skin: its sub's custom icon, else its own.</summary>
        public static UnityEngine.Object GetSkinIcon(SkinDef skinDef)
        {
            foreach (EventSub eventSub in eventSubs)
            {
                int index = Array.IndexOf(eventSub.skinDefs, skinDef);
                if (index >= 0 && index < eventSub.options.customIcons?.Length) return eventSub.options.customIcons[index];
            }
            return skinDef.icon;
        }

        private static void ApplySkin(Action<ModelSkinController, int> orig, ModelSkinController self, int skinIndex)
        {
            int previousIndex = self.currentSkinIndex;
            orig(self, skinIndex);
            if (previousIndex == skinIndex) return;
            GameObject model = self.gameObject;
            CharacterBody characterBody = self.GetComponentInParent<CharacterBody>();
            GameObject body = characterBody ? characterBody.gameObject : model;
            SkinDef skinDef = self.skins[skinIndex];

            EventSub.DifferentSkinAppliedGlobal?.Invoke(body);
            if (changedBones.TryGetValue(body, out var bones)) bones.ForEach(bone => (bone.bone.localScale, bone.bone.localPosition) = (bone.scale, bone.position));
            changedBones.Remove(body);
            UnityEngine.Object.Destroy(body.GetComponent<VoiceController>());
            UnityEngine.Object.Destroy(body.GetComponent<ExpressionController>());

            EventSub eventSub = eventSubs.FirstOrDefault(sub => sub.skinDefs.Contains(skinDef));
            if (eventSub == null) return;
            List<(Transform, Vector3, Vector3, Transform)> changed = changedBones[body] = new List<(Transform, Vector3, Vector3, Transform)>();
            foreach (BoneTransformation boneTransformation in eventSub.options.boneTransformations)
            {
                Transform bone = model.transform.Find(boneTransformation.bonePath);
                if (!bone) continue;
                changed.Add((bone, bone.localScale, bone.localPosition, boneTransformation.secondBonePath == null ? null : model.transform.Find(boneTransformation.secondBonePath)));
                bone.localScale = boneTransformation.scale;
                bone.localPosition += boneTransformation.positionShift;
            }

            if (!characterBody)
            {
                eventSub.SkinAppliedLobby?.Invoke(model);
                return;
            }
            body.AddComponent<VoiceController>().voiceGroups = eventSub.options.voiceGroups;
            if (eventSub.options.useAnimations)
            {
                ExpressionController expressionController = body.AddComponent<ExpressionController>();
                expressionController.characterBody = characterBody;
                expressionController.blinkAnimations = eventSub.options.blinkAnimations;
                expressionController.conditionalIdleAnimations = eventSub.options.conditionalIdleAnimations;
            }
            eventSub.SkinAppliedRun?.Invoke(body);
        }

        private static void Raise(GameObject body, Action<EventSub> raise)
        {
            ModelSkinController controller = (GetModelFromEventBody(body) ?? body).GetComponent<ModelSkinController>();
            if (!controller || controller.currentSkinIndex < 0) return;
            SkinDef skinDef = controller.skins[controller.currentSkinIndex];
            foreach (EventSub eventSub in eventSubs.Where(sub => sub.skinDefs.Contains(skinDef)).ToArray()) raise(eventSub);
        }

        public static void TakeDamage(GameObject body, DamageReport damageReport) => Raise(body, sub => sub.TakeDamage?.Invoke(body, damageReport));
        public static void Heal(GameObject body, float amount) => Raise(body, sub => sub.Heal?.Invoke(body, amount));
        public static void GetItem(GameObject body, ItemIndex itemIndex) => Raise(body, sub => sub.GetItem?.Invoke(body, itemIndex));
        public static void Death(GameObject body) => Raise(body, sub => sub.Death?.Invoke(body));
        public static void DefeatBossGroup(GameObject body) => Raise(body, sub => sub.DefeatBossGroup?.Invoke(body));
        public static void TeleporterStart(GameObject body) => Raise(body, sub => sub.TeleporterStart?.Invoke(body));
        public static void TeleporterEnd(GameObject body) => Raise(body, sub => sub.TeleporterEnd?.Invoke(body));
        public static void LeavePod(GameObject body) => Raise(body, sub => sub.LeavePod?.Invoke(body));
        public static void ShrineSuccess(GameObject body) => Raise(body, sub => sub.ShrineSuccess?.Invoke(body));
        public static void ShrineFailure(GameObject body) => Raise(body, sub => sub.ShrineFailure?.Invoke(body));
        public static void LevelUp(GameObject body) => Raise(body, sub => sub.LevelUp?.Invoke(body));
        public static void BearDamageBlock(GameObject body) => Raise(body, sub => sub.BearDamageBlock?.Invoke(body));
        public static void UseSpecial(GameObject body) => Raise(body, sub => sub.UseSpecial?.Invoke(body));
        public static void UseSecondary(GameObject body) => Raise(body, sub => sub.UseSecondary?.Invoke(body));
        public static void UseUtility(GameObject body) => Raise(body, sub => sub.UseUtility?.Invoke(body));
        public static void MithrixDefeat(GameObject body) => Raise(body, sub => sub.MithrixDefeat?.Invoke(body));
        public static void HoldoutZoneCharged(GameObject body) => Raise(body, sub => sub.HoldoutZoneCharged?.Invoke(body));
    }

    /// <summary>Plays a body's voice lines through Wwise, minding each VoiceGroup's cooldown.</summary>
    public class VoiceController : MonoBehaviour
    {
        public VoiceGroup[] voiceGroups = Array.Empty<VoiceGroup>();
        private readonly Dictionary<VoiceGroup, float> cooldownEnds = new Dictionary<VoiceGroup, float>();
        private readonly Dictionary<VoiceArray, int> lastPlayed = new Dictionary<VoiceArray, int>();

        /// <summary>With that chance, plays a line of the array other than the last one it played.</summary>
        public void TryPlayRandomUniqueSoundServer(VoiceArray voiceArray, GameObject body, float chance) => TryPlay(voiceArray, body, chance, true);

        public void TryPlayRandomSoundServer(VoiceArray voiceArray, GameObject body, float chance) => TryPlay(voiceArray, body, chance, false);

        private void TryPlay(VoiceArray voiceArray, GameObject body, float chance, bool unique)
        {
            VoiceGroup voiceGroup = voiceGroups.FirstOrDefault(group => group.voiceArrays.Contains(voiceArray));
            if (voiceGroup != null && cooldownEnds.TryGetValue(voiceGroup, out float cooldownEnd) && Time.time < cooldownEnd) return;
            if (UnityEngine.Random.value >= chance) return;

            int count = voiceArray.voiceInfos.Length;
            bool skipLast = unique && count > 1 && lastPlayed.ContainsKey(voiceArray);
            int index = UnityEngine.Random.Range(0, skipLast ? count - 1 : count);
            if (skipLast && index >= lastPlayed[voiceArray]) index++;
            lastPlayed[voiceArray] = index;

            VoiceInfo voiceInfo = voiceArray.voiceInfos[index];
            AkSoundEngine.PostEvent(voiceInfo.eventName, body);
            if (voiceGroup != null) cooldownEnds[voiceGroup] = Time.time + voiceInfo.length + UnityEngine.Random.Range(voiceGroup.minCooldown, voiceGroup.maxCooldown);
        }
    }

    /// <summary>Plays a body's faces on layers, with idle faces and blinks on each frame.</summary>
    public class ExpressionController : MonoBehaviour
    {
        public CharacterBody characterBody;
        public BlendShapeAnimation[] blinkAnimations = Array.Empty<BlendShapeAnimation>();
        public IdleAnimation[] conditionalIdleAnimations = Array.Empty<IdleAnimation>();
        private readonly Dictionary<int, (BlendShapeAnimation animation, float start)> playing = new Dictionary<int, (BlendShapeAnimation, float)>();
        private float nextBlink;

        /// <summary>What plays on the layer now, or null.</summary>
        public BlendShapeAnimation GetPlayingAnimation(int layer) => playing.TryGetValue(layer, out var current) ? current.animation : null;

        /// <summary>Plays the animation on its layer unless something of higher priority plays there.</summary>
        public void TryPlayAnimation(BlendShapeAnimation animation)
        {
            if (playing.TryGetValue(animation.layer, out var current) && current.animation.priority > animation.priority) return;
            playing[animation.layer] = (animation, Time.time);
        }

        private void Update()
        {
            foreach (var layer in playing.Where(pair => Time.time >= pair.Value.start + pair.Value.animation.length).ToArray()) playing.Remove(layer.Key);

            IdleAnimation idle = conditionalIdleAnimations.Where(candidate => candidate.condition(this)).OrderByDescending(candidate => candidate.priority).FirstOrDefault();
            foreach (var layer in playing.Where(pair => conditionalIdleAnimations.Any(other => other != idle && other.animations.Contains(pair.Value.animation))).ToArray())
            {
                playing.Remove(layer.Key);
            }
            foreach (BlendShapeAnimation animation in idle?.animations ?? Array.Empty<BlendShapeAnimation>())
            {
                if (!playing.ContainsKey(animation.layer)) playing[animation.layer] = (animation, Time.time);
            }

            if (Time.time < nextBlink) return;
            nextBlink = Time.time + UnityEngine.Random.Range(2f, 6f);
            if (!playing.Values.Any(current => current.animation.preventsBlink)) Array.ForEach(blinkAnimations, TryPlayAnimation);
        }
    }
}
