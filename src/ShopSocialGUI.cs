/*
 * Social panel that lists Facebook friends in a scroll view. The list is rebuilt at init, on every
 * enable, and after the friends are fetched following a login.
 */
using UnityEngine;
using UnityEngine.UI;

[RalroRo.Attributes.RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/ShopPanels/Social")]
public class ShopSocialGUI : ShopGUI<ShopSocialGUI>
{
    public OptimizedVerticalScrollRect SRect;

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();

        FillFriends();
        FacebookManager.OnFacebookLogin -= OnLogin;
        FacebookManager.OnFacebookLogin += OnLogin;

        if (FacebookManager.IsLoggedIn)
        {
            // OnLogin ignores its argument, so passing null runs the same fetch as a real login
            // event.
            OnLogin(null);
        }
    }

    void OnLogin(FBResult obj)
    {
        if (FacebookManager.IsLoggedIn)
        {
            FacebookManager.GetFriends(
                true,
                () =>
                {
                    FillFriends();
                });
        }
    }

    public void OnEnable()
    {
        FillFriends();
    }

    /// <summary>
    /// Setup, Fill, the AddElement calls and Finish run in this order each time. A null or empty
    /// friend list still ends with Finish, which gives an empty list.
    /// </summary>
    void FillFriends()
    {
        Debug.Log("FillFriends");
        SRect.Setup();

        SRect.Fill = ItemCopy;

        if (FacebookManager.Friends != null)
        {
            if (FacebookManager.Friends.Count > 0)
            {
                for (int i = 0; i < FacebookManager.Friends.Count; i++)
                {
                    SRect.AddElement(FacebookManager.Friends[i]);
                }
            }
        }

        SRect.Finish();   
    }

    /// <summary>
    /// Fill callback; the cast holds because FillFriends adds only FacebookFriend objects.
    /// </summary>
    void ItemCopy(object from, Component to)
    {
        FacebookManager.FacebookFriend student = (FacebookManager.FacebookFriend)from;

        SocialItemGUI item = to.GetComponent<SocialItemGUI>();

        item.Name.text = student.Name;

        item.Picture.texture = student.Image;
    }
}
