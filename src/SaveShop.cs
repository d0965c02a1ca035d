/// <summary>
/// Purchase flags. Each is false until a purchase of its item sets it.
/// </summary>
public static class SaveShop
{
	/// <summary>
	/// ShopWindow.Open sets each flag by its product's index in productIds, and
	/// TuningsAndInstruments.Locked reads them by field name from a tuning's pack, so a pack name
	/// must match a field name exactly.
	/// </summary>
	public static bool proVersion;
	public static bool chordsAllOpen;
	public static bool openChordsOpen;
	public static bool powerChordsOpen;
	public static bool seventhChordsOpen;
	public static bool aShapeChordsOpen;
	public static bool eShapeChordsOpen;
	/// <summary>
	/// Like proVersion, this makes Locked treat every tuning as unlocked.
	/// </summary>
	public static bool guitarCustomOpen;
	public static bool bundle1Open;
	public static bool bundle2Open;
	public static bool ukulele1Open;
	public static bool bass41Open;
	public static bool banjo41Open;
	public static bool guitar71Open;
	public static bool guitar121Open;
	public static bool balalaika1Open;
	public static bool violin1Open;
	public static bool guitars1Open;
	public static bool otherInstr1Open;
	public static bool mandolin1Open;
}
