/*
 * Data models exchanged with the server and kept in the user's save, plus IReturnCommunication,
 * the callback a state implements to receive results. A call result arrives as one of these
 * models, or as null when the request or its parsing fails. The Root wrappers nest a model under a
 * named key, so a JSON body reads, for example, {"userSaveJson":{"score":3,"avatarId":1}}.
 */
using System.Collections.Generic;

namespace Template.Client
{
    /// <summary>
    /// The result calls that CommManager and OAuthCalls make on a state
    /// </summary>
    public interface IReturnCommunication
    {
        void NetStatusResult(PingResult pingResult);
        void GetUserDataJson(UserDataJson userDataJson);
        void GetProgressDataResult(ProgressData progressData);
    }

    /// <summary>
    /// Both parts start non-null, so a new set can be saved or read without null checks.
    /// </summary>
    public class UserDataSet
    {
        public UserSaveJson userSaveJson = new UserSaveJson();
        public ProgressData progressData = new ProgressData();
    }

    public class UserSaveJson
    {
        public int score;
        public int avatarId;
    }

    public class RootUserSaveJson
    {
        public UserSaveJson userSaveJson;

        public RootUserSaveJson() { }

        public RootUserSaveJson(UserSaveJson userSaveJson)
        {
            this.userSaveJson = userSaveJson;
        }
    }

    public class ProgressData
    {
        public List<LessonProgress> lessonProgress = new List<LessonProgress>();
    }

    public class RootProgressData
    {
        public ProgressData progressData;

        public RootProgressData(ProgressData progressData)
        {
            this.progressData = progressData;
        }
    }

    public class LessonProgress
    {
        public int lessonId;
    }

    public class UserDataJson
    {
        public string dataText;
    }

    public class PingResult
    {
        public bool pingSuccess;
    }

    /// <summary>
    /// These are declared without members; the installer still binds ClientManager as a singleton.
    /// </summary>
    public class ClientManager { }
    public class TokenInfo { }
    public class UserDetails { }
    public class UserMetadata { }
    public class LevelData { }
    public class OrgSettings { }
    public class ReportResponse { }
    public class Lesson { }
    public class UserAvatarSettings { }
    public class UserClassCode { }
    public class LeaderboardData { }
}
