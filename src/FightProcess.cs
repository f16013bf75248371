/*
 * Plays out a round once its four cards reach the fields. For each card in play order (A's first,
 * A's second, B's first, B's second) it shows the card's name and both sides' attack and defence
 * after that card, pausing between steps; then it calls done, which deals the round's damage, and
 * hides.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class FightProcess : MonoBehaviour
{
    public Text processText;

    private WaitForSeconds stepWait = new WaitForSeconds(0.5f);
    private StringBuilder processBuilder = new StringBuilder();

    public void ShowFightProcess(Action done, ref int[] atkdefNums, ref int[] cardIds)
    {
        gameObject.SetActive(true);
        StartCoroutine(ShowSteps(done, atkdefNums, cardIds));
    }

    IEnumerator ShowSteps(Action done, int[] atkdefNums, int[] cardIds)
    {
        processBuilder.Clear();
        // atkdefNums holds A atk, A def, B atk, B def after each of the four cards.
        for (int k = 0; k < 4; k++)
        {
            processBuilder.AppendFormat("{0}：我方 攻{1} 防{2}  敌方 攻{3} 防{4}\n",
                GameManager.GetCardData(cardIds[k]).cardName,
                atkdefNums[4 * k], atkdefNums[4 * k + 1], atkdefNums[4 * k + 2], atkdefNums[4 * k + 3]);
            processText.text = processBuilder.ToString();
            yield return stepWait;
        }
        done?.Invoke();
        gameObject.SetActive(false);
    }
}
