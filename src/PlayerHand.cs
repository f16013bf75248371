/*
 * Holds six card slots found as child objects and tracks one selected card. On confirm it plays
 * that card plus a random other visible slot through the owning role's ShowCard. Inactive slots
 * count as empty, so drawing fills one and clearing empties all.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerHand : MonoBehaviour
{
    [HideInInspector]public RectTransform rectTransform;
    OnceFightRole belongFightRole;
    [HideInInspector]public OneHandCard thisHandChooseCard;
    List<OneHandCard> allHandCard = new List<OneHandCard>(6);

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        // Expects at least six child card slots, each linked back to this hand.
        for (int i = 0; i < transform.childCount; i++)
        {
            allHandCard.Add(transform.GetChild(i).GetComponent<OneHandCard>());
        }
        for(int i=0;i<6;i++)
        {
            allHandCard[i].belongHnad = this;
        }
    }

    public void SetFightRole(OnceFightRole _ofr)
    {
        belongFightRole = _ofr;
        thisHandChooseCard = null;
    }

    /// <summary>
    /// Picking the current card again deselects it, while picking another unselects the previous
    /// one first.
    /// </summary>
    public void SetHandChooseCard(OneHandCard one)
    {
        if (one == thisHandChooseCard)
        {
            thisHandChooseCard = null;
            return;
        }
        if(thisHandChooseCard != null)
        {
            thisHandChooseCard.UnChose();
        }
        thisHandChooseCard = one;
    }

    public void Confirm()
    {
        if(thisHandChooseCard != null)
        {
            belongFightRole.ShowCard(thisHandChooseCard.OnPlayThisCard());
            OneHandCard _o=thisHandChooseCard;
            int _max = 6;
            // Draws slot indices without repeats: a picked index swaps to the end and _max
            // shrinks, so with _max 6, picking index 2 moves it to 5. Needs another visible card.
            while(_o== thisHandChooseCard || !_o.gameObject.activeSelf)
            {
                int _i= Random.Range(0, _max);
                int _t = rangeChooseArray[_i];
                _o = allHandCard[_t];
                _max--;
                rangeChooseArray[_i] = rangeChooseArray[_max];
                rangeChooseArray[_max] = _t;
            }
            belongFightRole.ShowCard(_o.OnPlayThisCard());
            thisHandChooseCard = null;
        }
    }

    int[] rangeChooseArray= { 0, 1, 2, 3, 4, 5 };

    /// <summary>
    /// Fills the first inactive slot, and with none the card is ignored.
    /// </summary>
    public void GetOneCard(OneCard _cardId)
    {

        for (int i = 0; i < allHandCard.Count; i++)
        {
            if (!allHandCard[i].gameObject.activeSelf)
            {
                allHandCard[i].SetCardId(_cardId);
                return;
            }
        }
    }

    public void Clear()
    {
        thisHandChooseCard = null;
        foreach(Transform t in transform)
        {
            // Playing out a held card hides its slot; the card itself is hidden with it.
            OneCard held = t.GetComponent<OneHandCard>().OnPlayThisCard();
            if (held != null) held.gameObject.SetActive(false);
        }
    }
}
