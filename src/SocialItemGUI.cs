/*
 * View references filled by ShopSocialGUI for each friend entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialItemGUI : MonoBehaviour
{
	public Text Name;
	public RawImage Picture;
}
