using UnityEngine;

/// <summary>
/// The level's two fighters.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public Fighter player;
    public Fighter enemy;
}
