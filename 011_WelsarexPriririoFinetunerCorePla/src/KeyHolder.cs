/// <summary>
/// Returns a fixed string of space-separated two-digit hex bytes.
/// </summary>
public class KeyHolder
{
	public string GetKey()
	{
		return key;
	}

	private string key = "00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00";
}
