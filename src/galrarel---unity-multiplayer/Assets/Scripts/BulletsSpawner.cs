/*
 * When the owner right-clicks, this spawns a networked bullet that moves along this object's
 * forward axis. A host spawns it directly, and a client asks the server through an RPC.
 */
using UnityEngine;
using Unity.Netcode;
public class BulletsSpawner : NetworkBehaviour
{
    [SerializeField] float speed = 1;

    [SerializeField] GameObject BullerPrefab;
    void Update()
    {
        if (!IsOwner) return;
        
        if (Input.GetMouseButtonDown(1))
        {
           
            if (IsServer) SpawnBullet();
            else SpawnBulletServerRpc();

        }
    }

    [ServerRpc(RequireOwnership = true)]
    void SpawnBulletServerRpc()
    {
        SpawnBullet();
    }

    void SpawnBullet()
    {
        GameObject bullet = Instantiate(BullerPrefab, transform.position, transform.rotation);
        bullet.GetComponent<Rigidbody>().velocity = transform.forward * speed;
        // Spawn runs on the server in both paths, because the RPC body executes there.
        bullet.GetComponent<NetworkObject>().Spawn();
        
        
    }
}
