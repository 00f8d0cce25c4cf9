/*
 * Common base for animations that other components poll through IsFinished to learn when they have
 * ended.
 */
using UnityEngine;

public abstract class FinishableAnimation : MonoBehaviour
{
    public abstract bool IsFinished();
}
