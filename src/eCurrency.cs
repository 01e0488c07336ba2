/// <summary>
/// The two store currencies: coin1 (coins) and coin2 (ingots). The name is the currency id.
/// </summary>
public enum eCurrency {
	coin1,
	coin2
}
