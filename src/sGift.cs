/// <summary>
/// One gifted car part waiting to be seen in the garage.
/// </summary>
public struct sGift {
	public eCar Car { get; set; }
	public eAccesory Accesory { get; set; }
	public int Index { get; set; }
}
