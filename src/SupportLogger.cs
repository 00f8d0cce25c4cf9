/*
 * Creates one persistent "PunSupportLogger" object holding SupportLogging. It is found by name, so
 * later instances reuse it.
 */
using UnityEngine;


public class SupportLogger : MonoBehaviour
{
  public bool LogTrafficStats = true;
  
  public void Start()
  {
    GameObject logger = GameObject.Find("PunSupportLogger");
    if (logger == null)
    {
      logger = new GameObject("PunSupportLogger");
      DontDestroyOnLoad(logger);

      SupportLogging supportComponent = logger.AddComponent<SupportLogging>();
      // The flag is copied only when the object is created.
      supportComponent.LogTrafficStats = this.LogTrafficStats;
    }
  }
}
