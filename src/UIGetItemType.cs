/// <summary>
/// Five item-grant kinds numbered from zero, from Reward at 0 to ADReward at 4.
/// </summary>
public enum UIGetItemType
{
	Reward,
	Attendance,
	BuyShop,
	RateHint,
    ADReward,
}
