/// <summary>
/// Takes two GP_Snapshot values and returns the one to use; ISavedGames.StartLoadingSavedGames
/// receives it.
/// </summary>
public delegate GP_Snapshot ConflictResolver(GP_Snapshot snapBaseData, GP_Snapshot snapSecondData);
