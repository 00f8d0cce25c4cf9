/// <summary>
/// Three authentication options, Auth, AuthOnce and AuthOnceWss, numbered 0 to 2 by position.
/// </summary>
public enum AuthModeOption {
    Auth,
    AuthOnce,
    AuthOnceWss
}
