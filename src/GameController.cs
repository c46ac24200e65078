using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the level, the rank colours and the player's saved progress; the scene's last object, so
/// that the data is loaded after every screen has subscribed.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController inst;

    public LevelManager levelManager;
    public Color[] rankColors = new Color[8];
    public int levelWinReward = 50;
    public LoadedData loadedData;
    public event Action onDataLoaded;

    public int Coins
    {
        get { return GameData.GetInt("coins"); }
        set { GameData.SetInt("coins", value); }
    }

    private void Awake()
    {
        inst = this;
    }

    private void Start()
    {
        loadedData = new LoadedData { gamesWin = GameData.GetInt("gamesWin") };
        onDataLoaded?.Invoke();
    }

    /// <summary>
    /// The screens are handed the new total before it is stored, so the count-up starts from the
    /// old one.
    /// </summary>
    public void SetExtraCoins(int multiplier)
    {
        int coins = Coins + levelWinReward * multiplier;
        UIManager.instance.UpdateCoinsVisual(coins);
        Coins = coins;
    }

    public void Restart()
    {
        SceneManager.LoadScene(0);
    }
}
