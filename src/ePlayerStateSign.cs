/// <summary>
/// State sign ids (PlayerData.StaticSign) the client tests. A finished guide's sign equals the
/// guide id UI_Mask sends in 2-9 (battle 11, skill 12).
/// </summary>
public enum ePlayerStateSign
{
    FirstDepositBonus = 1,      // 首儲加贈已領
    RookieSkill = 12,           // 技能新手引導已完成
}
