// Lobby jobs (shared/JOBS.md L1-L15) run as a player runs them: typed lines into the example, the server stand-in behind it.
using Xunit;

public class LobbyJobTests
{
    const string Login = "UIRoot/Center/Login/";

    [Fact]
    public void L2_LogInShowsRoomsAndTipsMistakes()
    {
        using (Play p = new Play())
        {
            p.Do("", "input: [guest");
            p.Do("type " + Login + "InputUName \nclick " + Login + "btnLogin", "请输入账号!");
            p.Do("type " + Login + "InputUName alice1\ntype " + Login + "InputPwd secret1\nclick " + Login + "btnLogin", "新手场", "高手场");
        }
    }
}
