/// <summary>
/// A credit pack in the store, named by its product id; the other values are kept as configured.
/// </summary>
public class PurchasePackage
{
	public string ProductName;
	public float BaseCredits;
	public float Credits;
	public float BonusPercent;
	public float Price;
	public int DisplayOrder;
	public int Badge;

	public PurchasePackage(string productName, float baseCredits, float credits, float bonusPercent, float price, int displayOrder, int badge)
	{
		ProductName = productName;
		BaseCredits = baseCredits;
		Credits = credits;
		BonusPercent = bonusPercent;
		Price = price;
		DisplayOrder = displayOrder;
		Badge = badge;
	}
}
