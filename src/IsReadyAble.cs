/*
 * Base for offers that report whether they are ready and whether they could be shown.
 */
using UnityEngine;

public abstract class IsReadyAble : MonoBehaviour
{
    public abstract bool IsReady ();
    public abstract bool CouldBeShow ();
}
