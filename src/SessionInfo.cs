/*
 * Tracks the coins and distance of the current session in AntiHackInt holders, which are zeroed on
 * Awake and Restart, and counts deaths in each explored section. When GameManager reports a death,
 * the section named by LastSectionName gets one more death in PlayerPrefsAdapter's list, and the
 * list is saved back. The count is skipped if a resurrection happened after LastSectionName was
 * last set to a non-null value.
 */
using UnityEngine;

public class SessionInfo : Singleton<SessionInfo> {
    private AntiHackInt sessionDistance = new AntiHackInt();
    private AntiHackInt sessionCoins = new AntiHackInt();

    public int SessionCoins {
        get { return sessionCoins.p_value; }
        set { sessionCoins.p_value = value; }
    }

    public int SessionDistance {
        get { return sessionDistance.p_value; }
        set { sessionDistance.p_value = value; }
    }
    private string lastSectionName;
    public string LastSectionName {
        get {
            return lastSectionName;
        }
        set {
            // Entering a named section clears the resurrection flag; assigning null leaves the
            // flag as it was.
            if (value != null) {
                isRessurect = false;
            }

            lastSectionName = value;
        }
    }
    private bool isRessurect = false;

    new void Awake() {
        base.Awake();
        SessionCoins = 0;
        SessionDistance = 0;
    }

    private void Start() {
        GameManager.OnPlayerDied += updateExploredSectionInfo;
        GameManager.OnPlayerRessurection += () => { isRessurect = true; };
    }

    private void updateExploredSectionInfo() {
        var sections = PlayerPrefsAdapter.ExploredSections;
        // If no section has the stored name, the saved list is left untouched.
        var section = sections.Find(x => x.name == lastSectionName);
        if (!isRessurect && section != null) {
            section.deaths++;
            PlayerPrefsAdapter.ExploredSections = sections;
        }
    }

    public void Restart() {
        SessionDistance = 0;
        SessionCoins = 0;
    }
}
