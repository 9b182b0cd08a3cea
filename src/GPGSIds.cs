/*
 * Play Games resource IDs; holds the high-scores leaderboard ID as a constant.
 */
using UnityEngine;

public static class GPGSIds
{
    public const string leaderboard_high_scores = "LEADERBOARD_ID_PLACEHOLDER";
}
