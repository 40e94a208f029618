/*
 * Builds guild and member view models from server JSON, filling absent fields with defaults such
 * as -1 ids and empty strings. GuildInfo also reads its badge sprite name and member cap from the
 * badge and guild level template tables at parse time, so those tables must be loaded before
 * parsing. The president is assembled as a GuildMember from the top-level id plus a nested info
 * object. List members come from GuildMember.CreateFromJsonObject.
 */
using SimpleJson;
using FrameWork;

public class GuildInfo {
	public int ID {
		get;
		set;
	}
	public string Name {
		get;
		set;
	}
	public int BadgeID {
		get;
		set;
	}
    public string BadgeName
    {
        get;
        set;
    }
	public ulong Experience {
		get;
		set;
	}
	public int Level {
		get;
		set;
	}
	public int MemberNumber {
		get;
		set;
	}
	public int MemberTopLimit {
		get;
		set;
	}
	public int MemberLevelLimit {
		get;
		set;
	}
    public int MemberVipLimit
    {
        get;
        set;
    }
	public string Declaration {
		get;
		set;
	}
	public GuildMember President {
		get;
		set;
	}
	public ulong ActiveValue {
		get;
		set;
	}
    /// <summary>
    /// Always false in this code.
    /// </summary>
    public bool IsPuzzleLocked
    {
        get
        {
            return false;
        }
    }
	public static GuildInfo CreateFromJsonObject(JsonObject jo) {
		var ret = new GuildInfo();
		ret.ID = Utils.GetInt(jo, "id", -1);
		ret.Name = Utils.GetString(jo, "name", string.Empty);
		ret.BadgeID = Utils.GetInt(jo, "badge", 1);
        // The badge id defaults to 1 when absent, so a sprite name is still looked up.
        ret.BadgeName = TemplateMgr<GuildBadgeTemplateMgr, GuildBadgeTemplate>.Dic[ret.BadgeID,1].SpriteName;
		ret.Experience = Utils.GetULong(jo, "exp", 0);
		ret.Level = Utils.GetInt(jo, "level", 1);
		ret.Declaration = Utils.GetString(jo, "notice", string.Empty);
		// Entry limits come from the nested entryCriteria object and default to 0 when missing.
		var entryCondition = Utils.GetJson(jo, "entryCriteria");
		ret.MemberLevelLimit = Utils.GetInt(entryCondition, "level", 0);
		ret.MemberVipLimit = Utils.GetInt(entryCondition, "vip_level", 0);

		var president = new GuildMember();
		president.GameID = Utils.GetInt(jo, "president", -1);
		var presidentInfo = Utils.GetJson(jo, "presidentInfo");
		president.HeadPortrait = Utils.GetFaceId(Utils.GetInt(presidentInfo, "faceID", -1));
		president.NickName = Utils.GetString(presidentInfo, "nickName", string.Empty);
		president.VipLevel = Utils.GetInt(presidentInfo, "vip_level", -1);
		president.HeadFrame = Utils.GetHeadFrame(Utils.GetInt(presidentInfo, "achievementID", -1));
		ret.President = president;

		ret.MemberNumber = Utils.GetInt(jo, "member", -1);
		// The member cap is not read from the JSON but from the guild level template for the
		// parsed level, which defaults to 1.
		ret.MemberTopLimit = TemplateMgr<GuildLevelTemplateMgr, GuildLevelTemplate>.Dic[ret.Level, 1].MemberTopLimit;
		ret.ActiveValue = Utils.GetULong(jo, "active", 0);
		return ret;
	}
}

public class GuildMember {
	public int GameID {
		get;
		set;
	}
	public string NickName {
		get;
		set;
	}
	public string HeadPortrait {
		get;
		set;
	}
	public int Level {
		get;
		set;
	}
	public int VipLevel {
		get;
		set;
	}
	public string HeadFrame {
		get;
		set;
	}
	public GuildPost Post {
		get;
		set;
	}
	public ulong Contribution {
		get;
		set;
	}
    public ulong Experience {
        get;
        set;
    }

	public bool IsOnline {
		get;
		set;
	}
    public string LastLoginTime {
        get;
        set;
    }
    public int RedPacketPiece {
        get;
        set;
    }

	/// <summary>
	/// Division binds before subtraction, so lastEntryTime is treated as milliseconds and converted
	/// to seconds before it is taken from the current seconds. Example: now 1,000,000 and
	/// lastEntryTime 999,400,000 give 600 seconds for FomatLoginTime. Position values ParseEnum
	/// cannot map fall back to GuildPost.Member.
	/// </summary>
	public static GuildMember CreateFromJsonObject(JsonObject jo) {
		return new GuildMember()
		{
			GameID = Utils.GetInt(jo, "uid", -1),
			NickName = Utils.GetString(jo, "nickName", string.Empty),
            Experience = Utils.GetULong(jo,"exp",0),
			HeadPortrait = Utils.GetFaceId(Utils.GetInt(jo, "faceID", -1)),
			Level = Utils.GetInt(jo, "level", -1),
			VipLevel = Utils.GetInt(jo, "vip_level", -1),
			HeadFrame = Utils.GetHeadFrame(Utils.GetInt(jo, "achievementID", -1)),
			Contribution = Utils.GetULong(jo, "devote", 0),
			Post = Utils.ParseEnum<GuildPost>(Utils.GetInt(jo, "position", -1), GuildPost.Member),
			IsOnline = Utils.GetBool(jo, "isOnLine", false),
             LastLoginTime = Utils.FomatLoginTime((int)((int)Clock.GetCurrenSeconds - Utils.GetLong(jo, "lastEntryTime", 0) / 1000)),
            RedPacketPiece = Utils.GetInt(jo, "score", -1),
		};
	}
}
