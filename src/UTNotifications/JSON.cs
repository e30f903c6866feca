namespace UTNotifications
{
	/// <summary>
	/// Common JSON functions
	/// </summary>
	public static class JSON 
	{
		/// <summary>
		/// Parse JSON text into a JSONNode structure for easy access.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			// Thin wrapper so callers can write JSON.Parse; all parsing behaviour comes from
			// JSONNode.Parse.
			return JSONNode.Parse(aJSON);
		}
	}
}
