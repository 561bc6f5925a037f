/*
 * Builds the lists of voice-line sound events for one character, bundles them into groups handed
 * to an EventSub's options, and connects that EventSub's game events to handlers that pick a line
 * from the matching list. Init is the only entry point. It creates the shared group array once,
 * then subscribes one handler per event. Each handler looks up a VoiceController on the body
 * passed with the event and does nothing if the body or that component is missing. LowHealthLine
 * and HeavyHealLine first check health values before trying to play.
 */
using MwSkinAdditions;
using RoR2;
using UnityEngine;

namespace TorveVan
{
	public static class VoiceLines
	{
		/// <summary>
		/// The VoiceArray fields are static initializers, so all of them are built, in textual
		/// order, before Init or CreateVoiceGroups first runs. That is why CreateVoiceGroups can
		/// reference them without null checks. This list is played by the BearDamageBlock handler.
		/// </summary>
		public static VoiceArray blockDamage = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Block_1", 2.4f),
			new VoiceInfo("Play_DranoniaMerc_Block_2", 1.9f),
			new VoiceInfo("Play_DranoniaMerc_Block_3", 1.3f),
			new VoiceInfo("Play_DranoniaMerc_Block_4", 1.7f),
			new VoiceInfo("Play_DranoniaMerc_Block_5", 1.5f),
			new VoiceInfo("Play_DranoniaMerc_Block_6", 1.6f)
		});
		/// <summary>
		/// Shares the TakeDamage event with lowHealth. LowHealthLine is subscribed before this
		/// list's handler, and multicast delegates run in subscription order, so one hit first
		/// tries the low-health list and then this one.
		/// </summary>
		public static VoiceArray damage = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Damage_1", 1f),
			new VoiceInfo("Play_DranoniaMerc_Damage_2", 1f),
			new VoiceInfo("Play_DranoniaMerc_Damage_3", 0.7f),
			new VoiceInfo("Play_DranoniaMerc_Damage_4", 0.9f)
		});
		/// <summary>
		/// Death and heal are the only lists played through TryPlayRandomSoundServer rather than
		/// the Unique variant. Death is alone in its group.
		/// </summary>
		public static VoiceArray death = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Death_1", 4.5f),
			new VoiceInfo("Play_DranoniaMerc_Death_2", 1.5f),
			new VoiceInfo("Play_DranoniaMerc_Death_3", 2f),
			new VoiceInfo("Play_DranoniaMerc_Death_4", 2.2f),
			new VoiceInfo("Play_DranoniaMerc_Death_5", 1.5f)
		});
		public static VoiceArray defeatBossGroup = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Defeat_Boss_Group_1", 1.7f),
			new VoiceInfo("Play_DranoniaMerc_Defeat_Boss_Group_2", 1.6f),
			new VoiceInfo("Play_DranoniaMerc_Defeat_Boss_Group_3", 2.2f),
			new VoiceInfo("Play_DranoniaMerc_Defeat_Boss_Group_4", 2.3f),
			new VoiceInfo("Play_DranoniaMerc_Defeat_Boss_Group_5", 1.3f)
		});
		/// <summary>
		/// The GetItem handler ignores the ItemIndex it receives, so every item pickup draws from
		/// this same list.
		/// </summary>
		public static VoiceArray getItem = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Get_Item_1", 0.7f),
			new VoiceInfo("Play_DranoniaMerc_Get_Item_2", 0.5f),
			new VoiceInfo("Play_DranoniaMerc_Get_Item_3", 0.7f),
			new VoiceInfo("Play_DranoniaMerc_Get_Item_4", 1.8f),
			new VoiceInfo("Play_DranoniaMerc_Get_Item_5", 3.1f),
			new VoiceInfo("Play_DranoniaMerc_Get_Item_6", 1.6f),
			new VoiceInfo("Play_DranoniaMerc_Get_Item_7", 2.4f),
			new VoiceInfo("Play_DranoniaMerc_Get_Item_8", 1.7f),
			new VoiceInfo("Play_DranoniaMerc_Get_Item_9", 2.2f),
			new VoiceInfo("Play_DranoniaMerc_Get_Item_10", 1.5f)
		});
		/// <summary>
		/// Chosen only by HeavyHealLine, after its health checks pass.
		/// </summary>
		public static VoiceArray heal = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Heal_1", 2.5f),
			new VoiceInfo("Play_DranoniaMerc_Heal_2", 1.5f),
			new VoiceInfo("Play_DranoniaMerc_Heal_3", 1.3f)
		});
		public static VoiceArray leavePod = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Leave_Pod_1", 1.8f),
			new VoiceInfo("Play_DranoniaMerc_Leave_Pod_2", 1.3f),
			new VoiceInfo("Play_DranoniaMerc_Leave_Pod_3", 1.1f)
		});
		public static VoiceArray levelUp = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Level_Up_1", 2.2f),
			new VoiceInfo("Play_DranoniaMerc_Level_Up_2", 1.5f),
			new VoiceInfo("Play_DranoniaMerc_Level_Up_3", 1.3f),
			new VoiceInfo("Play_DranoniaMerc_Level_Up_4", 2.3f),
			new VoiceInfo("Play_DranoniaMerc_Level_Up_5", 1.7f),
			new VoiceInfo("Play_DranoniaMerc_Level_Up_6", 2f)
		});
		/// <summary>
		/// Chosen by LowHealthLine only when the victim's combined health fraction is at or below
		/// 0.25.
		/// </summary>
		public static VoiceArray lowHealth = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Low_Health_1", 2.5f),
			new VoiceInfo("Play_DranoniaMerc_Low_Health_2", 2.1f),
			new VoiceInfo("Play_DranoniaMerc_Low_Health_3", 2.7f),
			new VoiceInfo("Play_DranoniaMerc_Low_Health_4", 1.7f),
			new VoiceInfo("Play_DranoniaMerc_Low_Health_5", 1.8f)
		});
		public static VoiceArray mithrixDefeat = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Mithrix_Defeat_1", 1.9f),
			new VoiceInfo("Play_DranoniaMerc_Mithrix_Defeat_2", 2.4f)
		});
		/// <summary>
		/// Wired to UseSecondary with a third argument of 0.15, the lowest value passed in Init,
		/// which it shares with mithrixDefeat.
		/// </summary>
		public static VoiceArray secondary = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Secondary_1", 0.4f),
			new VoiceInfo("Play_DranoniaMerc_Secondary_2", 0.3f),
			new VoiceInfo("Play_DranoniaMerc_Secondary_3", 0.3f),
			new VoiceInfo("Play_DranoniaMerc_Secondary_4", 0.3f),
			new VoiceInfo("Play_DranoniaMerc_Secondary_5", 0.3f),
			new VoiceInfo("Play_DranoniaMerc_Secondary_6", 0.3f)
		});
		/// <summary>
		/// Shares one VoiceGroup with shrineSuccess, so both shrine outcomes are bundled in a
		/// single group entry.
		/// </summary>
		public static VoiceArray shrineFailure = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Shrine_Failure_1", 3f),
			new VoiceInfo("Play_DranoniaMerc_Shrine_Failure_2", 0.8f),
			new VoiceInfo("Play_DranoniaMerc_Shrine_Failure_3", 1.2f)
		});
		public static VoiceArray shrineSuccess = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Shrine_Success_1", 1.3f),
			new VoiceInfo("Play_DranoniaMerc_Shrine_Success_2", 1.3f),
			new VoiceInfo("Play_DranoniaMerc_Shrine_Success_3", 1.5f)
		});
		public static VoiceArray special = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Special_1", 1.3f),
			new VoiceInfo("Play_DranoniaMerc_Special_2", 1.4f),
			new VoiceInfo("Play_DranoniaMerc_Special_3", 1f),
			new VoiceInfo("Play_DranoniaMerc_Special_4", 1.4f),
			new VoiceInfo("Play_DranoniaMerc_Special_5", 0.9f),
			new VoiceInfo("Play_DranoniaMerc_Special_6", 1.3f)
		});
		/// <summary>
		/// endTP and startTP are wired to TeleporterEnd and TeleporterStart, and they are grouped
		/// with the boss-group and Mithrix lists.
		/// </summary>
		public static VoiceArray endTP = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_TP_End_1", 1.7f),
			new VoiceInfo("Play_DranoniaMerc_TP_End_2", 3.3f),
			new VoiceInfo("Play_DranoniaMerc_TP_End_3", 2.6f),
			new VoiceInfo("Play_DranoniaMerc_TP_End_4", 1.2f),
			new VoiceInfo("Play_DranoniaMerc_TP_End_5", 1.7f),
			new VoiceInfo("Play_DranoniaMerc_TP_End_6", 2.1f),
			new VoiceInfo("Play_DranoniaMerc_TP_End_7", 1.7f),
			new VoiceInfo("Play_DranoniaMerc_TP_End_8", 1f),
			new VoiceInfo("Play_DranoniaMerc_TP_End_9", 2.1f),
			new VoiceInfo("Play_DranoniaMerc_TP_End_10", 2.8f)
		});
		public static VoiceArray startTP = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_TP_Start_1", 2.4f),
			new VoiceInfo("Play_DranoniaMerc_TP_Start_2", 3.5f),
			new VoiceInfo("Play_DranoniaMerc_TP_Start_3", 1.4f),
			new VoiceInfo("Play_DranoniaMerc_TP_Start_4", 2.2f),
			new VoiceInfo("Play_DranoniaMerc_TP_Start_5", 1.9f),
			new VoiceInfo("Play_DranoniaMerc_TP_Start_6", 1.7f),
			new VoiceInfo("Play_DranoniaMerc_TP_Start_7", 2.2f),
			new VoiceInfo("Play_DranoniaMerc_TP_Start_8", 1.7f),
			new VoiceInfo("Play_DranoniaMerc_TP_Start_9", 2f),
			new VoiceInfo("Play_DranoniaMerc_TP_Start_10", 1.4f)
		});
		public static VoiceArray utility = new VoiceArray(new VoiceInfo[]
		{
			new VoiceInfo("Play_DranoniaMerc_Utility_1", 0.7f),
			new VoiceInfo("Play_DranoniaMerc_Utility_2", 1.3f),
			new VoiceInfo("Play_DranoniaMerc_Utility_3", 1.3f),
			new VoiceInfo("Play_DranoniaMerc_Utility_4", 0.8f),
			new VoiceInfo("Play_DranoniaMerc_Utility_5", 1.3f),
			new VoiceInfo("Play_DranoniaMerc_Utility_6", 1.4f)
		});
		/// <summary>
		/// Stays null until the first Init call. After that it is shared by reference with every
		/// EventSub passed to Init.
		/// </summary>
		private static VoiceGroup[] voiceGroups;
		/// <summary>
		/// Each call subscribes a fresh set of handlers, so calling Init twice with the same
		/// EventSub adds every handler twice. The third argument in the play calls varies by event,
		/// from 0.15 for secondary and Mithrix-defeat lines up to 1 for death, shrine, pod and
		/// teleporter events.
		/// </summary>
		public static void Init(EventSub eventSub)
		{
			// The groups are built only on the first call, so later EventSubs receive the very
			// same array instance.
			if (voiceGroups == null)
			{
				CreateVoiceGroups();
			}
			eventSub.options.voiceGroups = voiceGroups;
			eventSub.TakeDamage += LowHealthLine;
			eventSub.Heal += HeavyHealLine;
			// Uses a pattern match instead of ?. chaining, with the same effect: nothing plays
			// when body is null or has no VoiceController.
			eventSub.TakeDamage += delegate (GameObject body, DamageReport damageReport)
			{
				if (body?.GetComponent<VoiceController>() is VoiceController voiceController)
				{
					voiceController.TryPlayRandomUniqueSoundServer(damage, body, 0.4f);
				}
			};
			eventSub.Death += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomSoundServer(death, body, 1f);
			};
			eventSub.DefeatBossGroup += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(defeatBossGroup, body, 1f);
			};
			eventSub.TeleporterStart += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(startTP, body, 1f);
			};
			eventSub.TeleporterEnd += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(endTP, body, 1f);
			};
			eventSub.LeavePod += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(leavePod, body, 1f);
			};
			eventSub.GetItem += delegate (GameObject body, ItemIndex itemIndex)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(getItem, body, 0.75f);
			};
			eventSub.ShrineSuccess += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(shrineSuccess, body, 1f);
			};
			eventSub.ShrineFailure += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(shrineFailure, body, 1f);
			};
			eventSub.LevelUp += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(levelUp, body, 0.25f);
			};
			eventSub.BearDamageBlock += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(blockDamage, body, 0.6f);
			};
			eventSub.UseSpecial += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(special, body, 0.25f);
			};
			eventSub.UseSecondary += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(secondary, body, 0.15f);
			};
			eventSub.UseUtility += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(utility, body, 0.25f);
			};
			eventSub.MithrixDefeat += delegate (GameObject body)
			{
				body?.GetComponent<VoiceController>()?.TryPlayRandomUniqueSoundServer(mithrixDefeat, body, 0.15f);
			};
		}
		/// <summary>
		/// Reads health from damageReport.victimBody, not from body. The short-circuiting
		/// &amp;&amp; stops before the fraction is read if the report, victim body or health
		/// component is missing. For example, a fraction of 0.2 passes the check and 0.3 does not.
		/// </summary>
		private static void LowHealthLine(GameObject body, DamageReport damageReport)
		{
			if (damageReport != null && damageReport.victimBody && damageReport.victimBody.healthComponent && damageReport.victimBody.healthComponent.combinedHealthFraction <= 0.25f && body.TryGetComponent<VoiceController>(out VoiceController voiceController))
			{
				voiceController.TryPlayRandomUniqueSoundServer(lowHealth, body, 0.8f);
			}
		}
		/// <summary>
		/// Plays only for a heal worth at least half of full combined health, and only while
		/// combined health is still under half. For example, with full combined health 400, a heal
		/// of 250 at combinedHealth 150 gives 250 &gt;= 200 and 150 &lt; 200, so a line plays. A
		/// heal of 150 would not. Both VoiceController and HealthComponent must be on body itself.
		/// </summary>
		private static void HeavyHealLine(GameObject body, float amount)
		{
			if (body.TryGetComponent<VoiceController>(out VoiceController voiceController) && body.TryGetComponent<HealthComponent>(out HealthComponent healthComponent) && amount >= 0.5f * healthComponent.fullCombinedHealth && healthComponent.combinedHealth < 0.5f * healthComponent.fullCombinedHealth)
			{
				voiceController.TryPlayRandomSoundServer(heal, body, 1f);
			}
		}
		/// <summary>
		/// Puts each of the seventeen VoiceArray fields into exactly one of seven groups. The two
		/// floats after each array list differ per group, from 0.5 and 0.5 for leavePod up to 15
		/// and 60 for getItem. Combat-related lists, including heal and lowHealth, share one group.
		/// The teleporter, boss-group and Mithrix lists share another.
		/// </summary>
		private static void CreateVoiceGroups()
		{
			voiceGroups = new VoiceGroup[]
			{
				new VoiceGroup(new VoiceArray[]
				{
					leavePod
				}, 0.5f, 0.5f),
				new VoiceGroup(new VoiceArray[]
				{
					death
				}, 5f, 5f),
				new VoiceGroup(new VoiceArray[]
				{
					getItem
				}, 15f, 60f),
				new VoiceGroup(new VoiceArray[]
				{
					shrineSuccess,
					shrineFailure
				}, 10f, 20f),
				new VoiceGroup(new VoiceArray[]
				{
					levelUp
				}, 10f, 30f),
				new VoiceGroup(new VoiceArray[]
				{
					damage,
					secondary,
					special,
					blockDamage,
					heal,
					lowHealth,
					utility
				}, 2.5f, 14f),
				new VoiceGroup(new VoiceArray[]
				{
					startTP,
					defeatBossGroup,
					endTP,
					mithrixDefeat
				}, 5f, 10f)
			};
		}
	}
}
