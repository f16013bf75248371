/*
 * Runs the map screen. On Start it registers with GameManager, which then calls StartWithRole to
 * fill the role texts and draw the map. Only the current node (grey) and the next node (red) are
 * shown, joined by a line. The fight button hides this panel before GameManager starts a fight,
 * and EndFight shows it again and redraws from the site as it then stands.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUI : MonoBehaviour
{
    readonly Color color_gery = new Color(0.6431373F, 0.6431373F, 0.6431373F);
    readonly Color color_red = new Color(1, 0.3529412F, 0.3529412F);

    public Image mapImg;
    public Text reasonText;
    public Text describeText;
    public Text roleNameText;

    public EndWord endword;

    public DrawLine line;

    private void Start()
    {
        GameManager.Instacne.mainUI = this;
    }

    public void StartWithRole(Role playRole)
    {
        UpdatePlayRole(playRole);
        endword.Hide();
        ClearMap();
    }

    void ClearMap()
    {
        foreach (Transform child in mapImg.transform)
        {
            child.gameObject.SetActive(false);
        }
        line.gameObject.SetActive(true);
        UpdateLinePos();
    }

    void UpdateLinePos()
    {
        int nowSite = GameManager.Instacne.site;

        Transform nowTran = mapImg.transform.Find(nowSite.ToString());
        line.startPos = nowTran.position;
        nowTran.GetComponent<Image>().color = color_gery;
        nowTran.gameObject.SetActive(true);

        // Same step as GameManager.ReCountSite. Example: site 17 gives (7 + 1) / 2 + 20 = 24.
        // Nodes are found by child name, and if no child has the next number the line is hidden.
        int changeSite = (nowSite % 10 + 1) / 2 + (nowSite / 10 + 1) * 10;
        Transform changeTran = mapImg.transform.Find(changeSite.ToString());
        if (changeTran == null)
        {
            line.gameObject.SetActive(false);
            return;
        }

        line.endPos = changeTran.position;
        changeTran.GetComponent<Image>().color = color_red;
        changeTran.gameObject.SetActive(true);
    }

    public void UpdatePlayRole(Role playRole)
    {
        reasonText.text = GameManager.GetReason(playRole);
        describeText.text = GameManager.GetRoleDescribe(playRole);
        roleNameText.text = playRole.ToString();
    }

    public void ClickFightBtn()
    {
        VoiceManager.Instacne.PlaySound("btn");
        gameObject.SetActive(false);
        GameManager.Instacne.FightStart();
    }

    public void EndFight()
    {
        gameObject.SetActive(true);
        // Reads the current site, so the site must be advanced before this call for the line to
        // move. Earlier nodes are hidden again.
        ClearMap();
    }

    public void GoBack()
    {
        GameManager.Instacne.GoBackMainScene();
    }
}
