using System.Collections.Generic;

/// <summary>
/// Called by API_Access when a request failed: "isTimeout" on a time-out, "isError" on a failed
/// transfer, otherwise the decoded error reply ("returnCode", "errorCode", "errorMessage" ...).
/// </summary>
public delegate void DelegateFailure(Dictionary<string, object> ret_data);
