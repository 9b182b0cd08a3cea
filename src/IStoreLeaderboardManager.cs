/*
 * Contract for a store leaderboard service: login state and message, showing a leaderboard,
 * submitting long scores and looking up IDs by type.
 */
using UnityEngine;
using System;

public interface IStoreLeaderboardManager
{
    String GetNotLoggedInMessage();

    void Login();

    void Logout();

    bool IsLoggedIn();

    void ShowLeaderBoard(String leaderboardId);

    void AddScoreToLeaderBoard(String leaderboardId, long score);

    String GetLeaderBoardId(String type);
}
