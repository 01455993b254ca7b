/*
 * Shows one mission as a localized description, a done mark and a progress counter, and keeps the
 * slot's starting position so MissionsMenu can slide it away and back.
 */
using UnityEngine;

public class MissionContainer : MonoBehaviour
{
    public tk2dSprite doneSprite;
    public tk2dTextMesh description;
    public tk2dTextMesh counter;

    private Mission mission;
    private Vector3 originalPosition;

    void Awake() {
        // Captured before any tween moves the slot.
        originalPosition = transform.position;
    }

    /// <summary>
    /// SetMission must be called first, because mission is null until then. The localized text is a
    /// format string whose {0} becomes the target, so a target of 50 fills in 50. Containers
    /// without a doneSprite show only the description.
    /// </summary>
    private void UpdateInfo()
    {
        string textString = EvlalixStringManager.sharedManager().getString(mission.GetStringId());
        textString = string.Format(textString, mission.target);
        description.text = textString;
        description.Commit();

        if (doneSprite) {
            mission.UpdateValue();
            doneSprite.gameObject.SetActive(mission.IsWon);

            // One-step missions hide the counter; the others show progress such as 3/10.
            if (mission.target == 1) {
                counter.gameObject.SetActive(false);
            } else {
                counter.gameObject.SetActive(true);

                counter.text = mission.CurrentValue + "/" + mission.target;
                counter.Commit();
            }
        }
    }


    public void SetMission(Mission _mission) 
    {
        mission = _mission;
        UpdateInfo();
    }


    public Vector3 OriginalPosition {
        get {
            return originalPosition;
        } set { 
            originalPosition = value;
        }
    }
}
