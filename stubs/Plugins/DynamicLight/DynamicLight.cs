// Stand-in for the 2D dynamic light plug-in: the light component whose material the game animates (nothing is lit).
using UnityEngine;

public class DynamicLight : MonoBehaviour
{
    public Material lightMaterial;
}
