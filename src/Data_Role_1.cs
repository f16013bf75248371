/// <summary>
/// Role talent: at each turn fight start it heals 1 if hurt, otherwise it grants a 1-point "护盾" if
/// none is left, and that shield absorbs incoming damage in ac_takeDamageBegin.
/// </summary>
public class Data_Role_1:Data_Role
{
    public override void AddOneFight(OneTurnFight _otf, OnceFightRole _role)
    {
        base.AddOneFight(_otf, _role);

        _otf.ac_turnFightBegin += Talent_Kinght;
        _role.ac_takeDamageBegin += Kinght_Shield;
    }

    public void Talent_Kinght()
    {
        if(belongFightRole.nowHp<belongFightRole.data.maxHp)
        {
            belongFightRole.RecoverHp(1);
        }
        else
        {
            if (GetAttr("护盾") == 0)
            {
                SetAttr("护盾", 1);
            }
        }
    }
    public void Kinght_Shield(ref int _damage,OnceFightRole fightRole)
    {
        int shield = GetAttr("护盾");
        if(shield>0)
        {
            int masterShield;
            // Absorbs as much as the shield holds. Shield 1 against damage 3 leaves damage 2 and
            // shield 0.
            if (_damage > shield)
                masterShield = shield;
            else
                masterShield = _damage;
            _damage -= masterShield;
            shield -= masterShield;
            SetAttr("护盾", shield);
        }
    }
}
