/*
 * Tags a pickup with its powerup type and an assigned spawn point.
 */
using UnityEngine;

public class Powerup : MonoBehaviour
{
    public PowerupType PowerupType;
    private PowerupSpawnPoint _spawnPoint;

    public PowerupSpawnPoint SpawnPoint {  get { return _spawnPoint; } set { _spawnPoint = value;} }
}
