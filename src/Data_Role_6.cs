/// <summary>
/// Role with no talent; it only runs the base fight setup.
/// </summary>
public class Data_Role_6:Data_Role
{
    public override void AddOneFight(OneTurnFight _otf, OnceFightRole _role)
    {
        base.AddOneFight(_otf, _role);
    }
}
