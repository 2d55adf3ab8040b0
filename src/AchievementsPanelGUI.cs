using RalroRo;
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's parchment of achievements: one row per achievement that is not disabled, made from
/// ElementTemplate, whose children "Icon", "Title", "Description" and "Progress" take the
/// achievement's icon, name, description (or what is still missing) and share done.
/// </summary>
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/AchievementsPanelGUI")]
public class AchievementsPanelGUI : BasePergamenGUI<AchievementsPanelGUI>
{
    public RectTransform Content;
    public GameObject ElementTemplate;

    protected override void init()
    {
        base.init();
        Fill();
    }

    private void Fill()
    {
        ElementTemplate.SetActive(false);
        // Rows of an earlier show are replaced, so the list follows the current counts.
        for (int i = Content.childCount - 1; i >= 0; i--)
        {
            Transform child = Content.GetChild(i);
            if (child.gameObject != ElementTemplate)
            {
                Destroy(child.gameObject);
            }
        }

        foreach (Achievement achievement in Achievements.Instance.AchievementList)
        {
            if (achievement.Disabled)
            {
                continue;
            }

            GameObject element = (GameObject)Instantiate(ElementTemplate);
            element.transform.SetParent(Content, false);
            element.SetActive(true);
            element.transform.Find("Icon").GetComponent<Image>().sprite = achievement.Icon;
            element.transform.Find("Title").GetComponent<Text>().text = achievement.Name.Value;
            element.transform.Find("Description").GetComponent<Text>().text = achievement.Completed ? achievement.Description.Value : achievement.InCompletedDescription.Value;
            element.transform.Find("Progress").GetComponent<Image>().fillAmount = achievement.Completed ? 1 : achievement.Completition;
        }
    }
}
