/*
 * Draws a centred 400×100 box with animated "Connecting" dots and the detailed Photon connection
 * state. It disables itself once a room is joined.
 */
using UnityEngine;


public class ShowStatusWhenConnecting : MonoBehaviour
{
  public GUISkin Skin;

  void OnGUI()
  {
    if (Skin != null)
    {
      GUI.skin = Skin;
    }

    float width = 400;
    float height = 100;
    Rect centerRect = new Rect((Screen.width - width)/2, (Screen.height - height)/2, width, height);
    GUILayout.BeginArea(centerRect, GUI.skin.box);

    // This needs the skin to define at least one custom style.
    GUILayout.Label("Connecting" + GetConnectingDots(), GUI.skin.customStyles[0]);
    GUILayout.Label("Status: " + PhotonNetwork.connectionStateDetailed);

    GUILayout.EndArea();

    if (PhotonNetwork.inRoom)
    {
      this.enabled = false;
    }
  }


  string GetConnectingDots()
  {
    string dots = string.Empty;
    // The count cycles 0 to 3 three times a second. For example, t = 1.0 gives 3, and t = 1.5
    // gives 4.5 % 4 = 0.5, which floors to 0.
    for (int i = Mathf.FloorToInt(Time.timeSinceLevelLoad*3%4); i > 0; i--)
    {
      dots += " .";
    }

    return dots;
  }
}
