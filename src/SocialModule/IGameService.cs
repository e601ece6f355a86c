/*
 * Adds to sign-in the showing of achievements and reporting a double progress value for a string
 * id.
 */
namespace SocialModule
{
    public interface IGameService : IAuthenticate
    {
        void ShowAchievements();

        void ReportProgress(string id, double progress);
    }
}
