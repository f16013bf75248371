/// <summary>
/// Role that marks "强化" and gains 1 atk each time ac_effectCountBegin fires.
/// </summary>
public class Data_Role_8 : Data_Role                       //穷人角色
{
    public override void AddOneFight(OneTurnFight _otf, OnceFightRole _role)
    {
        base.AddOneFight(_otf, _role);
        SetAttr("强化", 1);
        _otf.ac_effectCountBegin += _otf_ac_effectCountBegin;//牌伤害发挥 初期阶段
    }

    private void _otf_ac_effectCountBegin(OneTurnFight obj)                      //穷人能力天赋，每回合开始，自身会额外获得1点攻击力
    {
        // The handler stays attached, so the bonus repeats on each firing.
        belongFightRole.atk += 1;
    }
}
