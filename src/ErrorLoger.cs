/*
 * Holds a serialized error object and a ShowError method taking a message.
 */
using UnityEngine;

public class ErrorLoger : MonoBehaviour
{
    [SerializeField]
    private GameObject error;



    public void ShowError(string message)
    {
    }
}
