using UnityEngine;

/// <summary>
/// A fighter of the level; the camera follows its seat.
/// </summary>
public class Fighter : MonoBehaviour
{
    public GameObject seat;
}
