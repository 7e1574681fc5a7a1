/// <summary>
/// A friend's profile as the graph answers "&lt;id&gt;?fields=first_name,picture" (decoded by
/// Prime31.Json.decodeObject).
/// </summary>
public class FacebookFriendData
{
	public string id;
	public string name;
	public string first_name;
	public Prime31.FacebookPicture picture;
}
