/*
 * A slot in a player's hand that carries one OneCard; the card is not parented to the slot but is
 * moved to the slot's position every frame. Clicking previews the card in the fight's display card
 * and, only in the show fight state, toggles selection. Selecting starts a white-grey flash,
 * deselecting stops it, and both report to the owning PlayerHand. Playing the card returns the
 * OneCard to the caller and hides the slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OneHandCard : MonoBehaviour
{

    public OneCard HoldCard => holdOneCard;

    Image selfImg;

    private OneCard holdOneCard;

    bool isChose;

    readonly float flashTime = 0.6f;
    readonly Color lightgray = new Color(0.8F, 0.8F, 0.8F);

    [HideInInspector]
    public PlayerHand belongHnad;

    #region 基础函数
    private void Awake()
    {
        selfImg = GetComponent<Image>();
    }

    private void Start()
    {

    }

    private void Update()
    {
        if (holdOneCard != null)
        {
            holdOneCard.transform.position = transform.position;
        }
    }
    #endregion

    /// <summary>
    /// 设置当前卡片
    /// </summary>
    /// <param name="_cardId"></param>
    public void SetCardId(OneCard _cardId)
    {
        // Moving to the last sibling draws this slot after its siblings; selection and tint are
        // reset because a slot is hidden after play and filled again here.
        transform.SetAsLastSibling();
        gameObject.SetActive(true);

        holdOneCard = _cardId;
        isChose = false;
        holdOneCard.image.color = Color.white;
        _cardId.transform.position = transform.position;
    }

    /// <summary>
    /// 被点击
    /// </summary>
    public void OnClick()
    {
        // The preview is shown before the state check, so a card can be inspected in any fight
        // state.
        DisplayTheCard();
        if (GameManager.Instacne.fightManager.fightState != FightState.show)
            return;
        if (isChose)
        {
            UnChose();
        }
        else
        {
            Flash();
            isChose = true;
            belongHnad.SetHandChooseCard(this);
        }
    }

    /// <summary>
    /// 取消选择
    /// </summary>
    public void UnChose()
    {
        FlashEnd();
        isChose = false;
        belongHnad.SetHandChooseCard(this);
    }

    public void DisplayTheCard()
    {
        OneCard display = GameManager.Instacne.fightManager.displayCard;
        if (this != display)
        {
            if (!display.gameObject.activeSelf)
            {
                display.gameObject.SetActive(true);
            }

            display.SetCardData(holdOneCard.holdCardData);
        }
    }

    /// <summary>
    /// 闪烁
    /// </summary>
    private void Flash()
    {
        StartCoroutine(FlashFun());
    }

    IEnumerator FlashFun()
    {
        float st = Time.time;
        Color lerpColor;
        while (true)
        {
            float s = (Time.time - st) / flashTime;

            // One cycle takes 2 * flashTime = 1.2 s, white to light grey and back. Example: at 0.9
            // s, s = 1.5 becomes 0.5, so the colour is halfway from grey to white.
            s %= 2;
            if (s > 1)
            {
                s--;
                lerpColor = Color.Lerp(lightgray, Color.white, s);
                holdOneCard.image.color = lerpColor;
            }
            else
            {
                lerpColor = Color.Lerp(Color.white, lightgray, s);
                holdOneCard.image.color = lerpColor;
            }

            yield return null;
        }
    }
    

    /// <summary>
    /// 闪烁结束
    /// </summary>
    private void FlashEnd()
    {
        if (holdOneCard != null)
        {
            holdOneCard.image.color = Color.white;
            // Stops every coroutine on this slot, which here is only the flash loop, since that
            // loop never ends by itself.
            StopAllCoroutines();
        }
    }
    /// <summary>
    /// 当使用了这张卡
    /// </summary>
    public OneCard OnPlayThisCard()
    {
        FlashEnd();
        OneCard bk = holdOneCard;
        holdOneCard = null;
        gameObject.SetActive(false);
        return bk;
    }

    #region 监听
    private void OnDisable()
    {
        // While a card is still held, disabling the slot stops the flash and restores white.
        FlashEnd();
    }
    /// <summary>
    /// 当鼠标进入
    /// </summary>
    public void OnPointerEnter()
    {
    }
    #endregion
}
