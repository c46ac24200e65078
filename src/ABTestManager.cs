using UnityEngine;

/// <summary>
/// The A/B test switches of this player.
/// </summary>
public class ABTestManager : MonoBehaviour
{
    public static ABTestManager instance;

    public bool bosses;

    private void Awake()
    {
        instance = this;
    }
}
