using UnityEngine;

/// <summary>
/// Message panel that MultiplayerManager and MultiplayerArbitrator keep a reference to; nothing in
/// the code shows it.
/// </summary>
public class InfoMessage : MonoBehaviour
{
}
