/*
 * Creates the Modification objects for seven outfits that all target MercBody and stores each one
 * in its own member of the nested DynamicSkinExtension. Each call passes, in order, a prefab name,
 * the bone for the piece, the body name, the outfit's skin token, a number, true and the asset
 * bundle. The outfits form two families. Driver, CandyStripe and Blood Witch share one list of
 * pieces. Blade, Devoted Marigold, Loyal Bellflower and Sincere Primrose share another. The method
 * only assigns members: it adds nothing to a skin, reads no state other than the bundle, and
 * returns nothing.
 */
using BepInEx;
using EntityStates.Merc;
using DynamicSkins;

namespace TorveVan
{
    public partial class TorveVanPlugin : BaseUnityPlugin
    {
        public partial class DynamicSkinExtension
        {
            /// <summary>
            /// Builds every extra piece for all seven outfits, 108 in total. The first three
            /// outfits get 16 pieces each and the last four get 15 each (3 × 16 + 4 × 15 = 108).
            /// Each line only assigns a member, so running this again replaces every earlier
            /// Modification object with a new one. Every piece names "MercBody" as the body and
            /// reads TorveVanPlugin.assetBundle at call time, so this must run after the bundle
            /// is loaded.
            /// </summary>
            private void InitializeModifications()
            {
                //Driver

                DranoniaDriverPouchModification = new Modification("Pouch.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 116, true, TorveVanPlugin.assetBundle);
                // The three knives all hang from the left thigh bone and differ only in prefab
                // name and number (109, 110, 111). Bone names are passed as plain strings, so case
                // and the ".l"/".r" suffix must stay exactly as the rig spells them.
                DranoniaDriverKnife1Modification = new Modification("Knife1.prefab", "thigh.l", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 109, true, TorveVanPlugin.assetBundle);
                // Knife2 sits between Knife1 and Knife3 in both name and number, and the three
                // knives are the only pieces on thigh.l in any outfit.
                DranoniaDriverKnife2Modification = new Modification("Knife2.prefab", "thigh.l", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 110, true, TorveVanPlugin.assetBundle);
                // Knife3 takes 111, the highest of the three; the only higher value in this family
                // is the pouch's 116 on pelvis.
                DranoniaDriverKnife3Modification = new Modification("Knife3.prefab", "thigh.l", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 111, true, TorveVanPlugin.assetBundle);
                // Four pieces share the chest bone here. The pieces of this family are spread over
                // pelvis, left thigh, chest and head only.
                DranoniaDriverCapeLModification = new Modification("CapeL.prefab", "chest", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 88, true, TorveVanPlugin.assetBundle);
                // CapeR takes 95, seven above CapeL's 88, which is the same seven-step gap as from
                // CapeR to ChestJewelry (95 to 102).
                DranoniaDriverCapeRModification = new Modification("CapeR.prefab", "chest", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 95, true, TorveVanPlugin.assetBundle);
                // ChestJewelry at 102 and HoodBack at 103 are the only consecutive pair on the
                // chest bone; the second family also passes 102, for RibbonFront on stomach.
                DranoniaDriverChestJewelryModification = new Modification("ChestJewelry.prefab", "chest", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 102, true, TorveVanPlugin.assetBundle);
                // After this line the family has placed 8 of its 16 pieces: 1 on pelvis, 3 on
                // thigh.l and 4 on chest. The other 8 all go on head.
                DranoniaDriverHoodBackModification = new Modification("HoodBack.prefab", "chest", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 103, true, TorveVanPlugin.assetBundle);
                // The head pieces of this family use the values 31 to 52 in steps of three (31,
                // 34, 37, 40, 43, 46, 49, 52). They are listed here in a different order from
                // those values.
                DranoniaDriverBackHairLModification = new Modification("BackHairL.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 31, true, TorveVanPlugin.assetBundle);
                // BackHairM takes 34, the middle value of the three back-hair pieces, three above
                // L and three below R.
                DranoniaDriverBackHairMModification = new Modification("BackHairM.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 34, true, TorveVanPlugin.assetBundle);
                // With R at 37, the three back-hair pieces cover 31, 34 and 37, the lowest values
                // on the head.
                DranoniaDriverBackHairRModification = new Modification("BackHairR.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 37, true, TorveVanPlugin.assetBundle);
                // EarL uses 49, the second-highest head value, even though it is listed fourth.
                DranoniaDriverEarLModification = new Modification("EarL.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 49, true, TorveVanPlugin.assetBundle);
                // EarR at 52 is the highest head value in this family; the second family also
                // passes 52, for HairFrontLeft.
                DranoniaDriverEarRModification = new Modification("EarR.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 52, true, TorveVanPlugin.assetBundle);
                // Sorted by number, the head pieces run BackHairL, BackHairM, BackHairR,
                // FrontHair, TendrilL, TendrilR, EarL, EarR, so FrontHair's 40 comes right after
                // BackHairR's 37.
                DranoniaDriverFrontHairModification = new Modification("FrontHair.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 40, true, TorveVanPlugin.assetBundle);
                // TendrilL and TendrilR follow FrontHair at 43 and 46, which leaves 49 and 52 to
                // the ears listed above.
                DranoniaDriverTendrilLModification = new Modification("TendrilL.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 43, true, TorveVanPlugin.assetBundle);
                // This is the last of the eight head pieces; all 16 Driver members are now
                // assigned.
                DranoniaDriverTendrilRModification = new Modification("TendrilR.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADRIVER_NAME", 46, true, TorveVanPlugin.assetBundle);


                //CandyStripe

                DranoniaCandyStripePouchModification = new Modification("Pouch.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 116, true, TorveVanPlugin.assetBundle);
                // This group repeats the Driver lines piece for piece, with the same prefab names,
                // bones and numbers, and differs only in the skin token. Because the names and the
                // bundle are the same, the same assets are requested for both outfits. A change to
                // one piece's bone or number should be copied to the matching line in all three
                // outfits of this family to keep them alike.
                DranoniaCandyStripeKnife1Modification = new Modification("Knife1.prefab", "thigh.l", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 109, true, TorveVanPlugin.assetBundle);
                // Member names change only the outfit part (Driver becomes CandyStripe) and keep
                // the piece part, so each line can be matched to its Driver twin by name.
                DranoniaCandyStripeKnife2Modification = new Modification("Knife2.prefab", "thigh.l", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 110, true, TorveVanPlugin.assetBundle);
                DranoniaCandyStripeKnife3Modification = new Modification("Knife3.prefab", "thigh.l", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 111, true, TorveVanPlugin.assetBundle);
                DranoniaCandyStripeCapeLModification = new Modification("CapeL.prefab", "chest", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 88, true, TorveVanPlugin.assetBundle);
                DranoniaCandyStripeCapeRModification = new Modification("CapeR.prefab", "chest", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 95, true, TorveVanPlugin.assetBundle);
                DranoniaCandyStripeChestJewelryModification = new Modification("ChestJewelry.prefab", "chest", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 102, true, TorveVanPlugin.assetBundle);
                DranoniaCandyStripeHoodBackModification = new Modification("HoodBack.prefab", "chest", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 103, true, TorveVanPlugin.assetBundle);
                // The eight head lines that follow keep Driver's listed order, so their numbers
                // again appear as 31, 34, 37, 49, 52, 40, 43, 46.
                DranoniaCandyStripeBackHairLModification = new Modification("BackHairL.prefab", "head", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 31, true, TorveVanPlugin.assetBundle);
                DranoniaCandyStripeBackHairMModification = new Modification("BackHairM.prefab", "head", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 34, true, TorveVanPlugin.assetBundle);
                DranoniaCandyStripeBackHairRModification = new Modification("BackHairR.prefab", "head", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 37, true, TorveVanPlugin.assetBundle);
                DranoniaCandyStripeEarLModification = new Modification("EarL.prefab", "head", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 49, true, TorveVanPlugin.assetBundle);
                DranoniaCandyStripeEarRModification = new Modification("EarR.prefab", "head", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 52, true, TorveVanPlugin.assetBundle);
                // FrontHair keeps 40, so its number still falls between the back hair and the
                // tendrils even though it is listed after the ears.
                DranoniaCandyStripeFrontHairModification = new Modification("FrontHair.prefab", "head", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 40, true, TorveVanPlugin.assetBundle);
                DranoniaCandyStripeTendrilLModification = new Modification("TendrilL.prefab", "head", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 43, true, TorveVanPlugin.assetBundle);
                // This closes the second outfit; 32 of the 108 members are assigned at this point.
                DranoniaCandyStripeTendrilRModification = new Modification("TendrilR.prefab", "head", "MercBody", "JALLANOR_SKIN_NIACANDYSTRIPE_NAME", 46, true, TorveVanPlugin.assetBundle);


                //Blood Witch

                DranoniaBloodWitchPouchModification = new Modification("Pouch.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 116, true, TorveVanPlugin.assetBundle);
                // This is the third outfit of the Pouch/Knife/Cape family. Only the token
                // "JALLANOR_SKIN_NIABLOODWITCH_NAME" sets these lines apart from the two groups
                // above, so every line in a group must carry that group's token unchanged.
                DranoniaBloodWitchKnife1Modification = new Modification("Knife1.prefab", "thigh.l", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 109, true, TorveVanPlugin.assetBundle);
                // A line copied from another group needs its token and the outfit part of its
                // member name changed together, or a Blood Witch member would carry another
                // outfit's token.
                DranoniaBloodWitchKnife2Modification = new Modification("Knife2.prefab", "thigh.l", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 110, true, TorveVanPlugin.assetBundle);
                DranoniaBloodWitchKnife3Modification = new Modification("Knife3.prefab", "thigh.l", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 111, true, TorveVanPlugin.assetBundle);
                // The four chest pieces keep 88, 95, 102 and 103, as in the two groups above.
                DranoniaBloodWitchCapeLModification = new Modification("CapeL.prefab", "chest", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 88, true, TorveVanPlugin.assetBundle);
                DranoniaBloodWitchCapeRModification = new Modification("CapeR.prefab", "chest", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 95, true, TorveVanPlugin.assetBundle);
                DranoniaBloodWitchChestJewelryModification = new Modification("ChestJewelry.prefab", "chest", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 102, true, TorveVanPlugin.assetBundle);
                DranoniaBloodWitchHoodBackModification = new Modification("HoodBack.prefab", "chest", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 103, true, TorveVanPlugin.assetBundle);
                // The head pieces start here, again in Driver's order, and run to the end of the
                // group.
                DranoniaBloodWitchBackHairLModification = new Modification("BackHairL.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 31, true, TorveVanPlugin.assetBundle);
                DranoniaBloodWitchBackHairMModification = new Modification("BackHairM.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 34, true, TorveVanPlugin.assetBundle);
                DranoniaBloodWitchBackHairRModification = new Modification("BackHairR.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 37, true, TorveVanPlugin.assetBundle);
                DranoniaBloodWitchEarLModification = new Modification("EarL.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 49, true, TorveVanPlugin.assetBundle);
                DranoniaBloodWitchEarRModification = new Modification("EarR.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 52, true, TorveVanPlugin.assetBundle);
                DranoniaBloodWitchFrontHairModification = new Modification("FrontHair.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 40, true, TorveVanPlugin.assetBundle);
                DranoniaBloodWitchTendrilLModification = new Modification("TendrilL.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 43, true, TorveVanPlugin.assetBundle);
                // This is the last line of the first family: 48 members (3 × 16) are assigned by
                // now, and every line after this uses the second family's pieces.
                DranoniaBloodWitchTendrilRModification = new Modification("TendrilR.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLOODWITCH_NAME", 46, true, TorveVanPlugin.assetBundle);


                //Blade

                DranoniaBladeBeltLeftModification = new Modification("BeltLeft.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 112, true, TorveVanPlugin.assetBundle);
                // This starts the second piece family, used by the last four outfits. Its prefab
                // names are spelled out ("EarLeft", "HairBackLeft") where the first family uses
                // short ones ("EarL", "BackHairL"). Swapping names between families therefore
                // requests different assets.
                DranoniaBladeBeltRightModification = new Modification("BeltRight.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 114, true, TorveVanPlugin.assetBundle);
                // SkirtLeft takes 115, one above BeltRight's 114; this family's four pelvis pieces
                // use 112, 114, 115 and 120.
                DranoniaBladeSkirtLeftModification = new Modification("SkirtLeft.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 115, true, TorveVanPlugin.assetBundle);
                // SkirtRight at 120 is the highest number in either family; no other line passes a
                // larger value.
                DranoniaBladeSkirtRightModification = new Modification("SkirtRight.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 120, true, TorveVanPlugin.assetBundle);
                // The sleeves are the only pieces on the arm bones, one per side. The left sleeve
                // goes on "upper_arm.l" with 28 and the right on "upper_arm.r" with 88.
                DranoniaBladeArmSleeveLeftModification = new Modification("ArmSleeveLeft.prefab", "upper_arm.l", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 28, true, TorveVanPlugin.assetBundle);
                // The right sleeve's 88 equals the first family's CapeL value, but the bones
                // differ (upper_arm.r here, chest there), so the same number appears with two
                // different bones.
                DranoniaBladeArmSleeveRightModification = new Modification("ArmSleeveRight.prefab", "upper_arm.r", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 88, true, TorveVanPlugin.assetBundle);
                // EarLeft at 58 and EarRight at 61 are the two highest head values of this family,
                // the same place the ears hold in the first family.
                DranoniaBladeEarLeftModification = new Modification("EarLeft.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 58, true, TorveVanPlugin.assetBundle);
                DranoniaBladeEarRightModification = new Modification("EarRight.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 61, true, TorveVanPlugin.assetBundle);
                // Sorted by number, this family's head pieces run HairBackLeft 35, HairBackRight
                // 42, HairFrontMiddle 49, HairFrontLeft 52, HairFrontRight 55, EarLeft 58,
                // EarRight 61. The gaps are 7 between the first three and 3 after that.
                DranoniaBladeHairBackLeftModification = new Modification("HairBackLeft.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 35, true, TorveVanPlugin.assetBundle);
                // The back hair here is split only into left and right, where the first family has
                // three back-hair pieces.
                DranoniaBladeHairBackRightModification = new Modification("HairBackRight.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 42, true, TorveVanPlugin.assetBundle);
                DranoniaBladeHairFrontLeftModification = new Modification("HairFrontLeft.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 52, true, TorveVanPlugin.assetBundle);
                // HairFrontMiddle is listed between left and right but has the lowest of the three
                // front values: 49, against 52 and 55.
                DranoniaBladeHairFrontMiddleModification = new Modification("HairFrontMiddle.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 49, true, TorveVanPlugin.assetBundle);
                // With HairFrontRight the family has 13 pieces (4 on pelvis, 2 on the arms and 7
                // on head), and the two ribbons bring it to 15.
                DranoniaBladeHairFrontRightModification = new Modification("HairFrontRight.prefab", "head", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 55, true, TorveVanPlugin.assetBundle);
                // Both ribbons sit on "stomach", a bone that no piece in the first family uses.
                DranoniaBladeRibbonBackModification = new Modification("RibbonBack.prefab", "stomach", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 101, true, TorveVanPlugin.assetBundle);
                // RibbonFront takes 102, one above RibbonBack; the first family uses 102 for
                // ChestJewelry on chest.
                DranoniaBladeRibbonFrontModification = new Modification("RibbonFront.prefab", "stomach", "MercBody", "JALLANOR_SKIN_NIABLADE_NAME", 102, true, TorveVanPlugin.assetBundle);


                //Devoted Marigold

                DranoniaDevotedMarigoldBeltLeftModification = new Modification("BeltLeft.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 112, true, TorveVanPlugin.assetBundle);
                // These are the same fifteen pieces as Blade, with identical prefab names, bones
                // and numbers; only the skin token differs.
                DranoniaDevotedMarigoldBeltRightModification = new Modification("BeltRight.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 114, true, TorveVanPlugin.assetBundle);
                // The pelvis values 112, 114, 115 and 120 repeat exactly, with BeltLeft above
                // opening the group at 112.
                DranoniaDevotedMarigoldSkirtLeftModification = new Modification("SkirtLeft.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 115, true, TorveVanPlugin.assetBundle);
                DranoniaDevotedMarigoldSkirtRightModification = new Modification("SkirtRight.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 120, true, TorveVanPlugin.assetBundle);
                // Each sleeve keeps its side, as in Blade: the left prefab goes on upper_arm.l and
                // the right on upper_arm.r.
                DranoniaDevotedMarigoldArmSleeveLeftModification = new Modification("ArmSleeveLeft.prefab", "upper_arm.l", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 28, true, TorveVanPlugin.assetBundle);
                DranoniaDevotedMarigoldArmSleeveRightModification = new Modification("ArmSleeveRight.prefab", "upper_arm.r", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 88, true, TorveVanPlugin.assetBundle);
                // The seven head lines keep Blade's listed order, so their numbers read 58, 61,
                // 35, 42, 52, 49, 55.
                DranoniaDevotedMarigoldEarLeftModification = new Modification("EarLeft.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 58, true, TorveVanPlugin.assetBundle);
                DranoniaDevotedMarigoldEarRightModification = new Modification("EarRight.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 61, true, TorveVanPlugin.assetBundle);
                DranoniaDevotedMarigoldHairBackLeftModification = new Modification("HairBackLeft.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 35, true, TorveVanPlugin.assetBundle);
                DranoniaDevotedMarigoldHairBackRightModification = new Modification("HairBackRight.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 42, true, TorveVanPlugin.assetBundle);
                DranoniaDevotedMarigoldHairFrontLeftModification = new Modification("HairFrontLeft.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 52, true, TorveVanPlugin.assetBundle);
                // HairFrontMiddle again has the lowest front value, 49, even though it is listed
                // second of three.
                DranoniaDevotedMarigoldHairFrontMiddleModification = new Modification("HairFrontMiddle.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 49, true, TorveVanPlugin.assetBundle);
                DranoniaDevotedMarigoldHairFrontRightModification = new Modification("HairFrontRight.prefab", "head", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 55, true, TorveVanPlugin.assetBundle);
                // Both ribbons stay on stomach with 101 and 102; this group ends with 63 members
                // assigned, 48 from the first family plus 15 here.
                DranoniaDevotedMarigoldRibbonBackModification = new Modification("RibbonBack.prefab", "stomach", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 101, true, TorveVanPlugin.assetBundle);
                DranoniaDevotedMarigoldRibbonFrontModification = new Modification("RibbonFront.prefab", "stomach", "MercBody", "JALLANOR_SKIN_NIADEVOTEDMARIGOLD_NAME", 102, true, TorveVanPlugin.assetBundle);


                //Loyal Bellflower

                DranoniaLoyalBellflowerBeltLeftModification = new Modification("BeltLeft.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 112, true, TorveVanPlugin.assetBundle);
                // This mirrors the Blade lines one for one. Edits to a piece's bone or number
                // should be repeated in all four outfits of this family.
                DranoniaLoyalBellflowerBeltRightModification = new Modification("BeltRight.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 114, true, TorveVanPlugin.assetBundle);
                // The lines in this group are in the same order as in Blade, so comparing the
                // groups line by line pairs each piece with its twin.
                DranoniaLoyalBellflowerSkirtLeftModification = new Modification("SkirtLeft.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 115, true, TorveVanPlugin.assetBundle);
                DranoniaLoyalBellflowerSkirtRightModification = new Modification("SkirtRight.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 120,true, TorveVanPlugin.assetBundle);
                DranoniaLoyalBellflowerArmSleeveLeftModification = new Modification("ArmSleeveLeft.prefab", "upper_arm.l", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 28, true, TorveVanPlugin.assetBundle);
                // ArmSleeveRight keeps 88 here as well; this family passes 88 only for the right
                // sleeve.
                DranoniaLoyalBellflowerArmSleeveRightModification = new Modification("ArmSleeveRight.prefab", "upper_arm.r", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 88, true, TorveVanPlugin.assetBundle);
                DranoniaLoyalBellflowerEarLeftModification = new Modification("EarLeft.prefab", "head", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 58, true, TorveVanPlugin.assetBundle);
                DranoniaLoyalBellflowerEarRightModification = new Modification("EarRight.prefab", "head", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 61, true, TorveVanPlugin.assetBundle);
                DranoniaLoyalBellflowerHairBackLeftModification = new Modification("HairBackLeft.prefab", "head", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 35, true, TorveVanPlugin.assetBundle);
                DranoniaLoyalBellflowerHairBackRightModification = new Modification("HairBackRight.prefab", "head", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 42, true, TorveVanPlugin.assetBundle);
                DranoniaLoyalBellflowerHairFrontLeftModification = new Modification("HairFrontLeft.prefab", "head", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 52, true, TorveVanPlugin.assetBundle);
                DranoniaLoyalBellflowerHairFrontMiddleModification = new Modification("HairFrontMiddle.prefab", "head", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 49,true, TorveVanPlugin.assetBundle);
                DranoniaLoyalBellflowerHairFrontRightModification = new Modification("HairFrontRight.prefab", "head", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 55, true, TorveVanPlugin.assetBundle);
                DranoniaLoyalBellflowerRibbonBackModification = new Modification("RibbonBack.prefab", "stomach", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 101, true, TorveVanPlugin.assetBundle);
                // After this group 78 members are assigned: 48 from the first family and 15 each
                // for Blade, Devoted Marigold and Loyal Bellflower.
                DranoniaLoyalBellflowerRibbonFrontModification = new Modification("RibbonFront.prefab", "stomach", "MercBody", "JALLANOR_SKIN_NIALOYALBELLFLOWER_NAME", 102, true, TorveVanPlugin.assetBundle);


                //Sincere Primrose

                DranoniaSincerePrimroseBeltLeftModification = new Modification("BeltLeft.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 112, true, TorveVanPlugin.assetBundle);
                // This is the last copy of the Blade set. Adding an outfit to this family means
                // adding all fifteen lines with its own token, plus a member to hold each one.
                DranoniaSincerePrimroseBeltRightModification = new Modification("BeltRight.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 114, true, TorveVanPlugin.assetBundle);
                // The first family's single pelvis piece, Pouch at 116, has no match here; this
                // family puts four pieces on pelvis instead.
                DranoniaSincerePrimroseSkirtLeftModification = new Modification("SkirtLeft.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 115, true, TorveVanPlugin.assetBundle);
                DranoniaSincerePrimroseSkirtRightModification = new Modification("SkirtRight.prefab", "pelvis", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 120, true, TorveVanPlugin.assetBundle);
                DranoniaSincerePrimroseArmSleeveLeftModification = new Modification("ArmSleeveLeft.prefab", "upper_arm.l", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 28, true, TorveVanPlugin.assetBundle);
                DranoniaSincerePrimroseArmSleeveRightModification = new Modification("ArmSleeveRight.prefab", "upper_arm.r", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 88, true, TorveVanPlugin.assetBundle);
                // From here to the ribbons every line uses head, seven in a row, as in the other
                // three outfits of this family.
                DranoniaSincerePrimroseEarLeftModification = new Modification("EarLeft.prefab", "head", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 58, true, TorveVanPlugin.assetBundle);
                DranoniaSincerePrimroseEarRightModification = new Modification("EarRight.prefab", "head", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 61, true, TorveVanPlugin.assetBundle);
                DranoniaSincerePrimroseHairBackLeftModification = new Modification("HairBackLeft.prefab", "head", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 35, true, TorveVanPlugin.assetBundle);
                DranoniaSincerePrimroseHairBackRightModification = new Modification("HairBackRight.prefab", "head", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 42, true, TorveVanPlugin.assetBundle);
                DranoniaSincerePrimroseHairFrontLeftModification = new Modification("HairFrontLeft.prefab", "head", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 52, true, TorveVanPlugin.assetBundle);
                DranoniaSincerePrimroseHairFrontMiddleModification = new Modification("HairFrontMiddle.prefab", "head", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 49, true, TorveVanPlugin.assetBundle);
                DranoniaSincerePrimroseHairFrontRightModification = new Modification("HairFrontRight.prefab", "head", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 55, true, TorveVanPlugin.assetBundle);
                DranoniaSincerePrimroseRibbonBackModification = new Modification("RibbonBack.prefab", "stomach", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 101, true, TorveVanPlugin.assetBundle);
                // This is the 108th and last assignment: 4 × 15 = 60 for this family plus 48 for
                // the first.
                DranoniaSincerePrimroseRibbonFrontModification = new Modification("RibbonFront.prefab", "stomach", "MercBody", "JALLANOR_SKIN_NIASINCEREPRIMROSE_NAME", 102, true, TorveVanPlugin.assetBundle);
            }
        }
    }
}
