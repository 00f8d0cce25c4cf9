/*
 * Creates the stored user ID on start, but only when none exists yet, so an existing ID is kept
 * across launches.
 */
using UnityEngine;

public class GDPRIDReporter : MonoBehaviour
{
	void Start()
	{
		if(string.IsNullOrEmpty(GDPRManager.GDPRUserID))
			GDPRManager.GenerateGDPRUserID();
	}
}
