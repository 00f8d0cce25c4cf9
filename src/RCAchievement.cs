/// <summary>
/// Lists nineteen achievement identifiers whose values are implicit, 0 to 18 by position. Inserting
/// or reordering a member shifts the numbers of every member after it, wherever values are stored
/// as integers.
/// </summary>
public enum RCAchievement {
		achievement_hidden1,
		achievement_hidden2,
		achievement_hidden3,
		achievement_hidden4,
		achievement_hidden5,
		achievement_buddies_bundle_1,
		achievement_buddies_bundle_2,
		achievement_buddies_bundle_3,
		achievement_explorer_1,
		achievement_explorer_2,
		achievement_explorer_3,
		achievement_explorer_4,
		achievement_buddy_champion_1,
		achievement_buddy_champion_2,
		achievement_buddy_champion_3,
		achievement_buddy_champion_4,
		achievement_freebie_collector_1,
		achievement_freebie_collector_2,
		achievement_freebie_collector_3
}
