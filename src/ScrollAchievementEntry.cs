/*
 * Shows one achievement badge and tells whether the local player holds it. IsUnlock asks the local
 * player's achievements, passing the current statistics. It then picks the sprite for the
 * achievement's type and level.
 */
using UnityEngine;

/// <summary>
/// One badge of the profile: the level's sprite when the local player holds it, else the type's
/// lock.
/// </summary>
public class ScrollAchievementEntry : MonoBehaviour {

	public UISprite spriteAchievement;

	public bool IsUnlock(UserAchievement.ACHIEVEMENT_TYPE type, UserAchievement.ACHIEVEMENT_LEVEL level) {
		bool unlock = UserAchievementManager.LocalUserAchievement.HasAchievement(type, level, UserStatisticsManager.UserStatistics);
		if(type == UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME) {
			// A locked badge shows its type's bronze lock whatever the level. An unlocked badge
			// shows GOLD or SILVER as such and any other level as bronze. For example, an unlocked
			// SILVER single-game badge gives SPRITE_SINGLE_SILVER, and a locked one gives
			// SPRITE_SINGLE_BRONZE_LOCK.
			spriteAchievement.spriteName = !unlock ? UserAchievement.SPRITE_SINGLE_BRONZE_LOCK
				: level == UserAchievement.ACHIEVEMENT_LEVEL.GOLD ? UserAchievement.SPRITE_SINGLE_GOLD
				: level == UserAchievement.ACHIEVEMENT_LEVEL.SILVER ? UserAchievement.SPRITE_SINGLE_SILVER : UserAchievement.SPRITE_SINGLE_BRONZE;
		} else if(type == UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME) {
			spriteAchievement.spriteName = !unlock ? UserAchievement.SPRITE_TEAM_BRONZE_LOCK
				: level == UserAchievement.ACHIEVEMENT_LEVEL.GOLD ? UserAchievement.SPRITE_TEAM_GOLD
				: level == UserAchievement.ACHIEVEMENT_LEVEL.SILVER ? UserAchievement.SPRITE_TEAM_SILVER : UserAchievement.SPRITE_TEAM_BRONZE;
		} else {
			// Any type other than SINGLE_GAME or TEAM_GAME takes the topic sprites.
			spriteAchievement.spriteName = !unlock ? UserAchievement.SPRITE_TOPIC_BRONZE_LOCK
				: level == UserAchievement.ACHIEVEMENT_LEVEL.GOLD ? UserAchievement.SPRITE_TOPIC_GOLD
				: level == UserAchievement.ACHIEVEMENT_LEVEL.SILVER ? UserAchievement.SPRITE_TOPIC_SILVER : UserAchievement.SPRITE_TOPIC_BRONZE;
		}
		// The sprite is set before returning, so one call both updates the badge and answers the
		// question.
		return unlock;
	}
}
