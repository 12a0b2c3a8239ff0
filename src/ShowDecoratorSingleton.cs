public static class ShowDecoratorSingleton
{
	private static ShowDecorator _instance;

	// Made once, on first use.
	public static ShowDecorator Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ShowDecorator();
			}
			return _instance;
		}
	}
}
