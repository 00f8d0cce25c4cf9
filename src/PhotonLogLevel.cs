/// <summary>
/// The Photon client's LogLevel tells it how much logging output you want to make visible.
/// </summary>
public enum PhotonLogLevel {
	/// <summary>No logs at all. Only runtime errors. </summary>
	ErrorsOnly,

	/// <summary>Informational logs about game state. </summary>
	Informational,

	/// <summary>Full debug information. Very verbose log output.</summary>
	Full,
}
