/// <summary>
/// Definitions for the account bridge service: its HTTP-style result codes ("bridgeCode") and the
/// game's id in its registration URL (guessed).
/// </summary>
public class BridgeDefine
{
	public const int BridgeGameID = 1;

	public enum ResponseCode
	{
		OK = 200,
		Created = 201,
		Accepted = 202,
		BadRequest = 400,
		Unauthrized = 401,
		NotFound = 404,
		MethodNotAllowed = 405,
		InternalServerError = 500,
		ServiceUnavailable = 503,
	}
}
