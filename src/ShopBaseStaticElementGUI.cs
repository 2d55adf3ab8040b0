/*
 * Empty HerpElement subclass, used as the base of the shop's static timer widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBaseStaticElementGUI : HerpElement
{
}
