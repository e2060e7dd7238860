/*
 * Allow is 0; every other result is a distinct negative number.
 */
namespace PlaceEngine {
	// ルール判定結果
	public enum RuleResult {
		Allow = 0,
		NoWifi = -1,
		NoAccessPoint = -2,
		FailedAccessToPEServer = -3,
		Deny = -4,
		Timeout = -5,
		InvalidAppkey = -6,
	}
}
