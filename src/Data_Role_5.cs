/// <summary>
/// Role that starts each fight with a 3-point "护盾" that absorbs incoming damage until it is spent.
/// </summary>
public class Data_Role_5:Data_Role
{
    public override void AddOneFight(OneTurnFight _otf, OnceFightRole _role)
    {
        base.AddOneFight(_otf, _role);
        SetAttr("护盾", 3);
        _role.ac_takeDamageBegin += Masked_Shield;
    }
    public void Masked_Shield(ref int _damage, OnceFightRole fightRole)
    {
        int shield = GetAttr("护盾");
        if (shield > 0)
        {
            int masterShield;
            // Shield 3 against damage 5 leaves damage 2 and shield 0. Against damage 2 it leaves
            // damage 0 and shield 1.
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
