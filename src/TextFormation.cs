/// <summary>One placeholder of a text (e.g. "###") and the value that replaces it.</summary>
public class TextFormation
{
	public string token;
	public string value;

	public TextFormation (string token, string value)
	{
		this.token = token;
		this.value = value;
	}
}
