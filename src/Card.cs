/*
 * Shared game data types: a card record with id, name, effect text, description and sprite, the
 * phases of a fight, and the selectable roles.
 */
using UnityEngine.UI;
using UnityEngine;
using Newtonsoft.Json;

public struct Data_Card
{
    public int cardId;
    public string cardName;
    public string cardEffect;
    public string cardDescribe;
    public Sprite cardSprite;
}
public enum FightState
{
    none,
    word,
    draw,
    show,
    count,
    oneTurnEnd,
    end
}
public enum Role
{
    test,
    Knight,//骑士
    Assassin,//刺客
    Team,//组合
    Rhythm,//节奏
    Masked,//面具
    Revenge,//复仇
    Envoy,//遣使
    Trap,//陷阱
    None//未选择
}
