/// <summary>
/// 应用启动: GDPR 提示确认之后的流程
/// </summary>
public class ApplicationScene
{
    /// <summary>
    /// 继续游戏
    /// </summary>
    public static void StartGame()
    {
        // GameScene 在提示之前已打开首页 (GameHome), 启动时没有别的要做
    }

    /// <summary>
    /// GDPR 同意的打点
    /// </summary>
    public static void GDPR_MT()
    {
        MT.Track("gdpr", 1);
    }
}
