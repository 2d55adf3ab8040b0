/*
 * Asks the API server for the current user's role and keeps the parsed Role in a static field.
 * IsAdmin combines that role with a local settings check, and a positive answer after CheckRole
 * opens the LogManagerGUI singleton.
 */
using RalroRo;
using RalroRo.Extensions;
using RalroRo.Helpers;
using RalroRo.Settings.Component;
using UnityEngine;

public class RoleManager
{
    static RoleManager m_instance;
    static Role CurrentRole;
    public static RoleManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new RoleManager();
            }
            return m_instance;
        }
    }

    #region URL functions

    public static string GetRoleCheckURL()
    {
        return string.Format("{0}/controller.php?operation=CheckRole&userid={1}",
                             URLHelper.BaseApiURL,
                             LoginManager.UserId);
    }

    #endregion

    public static void CheckRole()
    {
        // When the first callback argument is false nothing changes; an empty body also leaves any
        // earlier CurrentRole in place.
        NetworkController.GET(GetRoleCheckURL(), (l, www) =>
            {
                if (!l)
                {
                    return;
                }

                Debug.Log(GetRoleCheckURL());
                Debug.Log("Role Checking: " + www.text);

                if (!string.IsNullOrEmpty(www.text))
                {
                    Debug.Log("Role Checking unpacked: " + NetworkController.UnPackPostData(www.text));
                    CurrentRole = NetworkController.UnPackPostData(www.text).FromJsonString<Role>();

                    // Read through IsAdmin, so the settings check can trigger OnIsAdmin even when
                    // the parsed role is not admin.
                    if (Instance.IsAdmin)
                    {
                        Instance.OnIsAdmin();
                    }
                }

                Debug.Log("Are we admins: " + Instance.IsAdmin);
            });
    }
    public bool IsAdmin
    {
        get
        {
            bool adminToken = false;

            if (CurrentRole != null)
            {
                adminToken = CurrentRole.IsAdmin;
            }

            ValidateAdmin(ref adminToken);

            return adminToken;
        }
    }

    private void OnIsAdmin()
    {
        RalroRoSingleton<LogManagerGUI>.Init();
    }

    private void ValidateAdmin(ref bool adminToken)
    {
        // Any URLNamespaceSelected above 0 forces true, e.g. CurrentRole null with namespace 1
        // gives IsAdmin true; only namespace 0 or below leaves the server role in charge.
        if (ComponentSettings.Instance.URLNamespaceSelected > 0)
        {
            adminToken = true;
        }
    }
}
