/*
 * Holds game-wide static settings that other components read: a z depth for each layer, delays
 * around the offers screen, coin counts for markers, and feature switches. Every field is static,
 * so any caller can change a value at runtime and every reader sees the change.
 */
using UnityEngine;

public class GlobalSettings : MonoBehaviour {
    /// <summary>
    /// Z depth per layer; Light2D, EnviroStatic, EnviroFalling and EnviroFlying have no
    /// initializer, so they are 0.
    /// </summary>
    public struct ZPositions {
        public static float Backgound = 150f;
        public static float Pattern = -0.1f;
        public static float Tutorial = -0.15f;
        public static float Light2D;
        public static float DistanceMarkers = -0.2f;
        public static float ExploredMarker = -0.21f;
        public static float EnviroStatic;
        public static float EnviroFalling;
        public static float EnviroFlying;
        public static float EnviroHanging = -1f;
        public static float Coin = -0.3f;
        public static float Avatar = -0.1f;
        public static float Particles = -0.4f;
        public static float defaultCameraZPosition = -80f;
    }

    public static bool IsTV = false;
    /// <summary>
    /// Queried again on every read, passing false as the fallback value for the key.
    /// </summary>
    public static bool KillPill {
        get { return Singleton<GoogleTagManagerPlugin>.Instance.GetBool("killPill", false); }
    }

    public static bool allAvatarsUnlocked {
        // Hard-wired to false, so no caller sees every avatar as unlocked.
        get { return false; }
    }

    public static int WorldExpolored = 0;

    public static float DelayAfterOffersScreen = 0.6f;
    public static float TimeBeetwenCrashAndOffers = 1.4f;
    public static bool TurnOffOffersScreen = false;

    public static int CoinsInExploredMarker = 4;

    public static int CoinsInPlayerWonMultiplayerMarker = 4;
    public static bool TurnOffContinue = false;

    public static bool TurnOffChangeCharacterOffer = false;
}
