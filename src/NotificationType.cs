/*
 * Names the game's notification kinds as consecutive integers starting at zero.
 */
using UnityEngine;

public enum NotificationType
{
	OnSpawnObstacle = 0,
	OnSpawnMultipleObstacles,
	OnSpawnBuilding,
	OnSpeedUp,
	OnTouchedScreenAccel,
	OnTouchedScreenJump,
    OnPlayerJumps,
    OnPlayerLands,
	OnPlayerDestroyed,
	OnPlayerReceiveDamage,
    OnPlayerHitFromBack,
    OnPlayerHitFromSide,
	OnIntroDone,
	OnScoreMultiplierChanged,
	OnPressedReturnToMenu,
	OnPressedPlayAgain,
	OnElementChanged,
	OnBoughtItem,
    OnFadeOutDone,
    OnBadgeUpdate,
    OnVideoShown,
    OnScoreLoaded,
    
	/// <summary>
	/// Kept last, so its value (22) equals the number of kinds above it; add new kinds before it to
	/// keep that count right.
	/// </summary>
	TotalNotifications,
}
