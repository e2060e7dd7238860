/*
 * Rule kinds with explicit values 0 to 3, so reordering keeps numbers.
 */
namespace PlaceEngine {
	// ルールの種類
	public enum Rule {
		Through = 0,
		Notify = 1,
		Confirm = 2,
		ConfirmInvalid = 3,
	}
}
