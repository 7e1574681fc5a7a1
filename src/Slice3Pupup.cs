using UnityEngine;

/// <summary>
/// The stretchable box behind an NPC speech bubble (InfoBubble): a heading, a message and the
/// sliced background "slice9". UpdateScreen sizes the background around the texts, at least
/// MinWidth wide and AdditionalHeight taller than the text, and returns that size in world units.
/// </summary>
public class Slice3Pupup : MonoBehaviour
{
	public SpriteText Heading;
	public SpriteText Msg;
	public Transform Slice9Trans;
	public float MinWidth = 0f;
	public float AdditionalHeight = 0f;

	/// <summary>
	/// Width of one character and height of one line, as a share of SpriteText.characterSize.
	/// </summary>
	private const float CHAR_WIDTH = 0.5f;
	private const float LINE_HEIGHT = 1.1f;

	void Awake()
	{
		GetAllHandlers();
	}

	/// <summary>
	/// Finds the parts not linked in the prefab.
	/// </summary>
	public void GetAllHandlers()
	{
		if (Slice9Trans == null)
			Slice9Trans = transform.Find("slice9");
		if (Heading == null)
			Heading = transform.Find("heading").GetComponent<SpriteText>();
		if (Msg == null)
			Msg = transform.Find("msg").GetComponent<SpriteText>();
	}

	public Vector2 UpdateScreen()
	{
		Vector2 msgSize = MeasureText(Msg);
		Vector2 headingSize = MeasureText(Heading);

		float width = Mathf.Max(MinWidth, Mathf.Max(msgSize.x, headingSize.x));
		float height = msgSize.y + headingSize.y + AdditionalHeight;

		if (Slice9Trans != null)
			Slice9Trans.localScale = new Vector3(width, height, 1f);

		return new Vector2(width, height);
	}

	private Vector2 MeasureText(SpriteText text)
	{
		if (text == null || string.IsNullOrEmpty(text.Text))
			return Vector2.zero;

		string[] lines = text.Text.Split('\n');
		int longest = 0;
		for (int i = 0; i < lines.Length; i++)
			longest = Mathf.Max(longest, lines[i].Length);

		return new Vector2(longest * text.characterSize * CHAR_WIDTH, lines.Length * text.characterSize * LINE_HEIGHT);
	}
}
