/// <summary>
/// Weapon kind of an item (its ushort item kind); ClientData maps each to an attack speed.
/// </summary>
public enum WeaponType : ushort
{
    Sword_and_Shield = 1,
    Great_Sword,
    Dual_Dagger,
    Twin_Guns,
    Bow,
    Magic_Instrument,
    Metal_Cestus,
    Staff,
    Machine,
}
