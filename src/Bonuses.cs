/// <summary>
/// The bonuses a tank can get from a bonus cube. TankScript.GiveMeBonus switches on
/// random.Next(7), so the seven members are numbered 0 to 6.
/// </summary>
public enum Bonuses
{
    ResetActionsCount1,
    ResetActionsCount2,
    ResetActionsCount3,
    ResetActionsCount4,
    ActionsCountPlusOne,
    HealthRefill,
    HideWalls
}
