/// <summary>
/// The sound setting: read from GameData's dictionary and saved with GameData, so it lasts to the
/// next launch.
/// </summary>
public class AudioManager
{
    public static bool soundEnable
    {
        get { return GameData.GetData<bool>(GameData.OPT_SOUND); }
        set
        {
            GameData.SetData(GameData.OPT_SOUND, value);
            GameData.SetBool(GameData.OPT_SOUND, value);
        }
    }
}
