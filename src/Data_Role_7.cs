/// <summary>
/// Role that marks "使者" and, when the fifth turn fight ends, sets its hp to 100 if hp is not 0.
/// </summary>
public class Data_Role_7 : Data_Role                //信使角色
{
    public override void AddOneFight(OneTurnFight _otf, OnceFightRole _role)
    {
        base.AddOneFight(_otf, _role);
        SetAttr("使者", 1);
        _otf.ac_turnFightEnd += Ac_turnFightEnd;
    }

    private void Ac_turnFightEnd(OneTurnFight turnFight)
    {
        if (turnFight.TurnCount == 5)
        {
            if (belongFightRole.nowHp != 0)//当信使未死亡时, 第五回合战斗结束时，将自身回复至100
            {
                belongFightRole.nowHp = 100;
            }
            // Unhooks only on turn 5, so the check repeats at the end of each earlier turn fight.
            turnFight.ac_turnFightEnd -= Ac_turnFightEnd;
        }
    }
}
