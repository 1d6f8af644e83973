/*
 * Inspector-filled bundle of one environment's name, background, platform, wall and weather.
 */
using UnityEngine;

public class EnvironmentKit : MonoBehaviour {
    public string kitName;
    public Sprite background;
    public GameObject platform;
    public GameObject wall;
    public GameObject weatherParticles;
}
