/*
 * Component that holds one Overriden flag, false by default.
 */
using UnityEngine;

public class SortEdit : MonoBehaviour 
{
	#region Properties

	public bool Overriden = false;
	#endregion
}
