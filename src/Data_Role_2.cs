public class Data_Role_2:Data_Role
{
    public override void AddOneFight(OneTurnFight _otf, OnceFightRole _role)
    {
        base.AddOneFight(_otf, _role);       
        // A round that counts to zero damage stores one charge, which the next count step uses to
        // double damage; the charge is capped at 1.
        _role.ac_countDamageEnd += Talent_Assassin;//告诉 伤害已经讨论过了 基础判断之后
        _role.ac_countDamageBegin += DoubleDamage;//发动伤害 笔基础判断 多两倍伤害    
    }

    public void Talent_Assassin(ref int _damage, OnceFightRole fightRole)
    {
        if (_damage == 0&&GetAttr(buff_tlent)==0)
        {            
            // Unhooked first, so DoubleDamage stays hooked once however often a charge is stored.
            fightRole.ac_countDamageBegin -= DoubleDamage;
            fightRole.ac_countDamageBegin += DoubleDamage;
            SetAttr(buff_tlent, 1);
        }
    }
    string buff_tlent = "蓄力";
    private void DoubleDamage(ref int _dam, OnceFightRole fightRole)
    {
        int num = GetAttr(buff_tlent);
        if (num > 0)
        {
            SetAttr(buff_tlent, num - 1);
            _dam = _dam * 2;
        }
    }
}
