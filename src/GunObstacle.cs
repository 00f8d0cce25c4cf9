using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GunObstacle : MonoBehaviour
{
    [SerializeField] GameObject bulletPrefab;
    [SerializeField] float frequency;
    [SerializeField] float bulletLifeTime;
    [SerializeField] Vector3 bulletDirection;

    List<GameObject> bullets; Coroutine coroutine;

    void OnEnable() 
    {
        bullets = new List<GameObject>();
        coroutine = StartCoroutine(shooting());
    }

    IEnumerator shooting() 
    {
        // Seconds between shots. Frequency 2 gives a period of 0.5; zero frequency gives an
        // infinite period.
        float period = 1.0f / frequency; 
        //waiting for synchonization from beggining
        // Waits until the next multiple of the period on the shared clock, however late the gun is
        // enabled. With period 0.5 and time 2.2 it waits 0.3, so every gun with the same frequency
        // fires on the same beat.
        float timeToWait = period - (ObstaclesTime.time % period);
        yield return new WaitForSeconds(timeToWait);

        while (true) 
        {
            // Bullets that ended are dropped, so the list holds only live ones.
            bullets.RemoveAll(b => b == null);
            bullets.Add(Instantiate(bulletPrefab, transform.position, transform.rotation));
            Bullet bullet = bullets[bullets.Count - 1].GetComponent<Bullet>();
            bullet.Lifetime = bulletLifeTime;
            bullet.Direction = bulletDirection;
            bullet.StartBullet();
            // Parenting bullets to the gun puts them under this object's hierarchy.
            bullet.transform.parent = transform;
            yield return new WaitForSeconds(period);
        }
    }

    void OnDisable() 
    {
        // StopCoroutine needs the handle from OnEnable; OnDisable always follows an OnEnable.
        StopCoroutine(coroutine);
        coroutine = null;
        bullets.Clear();
    }
}
