/// <summary>
/// The player's progress as GameController loads it at the start of a scene.
/// </summary>
public class LoadedData
{
    public int gamesWin;
}
