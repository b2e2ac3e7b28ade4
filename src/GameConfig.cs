// 游戏配置
public static class GameConfig
{
    // 游戏服务器
    public const string ServerHost = "127.0.0.1";
    /// <summary>
    /// Read once during static initialization: a set, non-empty GAME_SERVER_PORT replaces the
    /// default.
    /// </summary>
    public static readonly int ServerPort = Port("GAME_SERVER_PORT", 9527);
    // 门户网站(注册、奖励列表等), 与游客注册同一主机
    public const string PortalUrl = "https://static.gameportal.example/";

    public const int GameId = 1001;
    public const string GameName = "三人麻将";
    public const int GameCurrSP = 1;

    // 声音资源包(下载模式)
    public static readonly string SoundResPath = PortalUrl + "sound.unity3d";
    /// <summary>
    /// Each URL is PortalUrl plus a file name, so changing PortalUrl moves all of them.
    /// </summary>
    public static readonly string URL_FindPassword = PortalUrl + "findpwd.html";
    public static readonly string URL_AwardList = PortalUrl + "award.xml";
    public static readonly string URL_Regist = PortalUrl + "reg.php";

    // 端口可由环境变量改写(同机多个服务器替身时)
    static int Port(string name, int def)
    {
        string v = System.Environment.GetEnvironmentVariable(name);
        // A non-numeric value makes int.Parse throw, which fails GameConfig's static
        // initialization rather than falling back to the default.
        return string.IsNullOrEmpty(v) ? def : int.Parse(v);
    }
}
