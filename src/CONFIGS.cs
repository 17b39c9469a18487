/// <summary>
/// Compile-time build settings: the target store, version number and name, a debug flag, default
/// hint text, network timeouts and a retry count.
/// </summary>
public enum AppStore: short{
    DebugBuilds = 0,
    Myket = 1,
    Cafebazaar = 2,
    PWA = 3,
    GooglePlayStore = 4,
    /// <summary>
    /// The iOS store sits at 101, apart from the stores numbered 0 to 4.
    /// </summary>
    IOSAppStore = 101,
}

public static class CONFIGS{
    public const string DEFAULT_HINT_TEXT = "درصورت کند بودن بازی، لطفا از عملکرد اینترنت دستگاه خود اطمینان حاصل فرمایید.";
    public const int APP_VERSION = 1;
    public const string APP_VERSION_NAME = "رویش";
    public const bool DEBUG_MODE = false;
    public const AppStore STORE = AppStore.Myket;
    public const int TIMEOUT_FOR_PING_IN_SECONDS = 15;
    public const int TIMEOUT_FOR_API_CALLS_IN_SECONDS = 15;
    public const int RETRY_ATTEMPTS_FOR_API_CALLSS = 4;
}
