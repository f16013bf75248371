/*
 * Shows one card on screen: SetCardData copies a card record's name, effect, description and
 * sprite onto the UI, then fetches the card's behaviour object from GameManager by id, so
 * GameManager's tables must already be loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneCard : MonoBehaviour
{
    public RectTransform rectTransform;
    public Image image;
    public Text cardName;
    public Text cardEffect;
    public Text cardDescribe;
    public Image cardImg;

    public Card_base card_base;

    public Data_Card holdCardData;
    public void Awake()
    {
        // Cached for TweenUIImage and the hand slots, which move, scale and tint this card.
        rectTransform = GetComponent<RectTransform>();
        image = GetComponent<Image>();
    }

    public void SetSacle(float _scale)
    {
        transform.localScale = new Vector3(_scale, _scale, 1);
    }

    public void SetCardData(Data_Card _data)
    {
        holdCardData = _data;

        cardName.text = _data.cardName;
        cardEffect.text = _data.cardEffect;
        cardDescribe.text = _data.cardDescribe;
        cardImg.sprite = _data.cardSprite;

        card_base = GameManager.Instacne.GetCardBase(_data.cardId);
    }

    public void WhenCardClicked()
    {

    }

}
