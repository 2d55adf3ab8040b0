/*
 * Empty Start and Update methods; this component adds no behaviour.
 */
using UnityEngine;

public class LogGUI : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
