/*
 * Base data for a fighting role: its card pool, max hp, images, and a dictionary of named int
 * attributes that talents and cards read and write. AddOneFight binds the data to one turn fight
 * and one side, then clears the attributes, so subclasses must call it before setting their own.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_Role
{
    /// <summary>
    /// 可抽到的牌
    /// </summary>
    public int[] holdCard;
    public int maxHp;
    public Sprite headIcon;
    public Sprite cardBackImg;
    protected Role roleName;//自身
    public Role RoleName { get { return roleName; } }
    protected OnceFightRole belongFightRole;//记录自身是那方
    protected OnceFightRole opposite//记录自身相反方
    {
        // Picks the other side by comparing belongTurnFight.one with this role by reference, so it
        // needs AddOneFight to have run first.
        get
        {
            if (belongTurnFight.one == belongFightRole)
                return belongTurnFight.two;
            else
                return belongTurnFight.one;
        }
    }
    protected OneTurnFight belongTurnFight;//记录此轮战斗
    /// <summary>
    /// 当加入一个Fight时，应该做的事情（添加事件）
    /// </summary>
    /// <param name="_otf"></param>
    /// <param name="_role"></param>
    public virtual void AddOneFight(OneTurnFight _otf, OnceFightRole _role)     
    {
        belongFightRole = _role;
        belongTurnFight = _otf;
        attrDic.Clear();
      
    }

    //属性
    public Dictionary<string, int> attrDic = new Dictionary<string, int>();
    public int GetAttr(string _attr)
    {
        int value;
        // A missing key reads as 0, so an unset attribute and one set to 0 look the same.
        if (attrDic.TryGetValue(_attr, out value))
        {
            return value;
        }
        return 0;
    }
    public void SetAttr(string _attr, int _value)
    {
        if(attrDic.ContainsKey(_attr))
        {
            attrDic[_attr] = _value;
        }
        else
        {
            attrDic.Add(_attr, _value);
        }
    }
}
