/*
 * Lets the owning instance despawn its networked bullet once five seconds of frame time have
 * passed.
 */
using UnityEngine;
using Unity.Netcode;
public class BulletScript : NetworkBehaviour
{
    float timer=5.0f;
    void Update()
    {
        if (!IsOwner) return;
       
        timer -= Time.deltaTime;
        if (timer<0)
        {
            
            gameObject.GetComponent<NetworkObject>().Despawn();
        }
    }
}
