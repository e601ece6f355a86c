/*
 * Holds a fixed, shared table of game achievements and reports progress on them through the social
 * game service. Callers refer to an achievement by its name. GetAchievement finds the matching
 * entry in the static list, and UnlockAchievement passes that entry's googleId and a progress
 * amount to SocialModule.GameService.Service.ReportProgress. The list is static and is never
 * changed here, so every instance and every caller sees the same entries.
 */
using UnityEngine;
using System.Collections.Generic;
using SocialModule;

public class AchievementList : MonoBehaviour {
	/// <summary>
	/// Lookups scan this list from the start and stop at the first entry whose name matches. If two
	/// entries ever shared a name, the later one could never be found.
	/// </summary>
	public static List<AchievementData> achievements = new List<AchievementData> {
		new AchievementData("Stargazing", "YOUR_ACHIEVEMENT_ID_01", "fh_200Stars"),
		new AchievementData("Shoot For The Stars", "YOUR_ACHIEVEMENT_ID_02", "fh_1200Stars"),
		new AchievementData("You're A Star", "YOUR_ACHIEVEMENT_ID_03", "fh_2000Stars"),
		new AchievementData("One Small Step", "YOUR_ACHIEVEMENT_ID_04", "fh_50Levels"),
		new AchievementData("The Horizon, Bring It To Me", "YOUR_ACHIEVEMENT_ID_05", "fh_500Levels"),
		new AchievementData("Progression Raiding", "YOUR_ACHIEVEMENT_ID_06", "fh_750Levels"),
		new AchievementData("Completionist", "YOUR_ACHIEVEMENT_ID_07", "fh_3Star500"),
		new AchievementData("Safe Passage", "YOUR_ACHIEVEMENT_ID_08", "fh_SecondRoadblock"),
		new AchievementData("A Journey Begins", "YOUR_ACHIEVEMENT_ID_09", "fh_CompleteFirstQuest"),
		new AchievementData("Journeyman", "YOUR_ACHIEVEMENT_ID_10", "fh_50Quests"),
		new AchievementData("Crossy Roads", "YOUR_ACHIEVEMENT_ID_11", "fh_Cross4Bridge"),
		new AchievementData("Quality Documentation", "YOUR_ACHIEVEMENT_ID_12", "fh_UnlockAnimals"),
		new AchievementData("Connected", "YOUR_ACHIEVEMENT_ID_13", "fh_FBConnect"),
		new AchievementData("Lifebringer", "YOUR_ACHIEVEMENT_ID_14", "fh_SendLife"),
		new AchievementData("Raising The Bar", "YOUR_ACHIEVEMENT_ID_15", "fh_BeatFriend"),
		new AchievementData("Acres of Acorns", "YOUR_ACHIEVEMENT_ID_16", "fh_WinAcorns"),
		new AchievementData("U Dun Goof'd", "YOUR_ACHIEVEMENT_ID_17", "fh_BreathPathFinalMove"),
		new AchievementData("The Prophecy", "YOUR_ACHIEVEMENT_ID_18", "fh_WinPuzWithHint"),
		new AchievementData("You Spin Me Right Round", "YOUR_ACHIEVEMENT_ID_19", "fh_SpintTotem20"),
		new AchievementData("I See All", "YOUR_ACHIEVEMENT_ID_20", "fh_5Hints"),
		new AchievementData("Crystal Ball", "YOUR_ACHIEVEMENT_ID_21", "fh_20Hints"),
		new AchievementData("Quick Thinking", "YOUR_ACHIEVEMENT_ID_22", "fh_2Seconds"),
		new AchievementData("It's Quickmas Time!", "YOUR_ACHIEVEMENT_ID_23", "fh_quickmas"),
		new AchievementData("Stay Frosty", "YOUR_ACHIEVEMENT_ID_24", "fh_StayFrosty"),
		new AchievementData("Darkness Calls", "YOUR_ACHIEVEMENT_ID_25", "fh_DarknessCalls"),
		new AchievementData("Hare Dye", "YOUR_ACHIEVEMENT_ID_26", "fh_HareDye"),
		new AchievementData("Half A Panda", "YOUR_ACHIEVEMENT_ID_27", "fh_HalfAPanda"),
		new AchievementData("Had A Shower", "YOUR_ACHIEVEMENT_ID_28", "fh_HadAShower"),
		new AchievementData("Red In The Face", "YOUR_ACHIEVEMENT_ID_29", "fh_RedInTheFace"),
		new AchievementData("Yes It's A Real Thing", "YOUR_ACHIEVEMENT_ID_30", "fh_YesItsARealThing"),
		new AchievementData("Streaker", "YOUR_ACHIEVEMENT_ID_31", "fh_Streaker"),
		new AchievementData("What A Hoot", "YOUR_ACHIEVEMENT_ID_32", "fh_WhatAHoot"),
		new AchievementData("Petting Zoo", "YOUR_ACHIEVEMENT_ID_33", "fh_PettingZoo"),
		new AchievementData("Sparkle Pony", "YOUR_ACHIEVEMENT_ID_34", "fh_SparklePony"),
		new AchievementData("Nose So Bright", "YOUR_ACHIEVEMENT_ID_35", "fh_NoseSoBright"),
		new AchievementData("New Favourite", "YOUR_ACHIEVEMENT_ID_36", "fh_NewFavourite")
	};

	/// <summary>
	/// Linear scan comparing with string ==, which is ordinal and case-sensitive, so "stargazing"
	/// will not find an entry named "Stargazing". Returns null when nothing matches, so callers
	/// must check before using the result.
	/// </summary>
	public static AchievementData GetAchievement(string name) {
		for (int i = 0; i < achievements.Count; i++) {
			AchievementData ach = achievements[i];
			if (ach.name == name) {
				return ach;
			}
		}

		return null;
	}

	/// <summary>
	/// The amount defaults to 100 and is passed to ReportProgress unchanged, so
	/// UnlockAchievement("x") reports 100 and UnlockAchievement("x", 40) reports 40.
	/// </summary>
	public static void UnlockAchievement(string name, double amount = 100) {
		AchievementData ach = GetAchievement(name);

		// An unknown name is only logged. The method then returns without reporting anything and
		// without throwing.
		if (ach == null) { Debug.Log("No achievement of name " + name + " found."); return; }

		SocialModule.GameService.Service.ReportProgress(ach.googleId, amount);
	}

	/// <summary>
	/// Precondition: the name must exist in the list. Otherwise GetAchievement returns null and
	/// reading googleId throws a NullReferenceException.
	/// </summary>
	public static string GetAchievemenId(string name) {
		return GetAchievement(name).googleId;
	}
}
