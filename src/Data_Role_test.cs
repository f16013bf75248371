/// <summary>
/// Test role that, at each turn fight start, gives a 1-point "护盾" when none is held.
/// </summary>
public class Data_Role_test:Data_Role
{
    public override void AddOneFight(OneTurnFight _otf, OnceFightRole _role)
    {
        _otf.ac_turnFightBegin += GetShield;
    }

    public void GetShield()
    {
        // Only refills an empty shield; a shield already above 0 is left as it is.
        if (GetAttr("护盾") == 0)
        {
            SetAttr("护盾", 1);
        }
    }

    public void Shield(int _damage)
    {
        int shield = GetAttr("护盾");
        if (shield > 0)
        {
            int masterShield;
            if (_damage > shield)
                masterShield = shield;
            else
                masterShield = _damage;
            _damage -= masterShield;
            SetAttr("护盾", 1);
        }
    }
}
