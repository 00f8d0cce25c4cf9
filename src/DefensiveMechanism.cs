/*
 * After a one-second wait, and only while the shop screen is inactive, reports the memory use of
 * matching atlas textures through the linked ErrorLoger. Each report gives the texture name and
 * its runtime size in bytes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

public class DefensiveMechanism : MonoBehaviour
{
    [SerializeField]
    private ErrorLoger errorLoger;
    [SerializeField]
    private List<string> spriteAtlasName;
    [SerializeField]
    private GameObject shopScreen;

    public void FindTextures()
    {
    }

    private System.Collections.IEnumerator FindUnloadTexture()
    {
        yield return new WaitForSeconds(1f);

        if (!shopScreen.activeInHierarchy)
        {
            // FindObjectsOfTypeAll returns every loaded Texture, including ones no active scene
            // object references, so atlases still held in memory are found.
            Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture));
            foreach (Object o in textures)
            {
                Texture t = (Texture)o;

                if (t.name.Contains("Atlas"))
                {                
                    // A texture whose name contains several listed atlas names is reported once
                    // for each of them.
                    foreach (string str in spriteAtlasName)
                    {
                        if (t.name.Contains(str))
                        {
                            string message = "Texture object " + t.name + " using: " + Profiler.GetRuntimeMemorySize(t) + "Bytes";
                            errorLoger.ShowError(message);
                        }
                    }
                }
            }
        }
        yield return 0;
    }
}
