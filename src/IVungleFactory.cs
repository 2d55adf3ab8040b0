/*
 * Vungle ad interface: show an ad, check availability, and check for a reward.
 */
namespace RalroRo.Advertise.Interfaces
{
    public interface IVungleFactory
    {
        void Show();
        bool IsAvailable();
        bool CheckReward();
    }
}
