/*
 * Status codes with explicit values 0 to 16, so moving lines never changes the number each name
 * carries.
 */
namespace PlaceEngine {
	// ステータス
	public enum Status {
		Ready = 0,
		Alias = 1,
		Address = 2,
		NoAddress = 3,
		NoConnection = 4,
		NoWiFi = 5,
		NoRTAGs = 6,
		NoAPIKey = 7,
		NowSpotting = 8,
		NowLookupAddress = 9,
		GPSConnected = 10,
		GPSEnabled = 11,
		Location = 12,
		Message = 13,
		Update = 14,
        Invalid = 15,
        Valid = 16,
	}
}
