// Stand-in for the Soomla Store's VirtualCurrency (name, description, item id), which the store-assets class
// still constructs; src names it without Soomla's namespace, so it stands in the global namespace.
public class VirtualCurrency
{
	public VirtualCurrency(string name, string description, string itemId)
	{
	}
}
