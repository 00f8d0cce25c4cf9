/*
 * MonoBehaviour with an empty Awake, so it runs no code when added.
 */
using UnityEngine;

public class Vibrations : MonoBehaviour
{
    void Awake()
    {
    }
}
