/// <summary>
/// Role talent that builds the "节奏" counter that rhythm cards read. It adds 1 each time the role
/// counts positive outgoing damage, and 1 each time it is hit while the opponent's atk and its own
/// def are both nonzero.
/// </summary>
public class Data_Role_4:Data_Role
{
    string attrName = "节奏";
    private int rhythmCount
    {
        // Reading the property inserts a 0 entry when the key is missing.
        get
        {
            int value;
            if (attrDic.TryGetValue(attrName, out value))
            {
                return value;
            }
            attrDic.Add(attrName, 0);
            return 0;
        }
        set
        {
            if (attrDic.ContainsKey(attrName))
            {
                attrDic[attrName] = value;
            }
            else
            {
                attrDic.Add(attrName, value);
            }
        }
    }
    public override void AddOneFight(OneTurnFight _otf, OnceFightRole _role)
    {
        base.AddOneFight(_otf, _role);
        _role.ac_countDamageBegin += Rhythm_DealDamage;
        _role.ac_takeDamageBegin += Rhythm_TakeHit;
        // Reset after base.AddOneFight, which has already cleared the dictionary.
        rhythmCount = 0;
    }
    private void Rhythm_DealDamage(ref int f, OnceFightRole fightRole)
    {
        if(f>0)
            rhythmCount += 1;
    }
    private void Rhythm_TakeHit(ref int f, OnceFightRole fightRole)
    {
        if(opposite.atk!=0&&fightRole.def!=0)
            rhythmCount += 1;
    }
}
