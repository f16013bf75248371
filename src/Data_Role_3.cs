/// <summary>
/// Role talent that survives one lethal hit per fight: it pads hp by 100 before the damage, then
/// restores hp to the value recorded at the start of the turn fight and clears "重生".
/// </summary>
public class Data_Role_3:Data_Role
{
    int lastHpValue;//记录上回合的血量
    public override void AddOneFight(OneTurnFight _otf, OnceFightRole _role)
    {
        base.AddOneFight(_otf, _role);
        _role.ac_takeDamageBegin += Talent_Team1;
        _otf.ac_turnFightBegin += RecordLastHpValue;       //在战斗开始时 记录剩余的血量
        SetAttr("重生", 1);
    }
    void RecordLastHpValue()
    {
        lastHpValue = belongFightRole.nowHp;//记录上个战斗的血量
    }
    public void Talent_Team1(ref int _damage, OnceFightRole fightRole)
    {
        // Damage equal to current hp counts as lethal. The handler unhooks at once, so this
        // triggers only once after AddOneFight.
        if (_damage >= fightRole.nowHp)//在受伤判断处记录
        {
            fightRole.ac_takeDamageBegin -= Talent_Team1;
            fightRole.nowHp =fightRole.nowHp+ 100;
            fightRole.ac_takeDamageEnd += ReCall;//把伤害抵消
        }
    }
    private void ReCall(ref int f, OnceFightRole fightRole)
    {
        fightRole.nowHp = lastHpValue;
        fightRole.ac_takeDamageEnd -= ReCall;
        SetAttr("重生", 0);
    }
}
