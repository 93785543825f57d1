/*
 * Defines numeric error codes in explicit ranges and turns off compiler warning 1591 (missing XML
 * comments) for the undocumented public members below.
 */
#pragma warning disable 1591
namespace RennoVio
{
	public enum UserInfoErrorCode
	{
		/// <summary>
		/// Values are set explicitly, so reordering or inserting members leaves existing numbers
		/// unchanged.
		/// </summary>
		MissingParameter = 1,
		InvalidParameter = 2,
		Unauthorized = 3,
		Forbidden = 4,
		ApiDeprecated = 5,
		CannotFulFillRequest = 6,
		InternalServerError = 100,

/// <summary>
/// Input-field codes run from 1001, leaving room below 1100.
/// </summary>
EmailRequired = 1001,
		EmailWrongFormat = 1002,
		EmailNotAvailable = 1003,
		PasswordRequired = 1004,
		PasswordWrongFormat = 1005,
		CountryRequired = 1006,
		CountryWrongFormat = 1007,
		AgeInformationRequired = 1008,
		DateOfBirthInvalid = 1009,
		NameOnPlatformWrongFormat = 1010,
		NameOnPlatformNotAvailable = 1011,
		NameOnPlatformWithinPassword = 1012,
		UseOfRestrictedWord = 1013,
		FirstNameWrongFormat = 1014,
		LastNameWrongFormat = 1015,
		UserUnderAge = 1016,
		LanguageWrongFormat = 1017,
		PasswordTooWeak = 1018,

/// <summary>
/// Throttling codes use the 1100 range.
/// </summary>
UserThrottled = 1100,
		IPThrottled = 1101,

/// <summary>
/// Account-state codes use the 1200 range.
/// </summary>
UserIsUnconfirmed = 1201,
		UserIsDeactivated = 1202,
		UserIsBanned = 1203,
		UserNeedsToAcceptLatestLegalOptins = 1204,
		AccountIsAlreadyActivated = 1205,
		LegalOptinsKeyRequired = 1206,
		LegalOptinsKeyInvalid = 1207,
		ProfileNotLinked = 1208,

/// <summary>
/// Security-step codes use the 1300 range.
/// </summary>
SecurityCodeNeeded = 1300,
		SecurityChallengeNeeded = 1301,

PasswordFilledButGenerationRequested = 1999,
	}
}
