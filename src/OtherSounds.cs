/// <summary>
/// Identifies twelve sound cues by explicit numbers 0 to 11, so reordering the members leaves each
/// value unchanged.
/// </summary>
public enum OtherSounds {
	CoinPickup = 0,
	MenuAnimation = 1,
	FreeGift = 2,
	MenuButtonDown = 3,
	MenuButtonUp = 4,
	ShopScrolling = 5,
	SwitchAffordable = 6,
	SwitchNotAffordable = 7,
	Roulette = 8,
	NewCharacterDiscovered = 9,
	NewAreaUnlocked = 10,
	PrizeMachineClick = 11
}
