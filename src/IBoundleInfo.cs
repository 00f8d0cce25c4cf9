/*
 * Colours a bundle uses in locked and unlocked states, its unlock status and count, and whether an
 * avatar was bought; CharacterIconCreator reads BgLock and ShadowLock.
 */
using UnityEngine;

public interface IBoundleInfo {
    
    Color BgLock { get; }

    Color BgUnLock { get; }

    Color ShadowLock { get; }

    Color ShadowUnLock { get; }
    
    Color CharacterLock { get; }

    Color BgNameColor { get; }
    
    Color TextNameColor { get; }

    Color ShadowBigTextName { get; }

    Color ShadowSmallTextName { get; }

    bool IsUnLocked { get; }

    int HowManyUnlocked();
    
    bool isCharacterBought(AvatarDefinitions.AvatarEnum avatarEnum);
}
