/*
 * Inspector holder for cloud prefabs, a cloud count and position and direction ranges; Start and
 * Update have empty bodies.
 */
using UnityEngine;

public class WeatherSystem : MonoBehaviour
{
    public Vector3Range Direction;
    public Vector3Range RandomPos;

    public GameObject[] Clouds;
    public int CloudCount = 30;
    
    void Start()
    {
    
    }
    
    void Update()
    {
    
    }
}
