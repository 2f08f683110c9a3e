/*
 * Asset holding one world's effect and bar prefabs for gameplay.
 */
using UnityEngine;

public class WorldSpr : ScriptableObject
{
    public GameObject comet;
    public GameObject explo;
    public GameObject timerBar;
    public GameObject hsBar;
    public GameObject durciceurBar;
}
