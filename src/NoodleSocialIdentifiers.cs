/*
 * An editor-created asset that holds the leaderboard and achievement identifier tables
 * NoodleSocial reads through socialIdentifiers.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "NoodleAssets/NoodleSocialIdentifiers")]
public class NoodleSocialIdentifiers : ScriptableObject {
    public Noodle.NoodleSocial.NoodleLeaderboard[] leaderboards;
    public Noodle.NoodleSocial.NoodleAchievement[] achievements;
}
