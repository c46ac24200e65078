using UnityEngine;

/// <summary>
/// An on/off switch of the settings screen.
/// </summary>
public class SwitchBtn : MonoBehaviour
{
    public bool isOn;
}
