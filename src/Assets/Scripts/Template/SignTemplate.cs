/*
 * Builds one sign-in reward from the "award" and "active" objects. Each key and value pair is
 * parsed into integers and becomes an Item.
 */
using FrameWork;
using SimpleJson;

public class SignTemplate : ITemplate
{
	public int ID {
		private set;
		get;
	}

	public Item AwardItem {
		private set;
		get;
	}

	public Item UserActivity {
		private set;
		get;
	}

	public SignTemplate ()
	{

	}

	public void Analysic (int templateId, JsonObject js)
	{
		JsonObject jsAward = Utils.GetJson (js, "award");
		JsonObject jsActive = Utils.GetJson (js, "active");
		// Every pair overwrites AwardItem, so it ends up holding the last pair visited, and it
		// stays null if no pair is visited.
		Utils.ForEach (jsAward, (s, o) => {
			AwardItem = new Item (Utils.TryParseInt (s), Utils.TryParseInt (o));
		});
		Utils.ForEach (jsActive, (s, o) => {
			UserActivity = new Item (Utils.TryParseInt (s), Utils.TryParseInt (o));
		});
		ID = templateId;
	}
}
