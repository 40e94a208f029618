/// <summary>
/// 子弹模板
/// </summary>
public class BulletTemplate : FrameWork.ITemplate
{
    /// <summary>
    /// Copies 19 fields from the JSON object, each under a key spelled exactly like its property.
    /// Renaming a property therefore does not change the key it reads.
    /// </summary>
    public void Analysic(int id, SimpleJson.JsonObject js)
    {
        ID = id;
        // The bullet count and the radian are read as ints; the speed, the net range and the three
        // times are read as floats.
        bulletNum = Utils.GetInt(js, "bulletNum");
        bulletRadian = Utils.GetInt(js, "bulletRadian");
        // Paths and sound names are stored as read, with no Localization lookup.
        bulletPath = Utils.GetString(js, "bulletPath");
        fireSoundPath = Utils.GetString(js, "fireSoundPath");
        soundBoy = Utils.GetString(js, "soundBoy");
        soundGirl = Utils.GetString(js, "soundGirl");
        bulletSpeed = Utils.GetFloat(js, "bulletSpeed");
        particlePath = Utils.GetString(js, "particlePath");
        activeUI = Utils.GetString(js, "activeUI");
        activePic = Utils.GetString(js, "activePic");
        netRange = Utils.GetFloat(js, "netRange");
        netSoundPath = Utils.GetString(js, "netSoundPath");
        isTrigger = Utils.GetBool(js, "isTrigger");
        isTarget = Utils.GetBool(js, "isTarget");
        isMove = Utils.GetBool(js, "isMove");
        isBound = Utils.GetBool(js, "isBound");
        collectTime = Utils.GetFloat(js, "collectTime");
        bulletTime = Utils.GetFloat(js, "bulletTime");
        particleTime = Utils.GetFloat(js, "particleTime");
    }
    /// <summary>
    /// All setters are private, so Analysic is the only place these values change after
    /// construction.
    /// </summary>
    public int ID { get; private set; }
    public int bulletNum { get; private set; }
    public int bulletRadian { get; private set; }
    public string bulletPath { get; private set; }
    public string fireSoundPath { get; private set; }
    public string soundBoy { get; private set; }
    public string soundGirl { get; private set; }
    public float bulletSpeed { get; private set; }
    public string particlePath { get; private set; }
    public string activeUI { get; private set; }
    public string activePic { get; private set; }
    public float netRange { get; private set; }
    public string netSoundPath { get; private set; }
    public bool isTrigger { get; private set; }
    public bool isTarget { get; private set; }
    public bool isMove { get; private set; }
    public bool isBound { get; private set; }
    public float collectTime { get; private set; }
    public float bulletTime { get; private set; }
    public float particleTime { get; private set; }
}
