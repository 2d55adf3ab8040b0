using System.Collections.Generic;
using UnityEngine;

//This class is just a class for getting the y positions of the multilayer tilemaps
//Phase zero has the default values
//For layout to see the heights, this class varible always need to be filled
//When it is awaken, it directly kills itself
public class DesingPosition : MonoBehaviour {

    /// <summary>
    /// The capacity of 7 only reserves space. The list still starts empty.
    /// </summary>
    public List<float> YPosition = new List<float>(7);
	
    public void Awake()
    {
        // The object exists only to hold values for layout, so it removes itself as soon as it
        // loads.
        Destroy(gameObject);
    }
}
