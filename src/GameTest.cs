/// <summary>
/// Global switches for test behaviour and test ads, both on.
/// </summary>
public class GameTest {

    public static bool isEnabled = true;
    public static bool isTestAd = true;
}
