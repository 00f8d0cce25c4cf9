/*
 * Hides its object on Awake; its click handler asks ProductManager for a restore.
 */
using UnityEngine;

public class IOSRestoreButton : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void OnRestoreClicked()
    {
        ProductManager.instance.RequestRestore();
    }
}
