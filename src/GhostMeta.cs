/*
 * Builds slash-joined storage paths for a ghost from a user id, a level id and a time. Local paths
 * put the level first and remote paths put the user first, so the same ghost sits at different
 * layouts in the two places.
 */
using UnityEngine;

public class GhostMeta
{
    public string _UserId;
    public long _Time;

    public string getLocalPath(string levelId, string userIdOverride = null)
    {
        // The override lets a ghost be stored locally under a different user id than the one
        // recorded in the meta.
        string userId = userIdOverride != null ? userIdOverride : _UserId;

        return GetLocalPath(userId, levelId, _Time);
    }

    public static string GetLocalPath(string userId, string levelId, long time)
    {
        return Join(levelId, userId, time);
    }

    public string getRemotePath(string levelId)
    {
        return GetRemotePath(_UserId, levelId, _Time);
    }

    public static string GetRemotePath(string userId, string levelId, long time)
    {
        return Join(userId, levelId, time);
    }

    public static string Join(object a, object b, object c)
    {
        return SMUtils.Join("/", a, b, c);
    }
}
