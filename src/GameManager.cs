public class GameManager
{
    public static readonly GameManager Instance = new GameManager();

    // 1-based: level 1 is the first.
    public int CurrentLevel = 1;

    public void TaskComplete()
    {
        CurrentLevel++;
    }
}
