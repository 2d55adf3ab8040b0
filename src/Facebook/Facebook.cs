/*
 * Declares Facebook callback delegate signatures and an enum choosing between AddNew and
 * ReturnNull.
 */
using UnityEngine;

namespace Facebook 
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public enum IfNotExist { AddNew, ReturnNull }
	public delegate void FacebookDelegate(FBResult result);
}
