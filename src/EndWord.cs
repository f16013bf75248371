/*
 * The ending panel of the Main scene, outside MainUI's panel. GameManager shows it with the current
 * role's ending lines when the fight button is pressed at node 51; MainUI hides it when the map is
 * drawn. Its back button is wired to MainUI.GoBack.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndWord : MonoBehaviour
{
    public Text endText;

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowEndWord(string[] words)
    {
        gameObject.SetActive(true);
        endText.text = string.Join("\n", words);
    }
}
