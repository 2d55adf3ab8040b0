/*
 * Shop button whose warn flag never shows.
 */
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

    
public class ShopBaseSocialElementGUI : ShopBaseElementGUI
{
    protected override bool canShowWarn { get { return false; } }
}
