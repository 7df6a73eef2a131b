// Stand-in for the studio SDK's social service (TGTools.Social: Game Center / Play Games): the player is not
// signed in, so there is no user name (empty) and no avatar, and onUpdatedSocialInformation is not raised.
// ReportScore keeps the best score reported per leaderboard; GetUserHighScore returns it with no rank
// (int.MaxValue), as the service does for a player it can't rank. ShowLeaderboard records the request.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TGSocial : MonoBehaviour
{
    public event Action<Texture2D, string> onUpdatedSocialInformation;

    public readonly Dictionary<TGTools.TGLeaderBoardID, long> reportedScores = new Dictionary<TGTools.TGLeaderBoardID, long>();
    public readonly List<TGTools.TGLeaderBoardID> leaderboardsShown = new List<TGTools.TGLeaderBoardID>();

    public string GetUserName()
    {
        return string.Empty;
    }

    public Texture2D GetUserAvatar()
    {
        return null;
    }

    public TGLeaderBoardScore GetUserHighScore(TGTools.TGLeaderBoardID board)
    {
        long score;
        reportedScores.TryGetValue(board, out score);
        return new TGLeaderBoardScore { score = score, rank = int.MaxValue };
    }

    public void ReportScore(long score, TGTools.TGLeaderBoardID board)
    {
        long best;
        if (!reportedScores.TryGetValue(board, out best) || score > best)
            reportedScores[board] = score;
    }

    public void ShowLeaderboard(TGTools.TGLeaderBoardID board, bool allBoards)
    {
        leaderboardsShown.Add(board);
    }
}

public class TGLeaderBoardScore
{
    public long score;
    public int rank;
}
