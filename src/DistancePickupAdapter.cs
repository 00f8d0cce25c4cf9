/*
 * Places a numbered distance marker inside a trigger area and awards its distance to the first
 * player who enters it. Adapters listed in theSameLevel mirror the marker and are marked captured
 * at the same moment, so one area pays its reward once across all its copies. AddMarker must run
 * before an entry can count, because entries are ignored while no marker exists. Disabling removes
 * the marker and clears the award flag.
 */
using UnityEngine;

public class DistancePickupAdapter : MonoBehaviour
{
    public int ammount = 1;
    public DistancePickupAdapter[] theSameLevel;
    private bool awarded = false;
    public DistancePickup distancePickup;

    void OnTriggerEnter2D(Collider2D col)
    {

        if (distancePickup == null)
        {
            return;
        }

        PlayerManager player = col.GetComponentInParent<PlayerManager>();
        // The entering collider itself must carry PlayerLife, with a PlayerManager on it or a
        // parent; the awarded flag makes later entries pay nothing.
        if (col.GetComponent<PlayerLife>() != null && !awarded && player != null)
        {
            player.AddDistance(ammount);
            distancePickup.Captured();

            foreach (var level in theSameLevel)
            {
                level.Capture();
            }

            awarded = true;
        }
    }

    public void Capture()
    {
        distancePickup.Captured();
        awarded = true;
    }

    void OnDisable()
    {
        if (distancePickup != null)
        {
            Destroy(distancePickup.gameObject);
            distancePickup = null;
        }

        awarded = false;
    }

    public void AddMarker(int number)
    {
        GameObject newMark =
            Instantiate(Singleton<PrefabReferences>.Instance.DistanceMarkerNormal, transform.position, transform.rotation);

        newMark.transform.parent = transform;

        CommonMethods.SetZToTransformPosition(
                newMark.transform,
                GlobalSettings.ZPositions.DistanceMarkers);

        distancePickup = newMark.GetComponent<DistancePickup>();
        distancePickup.SetNumber(number);
        distancePickup.SetWidth(GetComponent<BoxCollider2D>().size.x);

        foreach (var level in theSameLevel)
        {
            // Copies are made with AddMarkerCopy, which does not pass the call on, so adapters
            // that list each other do not recurse endlessly.
            level.AddMarkerCopy(number);
        }
    }

    public void AddMarkerCopy(int number)
    {
        GameObject newMark =
            Instantiate(Singleton<PrefabReferences>.Instance.DistanceMarkerNormal, transform.position, transform.rotation);

        newMark.transform.parent = transform;

        CommonMethods.SetZToTransformPosition(
                newMark.transform,
                GlobalSettings.ZPositions.DistanceMarkers);

        distancePickup = newMark.GetComponent<DistancePickup>();
        distancePickup.SetNumber(number);
        distancePickup.SetWidth(GetComponent<BoxCollider2D>().size.x);
    }
}
