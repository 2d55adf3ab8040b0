/*
 * Declares an empty UI behaviour component that adds no members.
 */
using UnityEngine.EventSystems;

public class Fly : UIBehaviour
{
}
