/*
 * Asset holding one world's four gameplay sound effect clips.
 */
using UnityEngine;

public class WorldSnd : ScriptableObject
{
    public AudioClip stack;
    public AudioClip blast2;
    public AudioClip bonus1;
    public AudioClip error;
}
