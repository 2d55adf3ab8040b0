public interface IVungleFactory
{
    void Show();
    bool IsAvailable();
    bool CheckReward();
}
