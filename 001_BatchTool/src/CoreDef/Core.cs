using BatchTool.ConfigDef;

namespace BatchTool.CoreDef
{
    /// <summary>
    /// App-wide services, set up in App.DoMain.
    /// </summary>
    static class Core
    {
        public static ConfigService configService;
    }
}
