/// <summary>
/// Reward kind of a mail bonus (R_MailMsg.MailBonus[].RewardType); also indexes CStr.HDSTR_0010.
/// </summary>
public enum MailRewardType : byte
{
    NoReward = 0,
    Diamond,
    Gold,
    FriendlyValue,
    Stamina,
    SignBall,
    Card,
    HighRankScouts,
    NomalScouts,
}
