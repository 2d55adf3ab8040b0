/*
 * Flurry interface for logging named events, showing, and checking availability and rewards.
 */
namespace RalroRo.Advertise.Interfaces
{
    public interface IFlurryFactory
    {
        void Log(string eventName);
        void Show();
        bool IsAvailable();
        bool CheckReward();
    }
}
