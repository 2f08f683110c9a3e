/*
 * Asset holding one world's briques prefabs, socle, suspendu and music.
 */
using UnityEngine;

public class WorldRes : ScriptableObject
{
    public GameObject[] briques;
    public GameObject socle;
    public GameObject suspendu;
    public AudioClip music;
}
